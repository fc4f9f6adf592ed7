using ObmeLia.ViewModel.Account;
using ObmeLia.Views.Base;

namespace ObmeLia.Views.Account;

[Microsoft.Maui.Controls.Xaml.XamlFilePath("Views\\Account\\MySubscriptionsPage.xaml")]
public partial class MySubscriptionsPage : BaseContentPage
{
}
