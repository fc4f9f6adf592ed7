using ObmeLia.Constants;
using ObmeLia.Views.Base;
using ObmeLia.ViewModels.Account;

namespace ObmeLia.Views.Account;

public partial class MyOrdersPage : BaseContentPage
{
    public MyOrdersPage() {
        InitializeComponent();
    }

}
