// Stand-in for Microsoft.Maui.Controls.Compatibility.Layout: only its Padding key is used.
namespace Microsoft.Maui.Controls.Compatibility;

public abstract class Layout : View
{
    public static readonly BindableProperty PaddingProperty = BindableProperty.Create("Padding", typeof(Thickness), typeof(Layout));
}
