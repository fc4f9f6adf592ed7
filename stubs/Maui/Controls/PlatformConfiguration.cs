// Stand-in for the platform-specific attached properties of Microsoft.Maui.Controls that the app sets: stored only.
namespace Microsoft.Maui.Controls.PlatformConfiguration.iOSSpecific
{
    public static class Page
    {
        public static readonly BindableProperty UseSafeAreaProperty = BindableProperty.CreateAttached("UseSafeArea", typeof(bool), typeof(Page), false);
        public static void SetUseSafeArea(BindableObject element, bool value) => element.SetValue(UseSafeAreaProperty, value);
    }
}

namespace Microsoft.Maui.Controls
{
    public static class HandlerProperties
    {
        public static readonly BindableProperty DisconnectPolicyProperty = BindableProperty.CreateAttached("DisconnectPolicy", typeof(HandlerDisconnectPolicy), typeof(HandlerProperties), HandlerDisconnectPolicy.Automatic);
        public static void SetDisconnectPolicy(BindableObject target, HandlerDisconnectPolicy value) => target.SetValue(DisconnectPolicyProperty, value);
    }
}
