/*
 * Builds the language page from XAML and binds it to the given view model.
 */
using ObmeLia.ViewModels.Account;
using ObmeLia.Views.Base;

namespace ObmeLia.Views.Account;

public partial class LanguagePage : BaseContentPage
{
    public LanguagePage(LanguageViewModel viewModel)
    {
        InitializeComponent();
        BindingContext = viewModel;
    }
}
