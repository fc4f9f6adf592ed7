/*
 * A popup control shows a success message whose image, title, description and button text come
 * from bindable properties. It slides up from below on phones and fades in on other devices. A
 * PopupHelper drives it: once SetPopupHelper subscribes, the helper's show and hide requests run
 * the animations, and the primary button and close tap report back to the helper. While the popup
 * is shown, a grid named MainGrid two parents up ignores input so only the popup takes touches,
 * and hiding restores it.
 */
using ObmeLia.Helpers;

namespace ObmeLia.Controls.AnimationPopups;

public partial class PositivePopup
{
    /// <summary>
    /// Image is the only property with a non-empty default; the other three start as empty strings.
    /// </summary>
    public static readonly BindableProperty ImageProperty = BindableProperty.Create(
      nameof(Image),
      typeof(string),
      typeof(PositivePopup),
      defaultValue: "success.png",
      defaultBindingMode: BindingMode.OneWay);

    public static readonly BindableProperty TitleProperty = BindableProperty.Create(
        nameof(Title),
        typeof(string),
        typeof(PositivePopup),
        defaultValue: string.Empty,
        defaultBindingMode: BindingMode.OneWay);

    public static readonly BindableProperty DescriptionProperty = BindableProperty.Create(
        nameof(Description),
        typeof(string),
        typeof(PositivePopup),
        defaultValue: string.Empty,
        defaultBindingMode: BindingMode.OneWay);

    public static readonly BindableProperty ButtonTextProperty = BindableProperty.Create(
        nameof(ButtonText),
        typeof(string),
        typeof(PositivePopup),
        defaultValue: string.Empty,
        defaultBindingMode: BindingMode.OneWay);

    public string Image
    {
        get => (string)GetValue(ImageProperty);
        set => SetValue(ImageProperty, value);
    }

    public string Title
    {
        get => (string)GetValue(TitleProperty);
        set => SetValue(TitleProperty, value);
    }

    public string Description
    {
        get => (string)GetValue(DescriptionProperty);
        set => SetValue(DescriptionProperty, value);
    }

    public PopupHelper PopupHelper { get; set; }

    public string ButtonText
    {
        get => (string)GetValue(ButtonTextProperty);
        set => SetValue(ButtonTextProperty, value);
    }

    /// <summary>
    /// Handlers are attached only for a non-null helper; passing null just clears the property, so
    /// the PopupHelper?. calls below do nothing.
    /// </summary>
    public void SetPopupHelper(PopupHelper popupHelper)
    {
        PopupHelper = popupHelper;
        if (PopupHelper != null)
        {
            PopupHelper.ShowPopupRequested += async (_, _) => await ShowAnimationPopupAsync();
            PopupHelper.HidePopupRequested += async (_, _) => await HideAnimationPopupAsync();
        }
    }

    public PositivePopup()
    {
        InitializeComponent();
        // The popup's height is unknown until layout, so its off-screen starting position is set
        // in OnPopupSizeChanged.
        PositiveAnimationPopup.SizeChanged += OnPopupSizeChanged;
    }

    private void OnPopupSizeChanged(object sender, EventArgs e)
    {
        // Before layout the height is not positive, so nothing happens yet. On a phone, a popup
        // 300 units tall starts 300 units down, fully below its slot, and the show animation
        // brings it to 0. Both branches detach the handler after the first real height, so later
        // resizes don't reset the position.
        if (PositiveAnimationPopup.Height > 0)
        {
            if (DeviceInfo.Idiom == DeviceIdiom.Phone)
            {
                PositiveAnimationPopup.TranslationY = PositiveAnimationPopup.Height;
                PositiveAnimationPopup.SizeChanged -= OnPopupSizeChanged;
            }
            else
            {
                PositiveAnimationPopup.SizeChanged -= OnPopupSizeChanged;
            }
        }
    }

    private async void OnPrimaryButtonClicked(object sender, EventArgs e)
    {
        // The hide animation finishes before the helper is told about the click.
        await HideAnimationPopupAsync();
        PopupHelper?.OnPrimaryButtonClicked();
    }

    /// <summary>
    /// The work is queued on the main thread, and this method returns without waiting for the slide
    /// or fade to end.
    /// </summary>
    public async Task ShowAnimationPopupAsync()
    {
        MainThread.BeginInvokeOnMainThread(async () =>
        {
            // The dimming overlay is lighter on phones than on other devices.
            PositiveAnimationPopup.BackgroundColor = 
                DeviceInfo.Idiom == DeviceIdiom.Phone ? 
                StyleHelper.GetColor("Black20Opacity") : 
                StyleHelper.GetColor("Black50Opacity");
            // If no grid named MainGrid is found two parents up, only the popup's own input
            // setting changes.
            if (PositiveAnimationPopup.Parent?.Parent?.FindByName("MainGrid") is Grid mainGrid)
                mainGrid.InputTransparent = true;
            PositiveAnimationPopup.InputTransparent = false;
        });
        if (DeviceInfo.Idiom == DeviceIdiom.Phone)
        {
            MainThread.BeginInvokeOnMainThread(async () =>
            {
                await PositiveAnimationPopup.TranslateTo(0, 0, 400, Easing.CubicOut);
            });
        }
        else
        {
            MainThread.BeginInvokeOnMainThread(async () =>
            {
                PositiveAnimationPopup.Opacity = 0;
                PositiveAnimationPopup.IsVisible = true;
                var fadeInAnimation = new Animation(
                    v => PositiveAnimationPopup.Opacity = v, 
                    0, 
                    1, 
                    Easing.CubicOut);
                // The fade runs at a 16 ms frame interval for 400 ms, and the delay matches that
                // length.
                fadeInAnimation.Commit(this, "FadeIn", 16, 400);
                await Task.Delay(400);
            });
        }
    }

    /// <summary>
    /// Unlike showing, hiding awaits the animation, so callers continue only after it ends; the
    /// background and input reset is queued first.
    /// </summary>
    public async Task HideAnimationPopupAsync()
    {
        MainThread.BeginInvokeOnMainThread(async () =>
        {
            PositiveAnimationPopup.BackgroundColor = StyleHelper.GetColor("Transparent");
            if (PositiveAnimationPopup.Parent?.Parent?.FindByName("MainGrid") is Grid mainGrid)
                mainGrid.InputTransparent = false;
        });
        if (DeviceInfo.Idiom == DeviceIdiom.Phone)
        {
            await MainThread.InvokeOnMainThreadAsync(async () =>
            {
                await PositiveAnimationPopup.TranslateTo(
                    0, 
                    PositiveAnimationPopup.Height, 
                    400, 
                    Easing.CubicOut);
            });
        }
        else
        {
            await MainThread.InvokeOnMainThreadAsync(async () =>
            {
                var fadeOutAnimation = new Animation(
                    v => PositiveAnimationPopup.Opacity = v, 
                    1, 
                    0, 
                    Easing.CubicOut);
                fadeOutAnimation.Commit(this, "FadeOut", 16, 400);
                await Task.Delay(400);
                // The popup is hidden only after the 400 ms fade has run.
                PositiveAnimationPopup.IsVisible = false;
            });
        }
    }

    private async void CloseAnimationPopup_OnTapped(object sender, TappedEventArgs e)
    {
        // The close tap only notifies the helper; any hiding comes back through its
        // HidePopupRequested event.
        PopupHelper?.OnCloseButtonClicked();
    }
}
