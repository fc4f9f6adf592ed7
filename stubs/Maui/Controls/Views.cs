// Stand-in for the views of Microsoft.Maui.Controls: property holders, events raised on request, nothing drawn.
namespace Microsoft.Maui.Controls;

using System.Windows.Input;
using Microsoft.Maui.Controls.Shapes;

/// <summary>
/// Views only store their values in bindable properties and draw nothing. Events fire only when a
/// value is set or a method such as SendClicked is called.
/// </summary>
public enum FontAttributes { None = 0, Bold = 1, Italic = 2 }

static class BP
{
    public static BindableProperty Of<TOwner, T>(string name, object? def = null, BindingMode mode = BindingMode.OneWay, BindableProperty.BindingPropertyChangedDelegate? changed = null)
        => BindableProperty.Create(name, typeof(T), typeof(TOwner), def, mode, propertyChanged: changed);
}

public class Label : View
{
    public static readonly BindableProperty TextProperty = BP.Of<Label, string>(nameof(Text));
    public static readonly BindableProperty TextColorProperty = BP.Of<Label, Color>(nameof(TextColor));
    public static readonly BindableProperty FontSizeProperty = BP.Of<Label, double>(nameof(FontSize), 14d);
    public static readonly BindableProperty FontFamilyProperty = BP.Of<Label, string>(nameof(FontFamily));
    public static readonly BindableProperty FontAttributesProperty = BP.Of<Label, FontAttributes>(nameof(FontAttributes));
    public static readonly BindableProperty HorizontalTextAlignmentProperty = BP.Of<Label, TextAlignment>(nameof(HorizontalTextAlignment));
    public static readonly BindableProperty VerticalTextAlignmentProperty = BP.Of<Label, TextAlignment>(nameof(VerticalTextAlignment));
    public static readonly BindableProperty LineBreakModeProperty = BP.Of<Label, LineBreakMode>(nameof(LineBreakMode), LineBreakMode.WordWrap);
    public static readonly BindableProperty LineHeightProperty = BP.Of<Label, double>(nameof(LineHeight), -1d);
    public static readonly BindableProperty MaxLinesProperty = BP.Of<Label, int>(nameof(MaxLines), -1);
    public static readonly BindableProperty TextDecorationsProperty = BP.Of<Label, TextDecorations>(nameof(TextDecorations));

    public string? Text { get => (string?)GetValue(TextProperty); set => SetValue(TextProperty, value); }
    public Color TextColor { get => (Color)GetValue(TextColorProperty)!; set => SetValue(TextColorProperty, value); }
    public double FontSize { get => (double)GetValue(FontSizeProperty)!; set => SetValue(FontSizeProperty, value); }
    public string? FontFamily { get => (string?)GetValue(FontFamilyProperty); set => SetValue(FontFamilyProperty, value); }
    public FontAttributes FontAttributes { get => (FontAttributes)GetValue(FontAttributesProperty)!; set => SetValue(FontAttributesProperty, value); }
    public TextAlignment HorizontalTextAlignment { get => (TextAlignment)GetValue(HorizontalTextAlignmentProperty)!; set => SetValue(HorizontalTextAlignmentProperty, value); }
    public TextAlignment VerticalTextAlignment { get => (TextAlignment)GetValue(VerticalTextAlignmentProperty)!; set => SetValue(VerticalTextAlignmentProperty, value); }
    public LineBreakMode LineBreakMode { get => (LineBreakMode)GetValue(LineBreakModeProperty)!; set => SetValue(LineBreakModeProperty, value); }
    public double LineHeight { get => (double)GetValue(LineHeightProperty)!; set => SetValue(LineHeightProperty, value); }
    public int MaxLines { get => (int)GetValue(MaxLinesProperty)!; set => SetValue(MaxLinesProperty, value); }
    public TextDecorations TextDecorations { get => (TextDecorations)GetValue(TextDecorationsProperty)!; set => SetValue(TextDecorationsProperty, value); }
}

public class Span : Element
{
    public static readonly BindableProperty StyleProperty = BP.Of<Span, Style>(nameof(Style));
    public static readonly BindableProperty FontFamilyProperty = BP.Of<Span, string>(nameof(FontFamily));
    public Style? Style { get => (Style?)GetValue(StyleProperty); set => SetValue(StyleProperty, value); }
    public string? FontFamily { get => (string?)GetValue(FontFamilyProperty); set => SetValue(FontFamilyProperty, value); }
}

public class Button : View
{
    public static readonly BindableProperty TextProperty = BP.Of<Button, string>(nameof(Text));
    public static readonly BindableProperty TextColorProperty = BP.Of<Button, Color>(nameof(TextColor));
    public static readonly BindableProperty FontSizeProperty = BP.Of<Button, double>(nameof(FontSize), 14d);
    public static readonly BindableProperty FontFamilyProperty = BP.Of<Button, string>(nameof(FontFamily));
    public static readonly BindableProperty CornerRadiusProperty = BP.Of<Button, int>(nameof(CornerRadius), -1);
    public static readonly BindableProperty BorderColorProperty = BP.Of<Button, Color>(nameof(BorderColor));
    public static readonly BindableProperty BorderWidthProperty = BP.Of<Button, double>(nameof(BorderWidth), -1d);
    public static readonly BindableProperty PaddingProperty = BP.Of<Button, Thickness>(nameof(Padding));
    public static readonly BindableProperty CommandProperty = BP.Of<Button, ICommand>(nameof(Command));
    public static readonly BindableProperty CommandParameterProperty = BP.Of<Button, object>(nameof(CommandParameter));

    public string? Text { get => (string?)GetValue(TextProperty); set => SetValue(TextProperty, value); }
    public Color TextColor { get => (Color)GetValue(TextColorProperty)!; set => SetValue(TextColorProperty, value); }
    public double FontSize { get => (double)GetValue(FontSizeProperty)!; set => SetValue(FontSizeProperty, value); }
    public string? FontFamily { get => (string?)GetValue(FontFamilyProperty); set => SetValue(FontFamilyProperty, value); }
    public int CornerRadius { get => (int)GetValue(CornerRadiusProperty)!; set => SetValue(CornerRadiusProperty, value); }
    public Color BorderColor { get => (Color)GetValue(BorderColorProperty)!; set => SetValue(BorderColorProperty, value); }
    public double BorderWidth { get => (double)GetValue(BorderWidthProperty)!; set => SetValue(BorderWidthProperty, value); }
    public Thickness Padding { get => (Thickness)GetValue(PaddingProperty)!; set => SetValue(PaddingProperty, value); }
    public ICommand? Command { get => (ICommand?)GetValue(CommandProperty); set => SetValue(CommandProperty, value); }
    public object? CommandParameter { get => GetValue(CommandParameterProperty); set => SetValue(CommandParameterProperty, value); }

    public event EventHandler? Clicked;

    /// <summary>
    /// Runs Command when CanExecute allows it, then raises Clicked regardless of CanExecute or
    /// IsEnabled. In MAUI a button whose command cannot execute is disabled, and a click on it does
    /// nothing.
    /// </summary>
    public void SendClicked()
    {
        if (Command?.CanExecute(CommandParameter) == true) Command.Execute(CommandParameter);
        Clicked?.Invoke(this, EventArgs.Empty);
    }
}

public class Image : View
{
    public static readonly BindableProperty SourceProperty = BP.Of<Image, ImageSource>(nameof(Source));
    public static readonly BindableProperty AspectProperty = BP.Of<Image, Aspect>(nameof(Aspect));
    public ImageSource? Source { get => (ImageSource?)GetValue(SourceProperty); set => SetValue(SourceProperty, value); }
    public Aspect Aspect { get => (Aspect)GetValue(AspectProperty)!; set => SetValue(AspectProperty, value); }
}

public class TextChangedEventArgs : EventArgs
{
    public TextChangedEventArgs(string? oldTextValue, string? newTextValue) { OldTextValue = oldTextValue; NewTextValue = newTextValue; }
    public string? OldTextValue { get; }
    public string? NewTextValue { get; }
}

public abstract class InputView : View
{
    public static readonly BindableProperty TextProperty = BP.Of<InputView, string>(nameof(Text), null, BindingMode.TwoWay,
        (b, o, n) => ((InputView)b).TextChanged?.Invoke(b, new TextChangedEventArgs((string?)o, (string?)n)));
    public static readonly BindableProperty TextColorProperty = BP.Of<InputView, Color>(nameof(TextColor));
    public static readonly BindableProperty PlaceholderProperty = BP.Of<InputView, string>(nameof(Placeholder));
    public static readonly BindableProperty PlaceholderColorProperty = BP.Of<InputView, Color>(nameof(PlaceholderColor));
    public static readonly BindableProperty FontSizeProperty = BP.Of<InputView, double>(nameof(FontSize), 14d);
    public static readonly BindableProperty FontFamilyProperty = BP.Of<InputView, string>(nameof(FontFamily));
    public static readonly BindableProperty MaxLengthProperty = BP.Of<InputView, int>(nameof(MaxLength), int.MaxValue);

    public string? Text { get => (string?)GetValue(TextProperty); set => SetValue(TextProperty, value); }
    public Color TextColor { get => (Color)GetValue(TextColorProperty)!; set => SetValue(TextColorProperty, value); }
    public string? Placeholder { get => (string?)GetValue(PlaceholderProperty); set => SetValue(PlaceholderProperty, value); }
    public Color PlaceholderColor { get => (Color)GetValue(PlaceholderColorProperty)!; set => SetValue(PlaceholderColorProperty, value); }
    public double FontSize { get => (double)GetValue(FontSizeProperty)!; set => SetValue(FontSizeProperty, value); }
    public string? FontFamily { get => (string?)GetValue(FontFamilyProperty); set => SetValue(FontFamilyProperty, value); }
    public int MaxLength { get => (int)GetValue(MaxLengthProperty)!; set => SetValue(MaxLengthProperty, value); }
    public event EventHandler<TextChangedEventArgs>? TextChanged;
}

public class Entry : InputView, IEntry
{
    public static readonly BindableProperty IsPasswordProperty = BP.Of<Entry, bool>(nameof(IsPassword));
    public static readonly BindableProperty HorizontalTextAlignmentProperty = BP.Of<Entry, TextAlignment>(nameof(HorizontalTextAlignment));
    public bool IsPassword { get => (bool)GetValue(IsPasswordProperty)!; set => SetValue(IsPasswordProperty, value); }
    public TextAlignment HorizontalTextAlignment { get => (TextAlignment)GetValue(HorizontalTextAlignmentProperty)!; set => SetValue(HorizontalTextAlignmentProperty, value); }
}

public class Editor : InputView, IEditor { }

[ContentProperty(nameof(Content))]
public class Border : View
{
    public static readonly BindableProperty ContentProperty = BP.Of<Border, View>(nameof(Content), changed: (b, o, n) => { ((Element)b).Orphan(o); ((Element)b).Adopt(n); });
    public static readonly BindableProperty StrokeProperty = BP.Of<Border, Brush>(nameof(Stroke));
    public static readonly BindableProperty StrokeThicknessProperty = BP.Of<Border, double>(nameof(StrokeThickness), 1d);
    public static readonly BindableProperty StrokeShapeProperty = BP.Of<Border, Shape>(nameof(StrokeShape));
    public static readonly BindableProperty PaddingProperty = BP.Of<Border, Thickness>(nameof(Padding));
    public View? Content { get => (View?)GetValue(ContentProperty); set => SetValue(ContentProperty, value); }
    public Brush? Stroke { get => (Brush?)GetValue(StrokeProperty); set => SetValue(StrokeProperty, value); }
    public double StrokeThickness { get => (double)GetValue(StrokeThicknessProperty)!; set => SetValue(StrokeThicknessProperty, value); }
    public Shape? StrokeShape { get => (Shape?)GetValue(StrokeShapeProperty); set => SetValue(StrokeShapeProperty, value); }
    public Thickness Padding { get => (Thickness)GetValue(PaddingProperty)!; set => SetValue(PaddingProperty, value); }
}

public class BoxView : View
{
    public static readonly BindableProperty ColorProperty = BP.Of<BoxView, Color>(nameof(Color));
    public Color Color { get => (Color)GetValue(ColorProperty)!; set => SetValue(ColorProperty, value); }
}

public class ActivityIndicator : View
{
    public static readonly BindableProperty IsRunningProperty = BP.Of<ActivityIndicator, bool>(nameof(IsRunning));
    public static readonly BindableProperty ColorProperty = BP.Of<ActivityIndicator, Color>(nameof(Color));
    public bool IsRunning { get => (bool)GetValue(IsRunningProperty)!; set => SetValue(IsRunningProperty, value); }
    public Color Color { get => (Color)GetValue(ColorProperty)!; set => SetValue(ColorProperty, value); }
}

public class Picker : View
{
    public static readonly BindableProperty TitleProperty = BP.Of<Picker, string>(nameof(Title));
    public static readonly BindableProperty ItemsSourceProperty = BP.Of<Picker, System.Collections.IList>(nameof(ItemsSource));
    /// <summary>
    /// SelectedItem is stored on its own here, whereas MAUI's Picker keeps it in step with
    /// SelectedIndex and the items.
    /// </summary>
    public static readonly BindableProperty SelectedItemProperty = BP.Of<Picker, object>(nameof(SelectedItem), null, BindingMode.TwoWay);
    public string? Title { get => (string?)GetValue(TitleProperty); set => SetValue(TitleProperty, value); }
    public System.Collections.IList? ItemsSource { get => (System.Collections.IList?)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
    public object? SelectedItem { get => GetValue(SelectedItemProperty); set => SetValue(SelectedItemProperty, value); }
    public BindingBase? ItemDisplayBinding { get; set; }
}

public class CheckBox : View
{
    /// <summary>
    /// Changing IsChecked raises no event here, whereas MAUI's CheckBox raises CheckedChanged when
    /// the value changes.
    /// </summary>
    public static readonly BindableProperty IsCheckedProperty = BP.Of<CheckBox, bool>(nameof(IsChecked), false, BindingMode.TwoWay);
    public bool IsChecked { get => (bool)GetValue(IsCheckedProperty)!; set => SetValue(IsCheckedProperty, value); }
}
