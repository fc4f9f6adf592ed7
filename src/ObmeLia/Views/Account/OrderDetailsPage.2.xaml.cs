using ObmeLia.ViewModels.Account;

namespace ObmeLia.Views.Account;

public partial class OrderDetailsPage : Base.BaseContentPage
{
	public OrderDetailsPage(OrderDetailsViewModel viewmodel)
	{
		InitializeComponent();
		BindingContext = viewmodel;
	}
}
