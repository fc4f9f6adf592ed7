/*
 * Holds the display settings for a price label as bindable properties, so XAML bindings and styles
 * can set them. Each CLR property wraps its static descriptor and reads and writes the value
 * through the bindable store, so binding, styling and direct assignment all act on the same value.
 * The constructor loads the paired markup once per instance. The directive at the top turns off
 * warnings for the whole file.
 */
#pragma warning disable
namespace ObmeLia.Controls
{
    public partial class CurrencyLabel : global::Microsoft.Maui.Controls.ContentView
    {
        public CurrencyLabel()
        {
            // Builds the visual tree from the companion XAML; without this call the view has no
            // content.
            InitializeComponent();
        }
    /// <summary>
    /// The default is cast to double because Create rejects a default whose type differs from the
    /// declared type, and a plain 0 literal would be an int.
    /// </summary>
    public static readonly global::Microsoft.Maui.Controls.BindableProperty FontSizeProperty = global::Microsoft.Maui.Controls.BindableProperty.Create("FontSize", typeof(double), typeof(global::ObmeLia.Controls.CurrencyLabel), (double)0, global::Microsoft.Maui.Controls.BindingMode.OneWay);
        public double FontSize
        {
            get
            {
                // Returns 0 when nothing has set the value, since that is the registered default.
                return (double)base.GetValue(FontSizeProperty);
            }
            set
            {
                base.SetValue(FontSizeProperty, value);
            }
        }
    /// <summary>
    /// OneWay means a change flows from a binding source into this control and never back out to
    /// the source.
    /// </summary>
    public static readonly global::Microsoft.Maui.Controls.BindableProperty StyleProperty = global::Microsoft.Maui.Controls.BindableProperty.Create("Style", typeof(global::Microsoft.Maui.Controls.Style), typeof(global::ObmeLia.Controls.CurrencyLabel), default(global::Microsoft.Maui.Controls.Style), global::Microsoft.Maui.Controls.BindingMode.OneWay);
        public global::Microsoft.Maui.Controls.Style Style
        {
            get
            {
                return (global::Microsoft.Maui.Controls.Style)base.GetValue(StyleProperty);
            }
            set
            {
                base.SetValue(StyleProperty, value);
            }
        }
    /// <summary>
    /// Defaults to null, so there is no symbol until a binding or an assignment supplies one.
    /// </summary>
    public static readonly global::Microsoft.Maui.Controls.BindableProperty CurrencySymbolProperty = global::Microsoft.Maui.Controls.BindableProperty.Create("CurrencySymbol", typeof(string), typeof(global::ObmeLia.Controls.CurrencyLabel), default(string), global::Microsoft.Maui.Controls.BindingMode.OneWay);
        public string CurrencySymbol
        {
            get
            {
                return (string)base.GetValue(CurrencySymbolProperty);
            }
            set
            {
                base.SetValue(CurrencySymbolProperty, value);
            }
        }
    /// <summary>
    /// Color is a reference type, so the default here is null.
    /// </summary>
    public static readonly global::Microsoft.Maui.Controls.BindableProperty TextColorProperty = global::Microsoft.Maui.Controls.BindableProperty.Create("TextColor", typeof(global::Microsoft.Maui.Graphics.Color), typeof(global::ObmeLia.Controls.CurrencyLabel), default(global::Microsoft.Maui.Graphics.Color), global::Microsoft.Maui.Controls.BindingMode.OneWay);
        public global::Microsoft.Maui.Graphics.Color TextColor
        {
            get
            {
                return (global::Microsoft.Maui.Graphics.Color)base.GetValue(TextColorProperty);
            }
            set
            {
                base.SetValue(TextColorProperty, value);
            }
        }
    /// <summary>
    /// Starts with no underline or strikethrough.
    /// </summary>
    public static readonly global::Microsoft.Maui.Controls.BindableProperty TextDecorationsProperty = global::Microsoft.Maui.Controls.BindableProperty.Create("TextDecorations", typeof(global::Microsoft.Maui.TextDecorations), typeof(global::ObmeLia.Controls.CurrencyLabel), global::Microsoft.Maui.TextDecorations.None, global::Microsoft.Maui.Controls.BindingMode.OneWay);
        public global::Microsoft.Maui.TextDecorations TextDecorations
        {
            get
            {
                return (global::Microsoft.Maui.TextDecorations)base.GetValue(TextDecorationsProperty);
            }
            set
            {
                base.SetValue(TextDecorationsProperty, value);
            }
        }
    /// <summary>
    /// The price is kept as a string, and this class neither parses it nor formats it.
    /// </summary>
    public static readonly global::Microsoft.Maui.Controls.BindableProperty PriceProperty = global::Microsoft.Maui.Controls.BindableProperty.Create("Price", typeof(string), typeof(global::ObmeLia.Controls.CurrencyLabel), default(string), global::Microsoft.Maui.Controls.BindingMode.OneWay);
        public string Price
        {
            get
            {
                return (string)base.GetValue(PriceProperty);
            }
            set
            {
                base.SetValue(PriceProperty, value);
            }
        }
    }
}
