/*
 * A popup control with an image, title, description and one button, which slides up from the
 * bottom on phones and fades in on other device idioms. It is shown and hidden through events from
 * the helper passed to SetPopupHelper, and it reports button and close taps back to that helper.
 * On phones, the first layout with a positive height moves the popup down by its own height, so
 * the slide-in has a hidden start point. While it is shown, a Grid named MainGrid two parents up
 * ignores input until the popup is hidden again.
 */
namespace ObmeLia.Controls.AnimationPopups;

public partial class NegativePopup
{
    /// <summary>
    /// Image defaults to "negative_image.png", while Title, Description and ButtonText default to
    /// empty strings.
    /// </summary>
    public static readonly BindableProperty ImageProperty = BindableProperty.Create(
        nameof(Image),
        typeof(string),
        typeof(NegativePopup),
        "negative_image.png");

    public static readonly BindableProperty TitleProperty = BindableProperty.Create(
        nameof(Title),
        typeof(string),
        typeof(NegativePopup),
        string.Empty);

    public static readonly BindableProperty DescriptionProperty = BindableProperty.Create(
        nameof(Description),
        typeof(string),
        typeof(NegativePopup),
        string.Empty);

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

    /// <summary>
    /// Assigning this directly only affects button forwarding; SetPopupHelper is what subscribes to
    /// the show and hide events.
    /// </summary>
    public Helpers.PopupHelper PopupHelper { get; set; }

    public string ButtonText
    {
        get => (string)GetValue(ButtonTextProperty);
        set => SetValue(ButtonTextProperty, value);
    }

    public static readonly BindableProperty ButtonTextProperty = BindableProperty.Create(
        nameof(ButtonText),
        typeof(string),
        typeof(NegativePopup),
        string.Empty);

    public void SetPopupHelper(Helpers.PopupHelper popupHelper)
    {
        PopupHelper = popupHelper;

        // A null helper is still stored, but nothing is subscribed, so the popup then responds
        // only to direct calls.
        if (PopupHelper is null) return;

        PopupHelper.ShowPopupRequested += async (_, _) => { await ShowAnimationPopupAsync(); };

        PopupHelper.HidePopupRequested += async (_, _) => { await HideAnimationPopupAsync(); };
    }

    public NegativePopup()
    {
        InitializeComponent();

        // Height is zero before the first layout, so the off-screen offset can only be set once a
        // size change arrives.
        NegativeAnimationPopup.SizeChanged += OnPopupSizeChanged;
    }

    private void OnPopupSizeChanged(object sender, EventArgs e)
    {
        // Zero-height passes are skipped and the handler stays attached until a positive height is
        // reported.
        if (NegativeAnimationPopup.Height <= 0)
            return;

        if (Microsoft.Maui.Devices.DeviceInfo.Idiom == Microsoft.Maui.Devices.DeviceIdiom.Phone)
        {
            // With a height of 300, the popup rests 300 units down until the show animation moves
            // it to 0. Unsubscribing keeps later resizes from pushing a visible popup back down.
            NegativeAnimationPopup.TranslationY = NegativeAnimationPopup.Height;
            NegativeAnimationPopup.SizeChanged -= OnPopupSizeChanged;
        }
        else
        {
            NegativeAnimationPopup.SizeChanged -= OnPopupSizeChanged;
        }
    }


    private async void OnPrimaryButtonClicked(object sender, EventArgs e)
    {
        // The hide is awaited, so the helper is notified only after the slide or fade has run.
        await HideAnimationPopupAsync();

        PopupHelper?.OnPrimaryButtonClicked();
    }

    public async Task ShowAnimationPopupAsync()
    {
        MainThread.BeginInvokeOnMainThread(async () =>
        {
            NegativeAnimationPopup.BackgroundColor = Microsoft.Maui.Devices.DeviceInfo.Idiom == Microsoft.Maui.Devices.DeviceIdiom.Phone
                ? Helpers.StyleHelper.GetColor("Black20Opacity")
                : Helpers.StyleHelper.GetColor("Black50Opacity");
            // If the grandparent has no Grid named MainGrid, nothing behind the popup is blocked.
            if (NegativeAnimationPopup.Parent?.Parent?.FindByName("MainGrid") is Grid mainGrid)
                mainGrid.InputTransparent = true;
            NegativeAnimationPopup.InputTransparent = false;
        });

        if (Microsoft.Maui.Devices.DeviceInfo.Idiom == Microsoft.Maui.Devices.DeviceIdiom.Phone)
        {
            MainThread.BeginInvokeOnMainThread(async () =>
            {
                await NegativeAnimationPopup.TranslateTo(0, 0, 400, Easing.CubicOut);
            });
        }
        else
        {
            MainThread.BeginInvokeOnMainThread(async () =>
            {
                // Opacity is set to 0 before IsVisible, so the popup does not appear at full
                // opacity for a frame.
                NegativeAnimationPopup.Opacity = 0;
                NegativeAnimationPopup.IsVisible = true;

                var fadeInAnimation = new Animation(v => NegativeAnimationPopup.Opacity = v, 0, 1, Easing.CubicOut);
                // The fade uses a 16 ms frame rate over 400 ms, the same duration as the phone
                // slide.
                fadeInAnimation.Commit(this, "FadeIn", 16, 400);

                // Ожидание окончания анимации
                await Task.Delay(400); // Убедитесь, что время ожидания соответствует длительности анимации
            });
        }
    }

    public async Task HideAnimationPopupAsync()
    {
        MainThread.BeginInvokeOnMainThread(async () =>
        {
            // Removing the dim background and re-enabling MainGrid are queued before the slide or
            // fade starts.
            NegativeAnimationPopup.BackgroundColor = Helpers.StyleHelper.GetColor("Transparent");
            if (NegativeAnimationPopup.Parent?.Parent?.FindByName("MainGrid") is Grid mainGrid)
                mainGrid.InputTransparent = false;
        });
        
        if (Microsoft.Maui.Devices.DeviceInfo.Idiom == Microsoft.Maui.Devices.DeviceIdiom.Phone)
        {
            await MainThread.InvokeOnMainThreadAsync(async () =>
            {
                // This moves the popup down by its current height, back to the offset that
                // OnPopupSizeChanged set.
                await NegativeAnimationPopup.TranslateTo(0, NegativeAnimationPopup.Height, 400, Easing.CubicOut);
            });
        }
        else
        {
            await MainThread.InvokeOnMainThreadAsync(async () =>
            {
                var fadeOutAnimation = new Animation(v => NegativeAnimationPopup.Opacity = v, 1, 0, Easing.CubicOut);
                fadeOutAnimation.Commit(this, "FadeOut", 16, 400);

                // Ожидание окончания анимации
                await Task.Delay(400); // Убедитесь, что время ожидания соответствует длительности анимации
                // This runs after the 400 ms wait, so the fade finishes before the view is hidden;
                // the next show resets opacity first.
                NegativeAnimationPopup.IsVisible = false;
            });
        }
    }

    private async void CloseAnimationPopup_OnTapped(object sender, TappedEventArgs e)
    {
        // This only notifies the helper and does not hide the popup itself.
        PopupHelper?.OnCloseButtonClicked();
    }
}
