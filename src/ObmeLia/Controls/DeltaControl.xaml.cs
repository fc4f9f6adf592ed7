/*
 * Shows a brief floating badge with a sign and a number whenever the bound Balance changes. The
 * property-changed callback runs UpdateDelta, which measures the change against the balance held
 * by the settings service. It then sets the sign, the magnitude text and the border colour, and
 * plays a short animation: the badge drops into place while fading in, pauses, and drops further
 * while fading out. The control starts hidden and hides itself again after each run, or at once
 * when there is nothing to show.
 */
using ObmeLia.Core;
using ObmeLia.Interfaces;

namespace ObmeLia.Controls;

public partial class DeltaControl : ContentView
{
    public static readonly BindableProperty BalanceProperty =
        BindableProperty.Create(nameof(Balance), typeof(int), typeof(DeltaControl), 0,
            propertyChanged: OnBalanceChanged);

    /// <summary>
    /// Resolved in the constructor; its Balance is the baseline that each delta is measured
    /// against.
    /// </summary>
    private readonly ISettingsService _settingsService;

    public static readonly BindableProperty MinusBackgroundColorProperty =
        BindableProperty.Create(nameof(MinusBackgroundColor), typeof(Color), typeof(DeltaControl), Colors.Cyan);

    public static readonly BindableProperty PlusBackgroundColorProperty =
        BindableProperty.Create(nameof(PlusBackgroundColor), typeof(Color), typeof(DeltaControl), Colors.Cyan);

    public static readonly BindableProperty SignProperty =
        BindableProperty.Create(nameof(Sign), typeof(string), typeof(DeltaControl), "+");

    public static readonly BindableProperty DeltaValueProperty =
        BindableProperty.Create(nameof(DeltaValue), typeof(string), typeof(DeltaControl), "0");

    public int Balance
    {
        get => (int)GetValue(BalanceProperty);
        set => SetValue(BalanceProperty, value);
    }

    public Color MinusBackgroundColor
    {
        get => (Color)GetValue(MinusBackgroundColorProperty);
        set => SetValue(MinusBackgroundColorProperty, value);
    }

    public Color PlusBackgroundColor
    {
        get => (Color)GetValue(PlusBackgroundColorProperty);
        set => SetValue(PlusBackgroundColorProperty, value);
    }

    public string Sign
    {
        get => (string)GetValue(SignProperty);
        set => SetValue(SignProperty, value);
    }

    public string DeltaValue
    {
        get => (string)GetValue(DeltaValueProperty);
        set => SetValue(DeltaValueProperty, value);
    }

    /// <summary>
    /// Reloaded from the settings service at the start of each update and set to the new balance
    /// when a run ends.
    /// </summary>
    private int currentBalance = 0;
    private const uint MOVE_DOWN_FADE_IN_DURATION = 200;
    private const uint PAUSE_DURATION = 200;
    private const uint MOVE_DOWN_FADE_OUT_DURATION = 200;
    private const double MOVE_DISTANCE = 20;

    public DeltaControl()
    {
        _settingsService = IoCProvider.Resolve<ISettingsService>();
        IsVisible = false;
        InitializeComponent();
    }

    private static void OnBalanceChanged(BindableObject bindable, object oldValue, object newValue)
    {
        // A change to zero animates only when coming from a positive value: 5→0 calls
        // UpdateDelta(0), while -3→0 does nothing.
        if ((int)newValue != 0)
        {
            var control = (DeltaControl)bindable;
            control.UpdateDelta((int)newValue);
        }
        else if ((int)oldValue > 0)
        {
            var control = (DeltaControl)bindable;
            control.UpdateDelta((int)newValue);
        }
    }

    /// <summary>
    /// Started from the static callback without being awaited, so the caller never waits for the
    /// animation.
    /// </summary>
    private async void UpdateDelta(int newBalance)
    {
        currentBalance = _settingsService.Balance;

        // A stored balance of zero hides the badge without animating.
        if (currentBalance == 0)
        {
            IsVisible = false;
            return;
        }

        // With a stored 100, a new 130 gives delta 30, so "+", "30" and the plus colour; a new 70
        // gives "-", "30" and the minus colour.
        var delta = newBalance - currentBalance;
        if (delta == 0)
        {
            currentBalance = newBalance;
            IsVisible = false;
            return;
        }

        Sign = delta > 0 ? "+" : "-";
        DeltaValue = Math.Abs(delta).ToString();
        ThisBorder.BackgroundColor = delta > 0 ? PlusBackgroundColor : MinusBackgroundColor;

        IsVisible = true;
        Opacity = 0;
        // A zero duration jumps 20 units up at once, so the drop starts above the resting spot and
        // also undoes the +20 offset left by the previous run.
        await this.TranslateTo(0, -MOVE_DISTANCE, 0);

        // Move down (200ms) and fade in (200ms) - run in parallel
        var fadeInTask = this.FadeTo(1, MOVE_DOWN_FADE_IN_DURATION, Easing.Linear);
        var moveDownTask = this.TranslateTo(0, 0, MOVE_DOWN_FADE_IN_DURATION, Easing.Linear);
        // The fade and the move share a 200 ms duration, so the whole sequence lasts about 600 ms.
        await Task.WhenAll(fadeInTask, moveDownTask);

        // Pause (200ms)
        await Task.Delay((int)PAUSE_DURATION);

        // Move down (200ms) and fade out (200ms) - run in parallel
        var fadeOutTask = this.FadeTo(0, MOVE_DOWN_FADE_OUT_DURATION, Easing.Linear);
        var moveDownOutTask = this.TranslateTo(0, MOVE_DISTANCE, MOVE_DOWN_FADE_OUT_DURATION, Easing.Linear);
        await Task.WhenAll(fadeOutTask, moveDownOutTask);

        IsVisible = false;
        currentBalance = newBalance;
    }
}
