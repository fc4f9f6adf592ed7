/*
 * Builds a code entry from an invisible Entry lying under a row of boxes. A tap on the boxes
 * focuses the Entry, and each text change is copied into PINValue. A PINValue change writes the
 * text back to the Entry and redraws the boxes. When the length reaches PINLength, the change can
 * also hide the keyboard and run the completion command. Every other bindable property only
 * rebuilds the boxes when it changes.
 */
using System.Windows.Input;
using Microsoft.Maui.Controls.Shapes;
using ObmeLia.Controls.PINView.Helpers;

namespace ObmeLia.Controls.PINView;

/// <summary>A code entry drawn as one box per character; PINEntryCompletedCommand runs when PINLength characters are in.</summary>
public class PINView : ContentView
{
    /// <summary>
    /// Registers a property on PINView; unless another handler is given, any change rebuilds the
    /// boxes, so style properties take effect at once.
    /// </summary>
    static BindableProperty Create<T>(string name, object defaultValue, BindingMode mode = BindingMode.OneWay, BindableProperty.BindingPropertyChangedDelegate changed = null)
        => BindableProperty.Create(name, typeof(T), typeof(PINView), defaultValue, mode, propertyChanged: changed ?? ((b, o, n) => ((PINView)b).DrawBoxes()));

    /// <summary>
    /// Two-way by default, so a bound view model sees what is typed; its handler also checks for
    /// completion besides redrawing.
    /// </summary>
    public static readonly BindableProperty PINValueProperty = Create<string>(nameof(PINValue), string.Empty, BindingMode.TwoWay, (b, o, n) => ((PINView)b).OnPINValueChanged());
    /// <summary>
    /// DrawBoxes also copies this into the Entry's MaxLength, so typing stops at this many
    /// characters.
    /// </summary>
    public static readonly BindableProperty PINLengthProperty = Create<int>(nameof(PINLength), 4);
    public static readonly BindableProperty PINEntryCompletedCommandProperty = Create<ICommand>(nameof(PINEntryCompletedCommand), null);
    public static readonly BindableProperty BoxShapeProperty = Create<BoxShapeType>(nameof(BoxShape), BoxShapeType.Square);
    public static readonly BindableProperty BoxFocusAnimationProperty = Create<FocusAnimationType>(nameof(BoxFocusAnimation), FocusAnimationType.None);
    public static readonly BindableProperty BoxBackgroundColorProperty = Create<Color>(nameof(BoxBackgroundColor), Colors.Transparent);
    public static readonly BindableProperty BoxBorderColorProperty = Create<Color>(nameof(BoxBorderColor), Colors.Gray);
    public static readonly BindableProperty BoxFocusColorProperty = Create<Color>(nameof(BoxFocusColor), Colors.White);
    public static readonly BindableProperty ColorProperty = Create<Color>(nameof(Color), Colors.White);
    public static readonly BindableProperty FontSizeProperty = Create<double>(nameof(FontSize), 24d);
    public static readonly BindableProperty AutoDismissKeyboardProperty = Create<bool>(nameof(AutoDismissKeyboard), true);

    public string PINValue { get => (string)GetValue(PINValueProperty); set => SetValue(PINValueProperty, value); }
    public int PINLength { get => (int)GetValue(PINLengthProperty); set => SetValue(PINLengthProperty, value); }
    public ICommand PINEntryCompletedCommand { get => (ICommand)GetValue(PINEntryCompletedCommandProperty); set => SetValue(PINEntryCompletedCommandProperty, value); }
    public BoxShapeType BoxShape { get => (BoxShapeType)GetValue(BoxShapeProperty); set => SetValue(BoxShapeProperty, value); }
    public FocusAnimationType BoxFocusAnimation { get => (FocusAnimationType)GetValue(BoxFocusAnimationProperty); set => SetValue(BoxFocusAnimationProperty, value); }
    public Color BoxBackgroundColor { get => (Color)GetValue(BoxBackgroundColorProperty); set => SetValue(BoxBackgroundColorProperty, value); }
    public Color BoxBorderColor { get => (Color)GetValue(BoxBorderColorProperty); set => SetValue(BoxBorderColorProperty, value); }
    public Color BoxFocusColor { get => (Color)GetValue(BoxFocusColorProperty); set => SetValue(BoxFocusColorProperty, value); }
    public Color Color { get => (Color)GetValue(ColorProperty); set => SetValue(ColorProperty, value); }
    public double FontSize { get => (double)GetValue(FontSizeProperty); set => SetValue(FontSizeProperty, value); }
    public bool AutoDismissKeyboard { get => (bool)GetValue(AutoDismissKeyboardProperty); set => SetValue(AutoDismissKeyboardProperty, value); }

    /// <summary>
    /// Opacity 0 hides it but keeps it in the layout and focusable, so it receives the keystrokes
    /// while the boxes only display them.
    /// </summary>
    readonly Entry _entry = new() { Opacity = 0 };
    readonly HorizontalStackLayout _boxes = new() { Spacing = 8, HorizontalOptions = LayoutOptions.Center };

    public PINView()
    {
        // The property's handler then writes the same text back to the Entry; the loop ends
        // because setting an equal value raises no further change.
        _entry.TextChanged += (_, e) => PINValue = e.NewTextValue ?? string.Empty;
        var tap = new TapGestureRecognizer();
        tap.Tapped += (_, _) => _entry.Focus();
        _boxes.GestureRecognizers.Add(tap);
        // The Entry comes first in the Grid, so the boxes are drawn above it and catch the taps.
        Content = new Grid { Children = { _entry, _boxes } };
        // Draws the default four empty boxes before any property is set.
        DrawBoxes();
    }

    void OnPINValueChanged()
    {
        var value = PINValue ?? string.Empty;
        // Keeps the Entry in step when PINValue is set from code or a binding, for example when it
        // is cleared to empty.
        _entry.Text = value;
        DrawBoxes();
        // Only an exact length counts: with PINLength 4, a value of 3 or 5 characters neither
        // dismisses the keyboard nor runs the command.
        if (value.Length != PINLength) return;
        if (AutoDismissKeyboard) _entry.Unfocus();
        // The command receives the whole code and runs only if its CanExecute accepts that code; a
        // null command is skipped.
        if (PINEntryCompletedCommand?.CanExecute(value) == true) PINEntryCompletedCommand.Execute(value);
    }

    void DrawBoxes()
    {
        var value = PINValue ?? string.Empty;
        // Each box is square with a side of twice the font size, so the default 24 gives 48-unit
        // boxes.
        var size = FontSize * 2;
        _entry.MaxLength = PINLength;
        // Every change discards all boxes and builds them again from scratch.
        _boxes.Clear();
        // The box at index value.Length gets the focus colour: with 2 of 4 typed that is the third
        // box, and with all 4 typed no box is highlighted. The corner radius is size / 2 for
        // Circle (24 by default), 10 for RoundCorner and 0 otherwise.
        for (var i = 0; i < PINLength; i++)
            _boxes.Add(new Border
            {
                WidthRequest = size,
                HeightRequest = size,
                BackgroundColor = BoxBackgroundColor,
                Stroke = i == value.Length ? BoxFocusColor : BoxBorderColor,
                StrokeShape = new RoundRectangle { CornerRadius = BoxShape switch { BoxShapeType.Circle => size / 2, BoxShapeType.RoundCorner => 10, _ => 0 } },
                Content = new Label
                {
                    Text = i < value.Length ? value[i].ToString() : string.Empty,
                    TextColor = Color,
                    FontSize = FontSize,
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center
                }
            });
    }
}
