// Stand-in for Microsoft.Maui.Controls.OnIdiom<T>: the stand-in runs as a desktop, so Desktop, else Default, is the value.
namespace Microsoft.Maui.Controls;

public class OnIdiom<T>
{
    T? _desktop; bool _hasDesktop;
    public T? Phone { get; set; }
    public T? Tablet { get; set; }
    public T? Desktop { get => _desktop; set { _desktop = value; _hasDesktop = true; } }
    public T? Default { get; set; }
    public static implicit operator T?(OnIdiom<T> onIdiom) => onIdiom._hasDesktop ? onIdiom._desktop : onIdiom.Default;
}
