/*
 * Relays popup requests through MAUI WeakEventManager instances, which hold subscribers weakly, so
 * a subscription alone does not keep a page or view alive. Callers invoke ShowPopup, HidePopup or
 * the button methods, and each raises the matching event on this helper to every handler still
 * registered.
 */
using Microsoft.Maui;

namespace ObmeLia.Helpers {

    public class PopupHelper {
        private readonly WeakEventManager _showPopupEventManager = new WeakEventManager();
        private readonly WeakEventManager _hidePopupEventManager = new WeakEventManager();
        private readonly WeakEventManager _primaryButtonClickedEventManager = new WeakEventManager();
        private readonly WeakEventManager _closeButtonClickedEventManager = new WeakEventManager();

        public event EventHandler ShowPopupRequested
        {
            add => _showPopupEventManager.AddEventHandler(value);
            remove => _showPopupEventManager.RemoveEventHandler(value);
        }

        public event EventHandler HidePopupRequested
        {
            add => _hidePopupEventManager.AddEventHandler(value);
            remove => _hidePopupEventManager.RemoveEventHandler(value);
        }

        public event EventHandler PrimaryButtonClicked
        {
            add => _primaryButtonClickedEventManager.AddEventHandler(value);
            remove => _primaryButtonClickedEventManager.RemoveEventHandler(value);
        }

        /// <summary>
        /// Each method raises its event with this helper as sender and empty arguments; with no
        /// handlers registered, nothing happens.
        /// </summary>
        public void ShowPopup() => _showPopupEventManager.HandleEvent(this, EventArgs.Empty, nameof(ShowPopupRequested));
        public void HidePopup() => _hidePopupEventManager.HandleEvent(this, EventArgs.Empty, nameof(HidePopupRequested));
        public void OnPrimaryButtonClicked() => _primaryButtonClickedEventManager.HandleEvent(this, EventArgs.Empty, nameof(PrimaryButtonClicked));
        /// <summary>
        /// The close button raises HidePopupRequested, so hide handlers treat it the same as
        /// HidePopup.
        /// </summary>
        public void OnCloseButtonClicked() => _hidePopupEventManager.HandleEvent(this, EventArgs.Empty, nameof(HidePopupRequested));
    }
}
