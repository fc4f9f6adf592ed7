using ObmeLia.Views.Base;

namespace ObmeLia.Views.Account;
public partial class OrderDetailsPage : BaseContentPage
{
    public OrderDetailsPage()
    {
        InitializeComponent();
        #pragma warning disable BDI1005
        NavigationPage.SetHasBackButton(this, false);
        #pragma warning restore BDI1005
    }
}
