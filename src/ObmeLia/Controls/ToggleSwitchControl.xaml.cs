/*
 * Shows a two-sided on/off switch in which one highlight border slides between the halves using
 * MAUI animations. OnSizeAllocated sets each half to half of the inner width. A change to
 * IsToggled records a pending slide, which is run by whichever comes first to see positive sizes:
 * the next size allocation or a check 50 ms later. A tap on either half is ignored while a routine
 * is running or IsRunning is set. Otherwise it writes the matching item's Id and state into the
 * RoutineCommandParameter and shrinks the highlight to a 56-wide circle. IsRunning serves as the
 * busy flag shared by these paths.
 */
using System.Windows.Input;
using ObmeLia.Core;
using ObmeLia.Interfaces;
using ObmeLia.Models;
using ObmeLia.Models.Settings;
using CommunityToolkit.Mvvm.Input;

namespace ObmeLia.Controls;

public partial class ToggleSwitchControl : ContentView
{
    public static readonly BindableProperty CommandProperty = BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(ToggleSwitchControl));
    /// <summary>
    /// Busy flag: tap handlers return early while it is true, and it is set while a scheduled slide
    /// or tap animation is under way.
    /// </summary>
    public static readonly BindableProperty IsRunningProperty = BindableProperty.Create(nameof(IsRunning), typeof(bool), typeof(ToggleSwitchControl), false);
    public static readonly BindableProperty IsToggledProperty = BindableProperty.Create(
        nameof(IsToggled),
        typeof(bool),
        typeof(ToggleSwitchControl),
        false,
        propertyChanged: OnIsToggledChanged);
    
    public static readonly BindableProperty TextOffProperty = BindableProperty.Create(nameof(TextOff), typeof(string), typeof(ToggleSwitchControl), "Off");
    public static readonly BindableProperty TextOnProperty = BindableProperty.Create(nameof(TextOn), typeof(string), typeof(ToggleSwitchControl), "On");
    public static readonly BindableProperty CommandParameterProperty = BindableProperty.Create(nameof(CommandParameter), typeof(object), typeof(ToggleSwitchControl));
    
    private readonly ISettingsService _settingsService;
    
    public ICommand Command
    {
        get => (ICommand)GetValue(CommandProperty);
        set => SetValue(CommandProperty, value);
    }

    public bool IsRunning
    {
        get => (bool)GetValue(IsRunningProperty);
        set => SetValue(IsRunningProperty, value);
    }

    public bool IsToggled
    {
        get => (bool)GetValue(IsToggledProperty);
        set => SetValue(IsToggledProperty, value);
    }

    /// <summary>
    /// Only a real change of value is passed on, so setting the same value again does not queue a
    /// second slide.
    /// </summary>
    private static void OnIsToggledChanged(BindableObject bindable, object oldValue, object newValue)
    {
        if (bindable is ToggleSwitchControl control && newValue is bool isToggled)
        {
            if ((bool)oldValue == isToggled) return; // No change needed
            
            control.ScheduleAnimation(isToggled);
        }
    }

    public string TextOff
    {
        get => (string)GetValue(TextOffProperty);
        set => SetValue(TextOffProperty, value);
    }

    public string TextOn
    {
        get => (string)GetValue(TextOnProperty);
        set => SetValue(TextOnProperty, value);
    }

    public object CommandParameter
    {
        get => GetValue(CommandParameterProperty);
        set => SetValue(CommandParameterProperty, value);
    }
    
    //animations related
    private bool _pendingAnimation = false;
    /// <summary>
    /// Set together with _pendingAnimation so that OnSizeAllocated knows which direction to slide
    /// if it runs before the delayed check in ScheduleAnimation.
    /// </summary>
    private bool _pendingIsOn = false;
    /// <summary>
    /// Duration in milliseconds, used by every slide and fade in this control.
    /// </summary>
    private const uint AnimationDuration = 250;
    private bool _isUpdating;
    /// <summary>
    /// Half of the inner width, as computed in OnSizeAllocated; it is the full width of the
    /// highlight and its TranslationX when it sits on the right half.
    /// </summary>
    private double _initialButtonWidth;
    /// <summary>
    /// Tracks which half the highlight is on after a tap, so that tapping the side already selected
    /// does not run the circle animation again.
    /// </summary>
    private bool _isRightPos;

    public ToggleSwitchControl()
    {
        InitializeComponent();
        _isUpdating = false;
        // The settings service is only read in the tap handlers, to block toggling while a routine
        // runs.
        _settingsService = IoCProvider.Resolve<ISettingsService>();
    }
    public ToggleSwitchControl(bool isToggle)
    {
        InitializeComponent();
        _isUpdating = false;
        // A true value here fires OnIsToggledChanged, which schedules the slide before any size
        // has been allocated.
        IsToggled = isToggle;
        _settingsService = IoCProvider.Resolve<ISettingsService>();
    }
    
    /// <summary>
    /// Records the wanted state and marks the control busy. If OnSizeAllocated has not already
    /// taken the pending slide within 50 ms and sizes are known, the slide starts here. IsRunning
    /// is cleared once the slide has started, without waiting for it to finish.
    /// </summary>
    private async void ScheduleAnimation(bool isOn)
    {
        _pendingIsOn = isOn;
        _pendingAnimation = true;
        IsRunning = true;
        
        // Small delay to ensure layout cycle completes
        await Task.Delay(50);
        
        // If layout didn't update, force animation
        if (_pendingAnimation)
        {
            // With a zero width the slide target would be zero, so the pending flag stays set and
            // OnSizeAllocated runs the slide later.
            if (Width > 0 && AnimateBorder.WidthRequest > 0)
            {
                _pendingAnimation = false;

                if (isOn)
                {
                    AnimationBorder();
                }
                else
                {
                    AnimationOffBorder();
                }
               IsRunning = false;
            }
        }
    }
    
    /// <summary>
    /// Slides to the on side. The width grows from 56 to half width while TranslationX moves from
    /// its current value to half width, so a 96-wide half ends at offset 96. The circle fades out
    /// afterwards.
    /// </summary>
    private async void AnimationBorder()
    {
        if (Width <= 0 || AnimateBorder.WidthRequest <= 0)
            return;
        //border animation
        AnimateBorder.BackgroundColor = (Color)Application.Current.Resources["ControlsBorderActive"];
        // 56 matches the circle size that the tap animations shrink to, so the slide starts from
        // that collapsed shape.
        double initialWidth = 56;
        double targetWidth = _initialButtonWidth;
        double startTransX = AnimateBorder.TranslationX;
        
        var anims = new Animation();
        anims.Add(0, 1, new Animation(
            v => AnimateBorder.WidthRequest = v,
            initialWidth,
            targetWidth
        ));
        anims.Add(0, 1, new Animation(
            v => AnimateBorder.TranslationX = v,
            startTransX,
            _initialButtonWidth
        ));
        await AnimateBorder.AnimateAsync(
            "ShrinkRightToLeft",
            animation: anims,
            length: AnimationDuration,
            easing: Easing.Linear
        );
        
        await CenterCircle.FadeTo(0, AnimationDuration, Easing.CubicOut);
    }
    /// <summary>
    /// Mirror of AnimationBorder for the off side: same width growth, but TranslationX returns to 0
    /// and the surface colour is used.
    /// </summary>
    private async void AnimationOffBorder()
    {
        if (Width <= 0 || AnimateBorder.WidthRequest <= 0)
            return;
        // border animation
        AnimateBorder.BackgroundColor = (Color)Application.Current.Resources["SurfaceHigh"];
        double initialWidth = 56;
        double targetWidth = _initialButtonWidth;
        double startTransX = AnimateBorder.TranslationX;
        
        var anims = new Animation();
        anims.Add(0, 1, new Animation(
            v => AnimateBorder.WidthRequest = v,
            initialWidth,
            targetWidth
        ));
        anims.Add(0, 1, new Animation(
            v => AnimateBorder.TranslationX = v,
            startTransX,
            0  
        ));
        await AnimateBorder.AnimateAsync(
            "ShrinkRightToLeft",
            animation: anims,
            length: AnimationDuration,
            easing: Easing.Linear
        );
        await CenterCircle.FadeTo(0, AnimationDuration, Easing.CubicOut);
    }

    /// <summary>
    /// Shrinks the highlight to a 56-wide block and fades in the circle. All channels run together
    /// over one 250 ms linear animation.
    /// </summary>
    private async Task StartCircleAnimation()
    {
        CenterCircle.BackgroundColor = (Color)Application.Current.Resources["ControlsBorderActive"];
        CenterCircle.IsVisible = true;
        CenterCircle.Opacity = 0;
        //border animation
        double initialWidth = AnimateBorder.WidthRequest;
        double targetWidth = 56;
        // Division comes before subtraction, so for a 96-wide border the offset is 96 - 28 = 68.
        double widthDifference = initialWidth - targetWidth / 2;

        var anims = new Animation();
        anims.Add(0, 1, new Animation(
            v => AnimateBorder.WidthRequest = v,
            initialWidth,
            targetWidth
        ));
        anims.Add(0, 1, new Animation(
            v => AnimateBorder.TranslationX = v,
            0,
            widthDifference  
        ));
        await AnimateBorder.AnimateAsync(
            "ShrinkRightToLeft",
            animation: anims,
            length: AnimationDuration,
            easing: Easing.Linear
        );
       
        await CenterCircle.FadeTo(1, AnimationDuration, Easing.CubicOut);
    }
    /// <summary>
    /// Runs on each layout pass. With width 200 and left padding 4, maxWidth is 192 and each half
    /// is 96. The same value goes to the highlight and to both tap borders.
    /// </summary>
    protected override void OnSizeAllocated(double width, double height)
    {
        base.OnSizeAllocated(width, height);
        
        if (width > 0 && height > 0)
        {
            var maxWidth = width - MainBorder.Padding.Left * 2;
            var targetWidth = maxWidth / 2;
            _initialButtonWidth = targetWidth;
            // Update border widths after layout
            if (AnimateBorder != null)
            {
                AnimateBorder.WidthRequest = targetWidth;
            }

            if (OnBorder != null)
            {
                OnBorder.WidthRequest = targetWidth;
            }

            if (OffBorder != null)
            {
                OffBorder.WidthRequest = targetWidth;
            }
            //if there is toggle hit then start animation
            if (_pendingAnimation)
            {
                if (width > 0 && AnimateBorder.WidthRequest > 0)
                {
                    _pendingAnimation = false;

                    if (_pendingIsOn)
                    {
                        AnimationBorder();
                    }
                    else
                    {
                        AnimationOffBorder();
                    }
                    IsRunning = false;
                }
            }
        }
    }
    /// <summary>
    /// Processes every item of type toggle_on, not only the first. The Id and true state are
    /// written into the shared command parameter, and the circle animation runs only when moving
    /// from the left.
    /// </summary>
    private async void OnBorder_OnTapped(object? sender, TappedEventArgs e)
    {
        if (_settingsService.IsRoutineRunning)
        {
            return;
        }
        if(IsRunning){
            return;
        }
        
        var bc = BindingContext as ToggleSettings;
        var commandParameter = CommandParameter as RoutineCommandParameter;
        foreach (var item in bc.Items)
        {
            if (item.Type == "toggle_on")
            {
                commandParameter.ControlId = item.Id;
                commandParameter.IsToggled = true;
                if (!_isRightPos)
                {
                    IsRunning = true;
                    await StartCircleAnimation();
                }

                _isRightPos = true;
            }
        }
    }

    /// <summary>
    /// Counterpart for toggle_off: it writes false and animates only when the highlight was on the
    /// right.
    /// </summary>
    private async void OffBorder_OnTapped(object? sender, TappedEventArgs e)
    {
        if (_settingsService.IsRoutineRunning)
        {
            return;
        }
        if(IsRunning){
            return;
        }
        var bc = BindingContext as ToggleSettings;
        var commandParameter = CommandParameter as RoutineCommandParameter;
        foreach (var item in bc.Items)
        {
            if (item.Type == "toggle_off")
            {
                commandParameter.ControlId = item.Id;
                commandParameter.IsToggled = false;
               
                if (_isRightPos)
                {
                    IsRunning = true;
                    await StartFalseCircleAnimation();
                }

                _isRightPos = false;
            }
        }
    }

    /// <summary>
    /// Both start values are read when the animation is built. For a 96-wide border, the width goes
    /// 96→56 and TranslationX goes 96→68 while the circle fades in with the surface colour.
    /// </summary>
    private async Task StartFalseCircleAnimation()
    {
        CenterCircle.BackgroundColor = (Color)Application.Current.Resources["SurfaceHigh"];
        CenterCircle.IsVisible = true;
        CenterCircle.Opacity = 0;
        //border animation
        double targetWidth = 56;

        var anims = new Animation();
        anims.Add(0, 1, new Animation(
            v => AnimateBorder.WidthRequest = v,
            AnimateBorder.WidthRequest,
            targetWidth
        ));
        anims.Add(0, 1, new Animation(
            v => AnimateBorder.TranslationX = v,
            AnimateBorder.WidthRequest,
            AnimateBorder.WidthRequest - targetWidth/2  
        ));
        await AnimateBorder.AnimateAsync(
            "ShrinkRightToLeft",
            animation: anims,
            length: AnimationDuration,
            easing: Easing.Linear
        );
       
        await CenterCircle.FadeTo(1, AnimationDuration, Easing.CubicOut);
    }
}
