/*
 * Bindable credential fields; the MVVM toolkit generates a change-notifying public property for
 * each private field.
 */
namespace ObmeLia.Models
{
    public partial class CredentialsModel : ObservableObject
    {
        [ObservableProperty]
        private string _name;

        [ObservableProperty]
        private string _email;

        [ObservableProperty]
        private string _password;

        [ObservableProperty]
        private string _confirmPassword;
    }
}
