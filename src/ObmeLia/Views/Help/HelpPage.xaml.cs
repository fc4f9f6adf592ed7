namespace ObmeLia.Views.Help;

using ObmeLia.Views.Base;
using ObmeLia.Models.AppData.JsonObject;
using Microsoft.Maui.Storage;
using Microsoft.Maui.Graphics;
using System.Text.Json;
using Microsoft.Maui.Layouts;

/// <summary>
/// Interaction logic for HelpPage.xaml
/// </summary>
public partial class HelpPage : BaseContentPage
{
}
