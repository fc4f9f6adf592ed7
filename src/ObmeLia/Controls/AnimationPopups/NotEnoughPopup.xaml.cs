/*
 * A popup that reports a shortfall and shows a bindable image, title, description, button text,
 * balance and price. On phones it slides up from the bottom, and on other devices it fades in and
 * out. A PopupHelper given to SetPopupHelper drives it: its show and hide events run the
 * animations, and the primary button and the close tap report back to it. Showing tints the popup
 * and makes a grid named MainGrid, two parents up, ignore input. Hiding undoes both.
 */
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Threading.Tasks;
using ObmeLia.Helpers;

namespace ObmeLia.Controls.AnimationPopups;

public partial class NotEnoughPopup
{
    /// <summary>
    /// Used as the image when nothing else is set or bound.
    /// </summary>
    public static readonly BindableProperty ImageProperty = 
        BindableProperty.Create(
            nameof(Image), 
            typeof(string), 
            typeof(NotEnoughPopup), 
            "negative_image.png");
    
    public static readonly BindableProperty TitleProperty = 
        BindableProperty.Create(
            nameof(Title), 
            typeof(string), 
            typeof(NotEnoughPopup), 
            string.Empty);
    
    public static readonly BindableProperty DescriptionProperty = 
        BindableProperty.Create(
            nameof(Description), 
            typeof(string), 
            typeof(NotEnoughPopup), 
            string.Empty);

    public static readonly BindableProperty ButtonTextProperty =
        BindableProperty.Create(
            nameof(ButtonText), 
            typeof(string), 
            typeof(NotEnoughPopup), 
            string.Empty);
    
    public static readonly BindableProperty BalanceProperty =
        BindableProperty.Create(
            nameof(Balance),
            typeof(int),
            typeof(NotEnoughPopup),
            0);

    public static readonly BindableProperty PriceProperty =
        BindableProperty.Create(
            nameof(Price),
            typeof(int),
            typeof(NotEnoughPopup),
            0);

    
    public IList<View> ContentItems { get; set; }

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
    
    public int Balance
    {
        get => (int)GetValue(BalanceProperty);
        set => SetValue(BalanceProperty, value);
    }
    
    public int Price
    {
        get => (int)GetValue(PriceProperty);
        set => SetValue(PriceProperty, value);
    }

    /// <summary>
    /// Each call adds new handlers and removes none. Calling again with the same helper makes each
    /// show or hide request run its animation one more time.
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

    public NotEnoughPopup()
    {
        InitializeComponent();

        var collection = new ObservableCollection<View>();
        collection.CollectionChanged += OnContentItemsCollectionChanged;
        ContentItems = collection;
        // The popup's height is unknown until layout, so the phone start position is set in the
        // size handler.
        NotEnoughAnimationPopup.SizeChanged += OnPopupSizeChanged;
    }
    
    /// <summary>
    /// Events that report zero height are ignored. The first positive height on a phone pushes the
    /// popup down by exactly its own height, so it starts off screen; for example, a height of 300
    /// gives TranslationY 300. Both branches unsubscribe, so this runs only once.
    /// </summary>
    private void OnPopupSizeChanged(object sender, EventArgs e)
    {
        if (NotEnoughAnimationPopup.Height > 0)
        {
            if (DeviceInfo.Idiom == DeviceIdiom.Phone)
            {
                NotEnoughAnimationPopup.TranslationY = NotEnoughAnimationPopup.Height;
                NotEnoughAnimationPopup.SizeChanged -= OnPopupSizeChanged;
            }
            else
            {
                NotEnoughAnimationPopup.SizeChanged -= OnPopupSizeChanged;
            }
        }
    }

    private void OnContentItemsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
    }
    
    /// <summary>
    /// The hide is awaited before the helper is told, so the helper reacts only after the closing
    /// animation has finished.
    /// </summary>
    private async void OnPrimaryButtonClicked(object sender, EventArgs e)
    {
        await HideAnimationPopupAsync();
        PopupHelper?.OnPrimaryButtonClicked();
    }
    
    /// <summary>
    /// Every step is queued with BeginInvokeOnMainThread and none is awaited. The returned task
    /// therefore completes before the animation ends.
    /// </summary>
    public async Task ShowAnimationPopupAsync()
    {
        MainThread.BeginInvokeOnMainThread(async () =>
        {
            NotEnoughAnimationPopup.BackgroundColor = DeviceInfo.Idiom == DeviceIdiom.Phone
                ? StyleHelper.GetColor("Black20Opacity")
                : StyleHelper.GetColor("Black50Opacity");
            
            // If no Grid named MainGrid is found on the grandparent, input blocking is left
            // unchanged.
            if ((NotEnoughAnimationPopup.Parent?.Parent?.FindByName("MainGrid") is Grid mainGrid))
            {
                mainGrid.InputTransparent = true;
            }
            
            NotEnoughAnimationPopup.InputTransparent = false;
        });

        if (DeviceInfo.Idiom == DeviceIdiom.Phone)
        {
            MainThread.BeginInvokeOnMainThread(async () =>
            {
                // This returns the popup from its off-screen offset to its layout position over
                // 400 ms.
                await NotEnoughAnimationPopup.TranslateTo(0, 0, 400, Easing.CubicOut);
            });
        }
        else
        {
            MainThread.BeginInvokeOnMainThread(async () =>
            {
                // Opacity is zeroed before the popup is made visible, so it never appears at full
                // strength before the fade starts.
                NotEnoughAnimationPopup.Opacity = 0;
                NotEnoughAnimationPopup.IsVisible = true;
    
                var fadeInAnimation = new Animation((v) => 
                    NotEnoughAnimationPopup.Opacity = v, 0, 1, Easing.CubicOut);
                fadeInAnimation.Commit(this, "FadeIn", 
                    length: 400);
                
                // This delay matches the 400 ms animation length.
                await Task.Delay(400);
            });
        }
    }
    
    /// <summary>
    /// Unlike the show method, the animation steps are awaited through InvokeOnMainThreadAsync, so
    /// this task completes only after the popup has moved away or faded out.
    /// </summary>
    public async Task HideAnimationPopupAsync()
    {
        MainThread.BeginInvokeOnMainThread(async () =>
        {
            NotEnoughAnimationPopup.BackgroundColor = StyleHelper.GetColor("Transparent");
            if ((NotEnoughAnimationPopup.Parent?.Parent?.FindByName("MainGrid") is Grid mainGrid))
            {
                mainGrid.InputTransparent = false;
            }
        });

        if (DeviceInfo.Idiom == DeviceIdiom.Phone)
        {
            await MainThread.InvokeOnMainThreadAsync(async () =>
            {
                // This slides down by the current height, back to the off-screen position set in
                // OnPopupSizeChanged.
                await NotEnoughAnimationPopup.TranslateTo(0, NotEnoughAnimationPopup.Height, 400, Easing.CubicOut);
            });
        }
        else
        {
            await MainThread.InvokeOnMainThreadAsync(async () =>
            {
                var fadeOutAnimation = new Animation((v) => 
                    NotEnoughAnimationPopup.Opacity = v, 1, 0, Easing.CubicOut);
                fadeOutAnimation.Commit(this, "FadeOut", 
                    length: 400);
    
                await Task.Delay(400);
                
                // The popup is hidden only after the delay, so the fade stays visible and the
                // hidden popup stops taking taps.
                NotEnoughAnimationPopup.IsVisible = false;
            });
        }
    }

    /// <summary>
    /// This only notifies the helper. Unlike the primary button, it runs no animation itself.
    /// </summary>
    private async void CloseAnimationPopup_OnTapped(object sender, TappedEventArgs e)
    {
        PopupHelper?.OnCloseButtonClicked();
    }
}
