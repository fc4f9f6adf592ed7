using ObmeLia.Authentication;
using ObmeLia.Logging;
using ObmeLia.Views.Base;
using Microsoft.Maui.Controls;
using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using ObmeLia.Models;
using System.Net.Http;
using System.Net.Http.Json;
using System.Net.Http.Headers;

namespace ObmeLia.Views.Account;

public partial class MySubscriptionsPage : BaseContentPage
{
    public ObservableCollection<UserSubscriptionDto> Subscriptions { get; } = new();
}
