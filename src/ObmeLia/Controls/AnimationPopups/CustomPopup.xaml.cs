/*
 * Shows a bottom popup that slides up from below the screen on phones and fades in and out on
 * other devices, driven by show and hide events from a PopupHelper. SetPopupHelper wires those
 * events, so it must be called before the helper can open or close the popup. While the popup is
 * shown, a grid named MainGrid two levels above it ignores input, and hiding the popup restores
 * it. The primary button hides the popup and then tells the helper, while the close tap only tells
 * the helper.
 */
using System.Collections.ObjectModel;
using ObmeLia.Helpers;

namespace ObmeLia.Controls.AnimationPopups
{
    public partial class CustomPopup : Grid
    {
        /// <summary>
        /// Set in the constructor to an ObservableCollection with a change handler attached;
        /// assigning a new list through the setter leaves that handler on the old collection.
        /// </summary>
        public IList<View> ContentItems { get; set; }

        /// <summary>
        /// The image defaults to "negative_image.png" when not set, while the text properties
        /// default to empty strings.
        /// </summary>
        public static readonly BindableProperty ImageProperty =
            BindableProperty.Create(nameof(Image), typeof(string), typeof(CustomPopup),
                "negative_image.png", BindingMode.OneWay);

        public static readonly BindableProperty TitleProperty =
            BindableProperty.Create(nameof(Title), typeof(string), typeof(CustomPopup),
                string.Empty, BindingMode.OneWay);

        public static readonly BindableProperty DescriptionProperty =
            BindableProperty.Create(nameof(Description), typeof(string), typeof(CustomPopup),
                string.Empty, BindingMode.OneWay);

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

        public static readonly BindableProperty ButtonTextProperty =
            BindableProperty.Create(nameof(ButtonText), typeof(string), typeof(CustomPopup),
                string.Empty, BindingMode.OneWay);

        public string ButtonText
        {
            get => (string)GetValue(ButtonTextProperty);
            set => SetValue(ButtonTextProperty, value);
        }

        /// <summary>
        /// Each call adds new handlers to the given helper and removes none, so passing the same
        /// helper twice runs show and hide twice per request; passing null only clears the
        /// property.
        /// </summary>
        public void SetPopupHelper(PopupHelper popupHelper)
        {
            PopupHelper = popupHelper;

            if (PopupHelper != null)
            {
                PopupHelper.ShowPopupRequested += async (_, _) =>
                {
                    await ShowAnimationPopupAsync();
                };

                PopupHelper.HidePopupRequested += async (_, _) =>
                {
                    await HideAnimationPopupAsync();
                };
            }
        }

        public CustomPopup()
        {
            InitializeComponent();

            var items = new ObservableCollection<View>();
            items.CollectionChanged += OnContentItemsCollectionChanged;
            ContentItems = items;

            // The height is 0 until the first layout, so positioning waits for the first
            // SizeChanged that reports a real height.
            CustomAnimationPopup.SizeChanged += OnPopupSizeChanged;
        }

        // init popup
        private void OnPopupSizeChanged(object sender, EventArgs e)
        {
            if (CustomAnimationPopup.Height > 0)
            {
                if (DeviceInfo.Idiom == DeviceIdiom.Phone)
                {
                    // Pushing the popup down by its own height places it just off-screen, which is
                    // where the slide-in in ShowAnimationPopupAsync starts from.
                    CustomAnimationPopup.TranslationY = CustomAnimationPopup.Height;
                    // Unsubscribing after the first positive height keeps later resizes from
                    // moving an open popup back off-screen.
                    CustomAnimationPopup.SizeChanged -= OnPopupSizeChanged;
                }
                else
                {
                    // close subscription
                    CustomAnimationPopup.SizeChanged -= OnPopupSizeChanged;
                }
            }
        }

        private void OnContentItemsCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
        }

        /// <summary>
        /// The hide is awaited first, so the popup has finished closing before the helper reacts to
        /// the click.
        /// </summary>
        private async void OnPrimaryButtonClicked(object? sender, EventArgs e)
        {
            await HideAnimationPopupAsync();
            PopupHelper?.OnPrimaryButtonClicked();
        }

        /// <summary>
        /// BeginInvokeOnMainThread only queues work, so this method returns before the 400 ms
        /// animation has finished.
        /// </summary>
        public async Task ShowAnimationPopupAsync()
        {
            MainThread.BeginInvokeOnMainThread(async () =>
            {
                CustomAnimationPopup.BackgroundColor = DeviceInfo.Idiom == DeviceIdiom.Phone
                    ? StyleHelper.GetColor("Black20Opacity")
                    : StyleHelper.GetColor("Black50Opacity");

                // If no MainGrid is found two parents up, the background still takes input.
                if (CustomAnimationPopup.Parent?.Parent?.FindByName("MainGrid") is Grid grid)
                {
                    grid.InputTransparent = true;
                }

                CustomAnimationPopup.InputTransparent = false;
            });

            if (DeviceInfo.Idiom == DeviceIdiom.Phone)
            {
                MainThread.BeginInvokeOnMainThread(async () =>
                {
                    await CustomAnimationPopup.TranslateTo(0, 0, 400, Easing.CubicOut);
                });
            }
            else
            {
                MainThread.BeginInvokeOnMainThread(async () =>
                {
                    // Opacity is set to 0 before the popup is made visible, so it does not flash
                    // at full opacity before the fade starts.
                    CustomAnimationPopup.Opacity = 0;
                    CustomAnimationPopup.IsVisible = true;

                    var fadeInAnimation = new Animation(v => CustomAnimationPopup.Opacity = v, 0, 1, Easing.CubicOut);
                    fadeInAnimation.Commit(this, "FadeIn", length: 400);

                    await Task.Delay(400);
                });
            }
        }

        /// <summary>
        /// The animation runs through InvokeOnMainThreadAsync, so awaiting this method waits for
        /// the slide or the fade to finish.
        /// </summary>
        public async Task HideAnimationPopupAsync()
        {
            MainThread.BeginInvokeOnMainThread(async () =>
            {
                CustomAnimationPopup.BackgroundColor = StyleHelper.GetColor("Transparent");

                if (CustomAnimationPopup.Parent?.Parent?.FindByName("MainGrid") is Grid grid)
                {
                    grid.InputTransparent = false;
                }
            });

            if (DeviceInfo.Idiom == DeviceIdiom.Phone)
            {
                await MainThread.InvokeOnMainThreadAsync(async () =>
                {
                    await CustomAnimationPopup.TranslateTo(0, CustomAnimationPopup.Height, 400, Easing.CubicOut);
                });
            }
            else
            {
                await MainThread.InvokeOnMainThreadAsync(async () =>
                {
                    var fadeOutAnimation = new Animation(v => CustomAnimationPopup.Opacity = v, 1, 0, Easing.CubicOut);
                    fadeOutAnimation.Commit(this, "FadeOut", length: 400);

                    // The delay matches the 400 ms fade, so IsVisible turns false only once the
                    // popup is fully transparent.
                    await Task.Delay(400);

                    CustomAnimationPopup.IsVisible = false;
                });
            }
        }

        private async void CloseAnimationPopup_OnTapped(object sender, TappedEventArgs e)
        {
            // The popup is not hidden here; the tap is only passed on to the helper.
            PopupHelper?.OnCloseButtonClicked();
        }
    }
}
