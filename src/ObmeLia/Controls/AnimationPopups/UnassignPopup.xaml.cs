using ObmeLia.Helpers;

namespace ObmeLia.Controls.AnimationPopups;

/// <summary>
/// Represents a custom popup control with an animated appearance and disappearance.
/// On phones the popup slides up from the bottom of the screen; on other devices it fades in at the center.
/// </summary>
public partial class UnassignPopup : Grid
{
    /// <summary>
    /// The bindable property for the Image displayed in the popup.
    /// </summary>
    public static readonly BindableProperty ImageProperty = BindableProperty.Create(
        nameof(Image),
        typeof(string),
        typeof(UnassignPopup),
        "negative_image.png");

    public string Image
    {
        get => (string)GetValue(ImageProperty);
        set => SetValue(ImageProperty, value);
    }

    /// <summary>
    /// The bindable property for the Title displayed in the popup.
    /// </summary>
    public static readonly BindableProperty TitleProperty = BindableProperty.Create(
        nameof(Title),
        typeof(string),
        typeof(UnassignPopup),
        string.Empty);

    public string Title
    {
        get => (string)GetValue(TitleProperty);
        set => SetValue(TitleProperty, value);
    }

    /// <summary>
    /// The bindable property for the Description displayed in the popup.
    /// </summary>
    public static readonly BindableProperty DescriptionProperty = BindableProperty.Create(
        nameof(Description),
        typeof(string),
        typeof(UnassignPopup),
        string.Empty);

    public string Description
    {
        get => (string)GetValue(DescriptionProperty);
        set => SetValue(DescriptionProperty, value);
    }


    /// <summary>
    /// The bindable property for the unassign time displayed in the popup.
    /// </summary>
    public static readonly BindableProperty UnassignTimeProperty = BindableProperty.Create(
        nameof(UnassignTime),
        typeof(string),
        typeof(UnassignPopup),
        string.Empty);

    public string UnassignTime
    {
        get => (string)GetValue(UnassignTimeProperty);
        set => SetValue(UnassignTimeProperty, value);
    }


    /// <summary>
    /// This is not bindable, and setting it directly subscribes to nothing. Call SetPopupHelper so
    /// ShowPopupRequested and HidePopupRequested drive the animations.
    /// </summary>
    public PopupHelper PopupHelper { get; set; }

    /// <summary>
    /// The bindable property for the Button text displayed in the popup.
    /// </summary>
    public static readonly BindableProperty ButtonTextProperty = BindableProperty.Create(
        nameof(ButtonText),
        typeof(string),
        typeof(UnassignPopup),
        string.Empty);

    public string ButtonText
    {
        get => (string)GetValue(ButtonTextProperty);
        set => SetValue(ButtonTextProperty, value);
    }

    /// <summary>
    /// A null helper leaves the popup without show or hide triggers, and the primary button and
    /// close tap become no-ops.
    /// </summary>
    public void SetPopupHelper(PopupHelper popupHelper)
    {
        PopupHelper = popupHelper;
        if (PopupHelper != null)
        {
            PopupHelper.ShowPopupRequested += async (_, __) => await ShowAnimationPopupAsync();
            PopupHelper.HidePopupRequested += async (_, __) => await HideAnimationPopupAsync();
        }
    }
    public UnassignPopup()
    {
        InitializeComponent();
        // The initial off-screen offset depends on a measured height, so it is applied from
        // SizeChanged rather than here.
        UnassignAnimationPopup.SizeChanged += OnPopupSizeChanged;
    }

    /// <summary>
    /// Handles the size change event of the popup. When the popup height is updated, moves the popup off-screen.
    /// </summary>
    /// <param name="sender">The source of the event (the popup control)</param>
    /// <param name="e">The event data</param>
    private void OnPopupSizeChanged(object sender, EventArgs e)
    {
        // Move the popup off-screen initially, only if height is set
        if (UnassignAnimationPopup.Height > 0)
        {
            // Only phones slide, so only phones need the offset. Both branches detach the handler,
            // so the offset is applied once and never re-applied to a shown popup.
            if (DeviceInfo.Idiom == DeviceIdiom.Phone)
            {
                UnassignAnimationPopup.TranslationY = UnassignAnimationPopup.Height;
                UnassignAnimationPopup.SizeChanged -= OnPopupSizeChanged;
            }
            else
            {
                UnassignAnimationPopup.SizeChanged -= OnPopupSizeChanged;
            }
        }
    }

    /// <summary>
    /// Hiding is awaited before the helper is told, so its action runs with the popup already gone.
    /// </summary>
    private async void OnPrimaryButtonClicked(object sender, EventArgs e)
    {
        await HideAnimationPopupAsync();

        PopupHelper?.OnPrimaryButtonClicked();
    }

    /// <summary>
    /// Displays the animation popup.
    /// </summary>
    public async Task ShowAnimationPopupAsync()
    {
        // The backdrop is darker off phones, where the popup sits centred over content. MainGrid
        // two parents up is made input-transparent so taps cannot reach the page behind. This
        // block and the animation are queued, not awaited, so the task returns before the popup is
        // shown.
        MainThread.BeginInvokeOnMainThread(async () =>
        {
            UnassignAnimationPopup.BackgroundColor = DeviceInfo.Idiom == DeviceIdiom.Phone ? StyleHelper.GetColor("Black20Opacity") : StyleHelper.GetColor("Black50Opacity");
            if (UnassignAnimationPopup.Parent?.Parent?.FindByName("MainGrid") is Grid mainGrid)
                mainGrid.InputTransparent = true;
            UnassignAnimationPopup.InputTransparent = false;
        });

        if (DeviceInfo.Idiom == DeviceIdiom.Phone)
        {
            MainThread.BeginInvokeOnMainThread(async () =>
            {
                // This slides from the offset set in OnPopupSizeChanged back to 0 in 400 ms.
                await UnassignAnimationPopup.TranslateTo(0, 0, 400, Easing.CubicOut);
            });
        }
        else
        {
            MainThread.BeginInvokeOnMainThread(async () =>
            {
                // Opacity is zeroed before the popup becomes visible, so the fade starts from
                // nothing instead of flashing.
                UnassignAnimationPopup.Opacity = 0;
                UnassignAnimationPopup.IsVisible = true;

                var fadeInAnimation = new Animation(v => UnassignAnimationPopup.Opacity = v, 0, 1, Easing.CubicOut);
                // No rate is passed, so the default frame rate applies. The 400 ms length keeps
                // the fade in step with the phone slide.
                fadeInAnimation.Commit(this, "FadeIn", length: 400);

                await Task.Delay(400);
            });
        }
    }

    /// <summary>
    /// Hides the animation popup.
    /// </summary>
    public async Task HideAnimationPopupAsync()
    {

        // The backdrop reset and MainGrid re-enable are queued without waiting, while the
        // animation below is awaited.
        MainThread.BeginInvokeOnMainThread(async () =>
        {
            UnassignAnimationPopup.BackgroundColor = StyleHelper.GetColor("Transparent");
            if (UnassignAnimationPopup.Parent?.Parent?.FindByName("MainGrid") is Grid mainGrid)
                mainGrid.InputTransparent = false;
        });


        if (DeviceInfo.Idiom == DeviceIdiom.Phone)
        {
            await MainThread.InvokeOnMainThreadAsync(async () =>
            {
                // This slides back down by the current Height, restoring the off-screen state used
                // by the next show.
                await UnassignAnimationPopup.TranslateTo(0, UnassignAnimationPopup.Height, 400, Easing.CubicOut);
            });
        }
        else
        {
            await MainThread.InvokeOnMainThreadAsync(async () =>
            {
                var fadeOutAnimation = new Animation(v => UnassignAnimationPopup.Opacity = v, 1, 0, Easing.CubicOut);
                fadeOutAnimation.Commit(this, "FadeOut", length: 400);

                await Task.Delay(400);

                // The popup is made invisible only after the 400 ms fade, so the fade is seen.
                UnassignAnimationPopup.IsVisible = false;
            });
        }
    }

    /// <summary>
    /// The popup is not hidden here; closing is left to the helper.
    /// </summary>
    private async void CloseAnimationPopup_OnTapped(object sender, TappedEventArgs e)
    {
        PopupHelper?.OnCloseButtonClicked();
    }
}
