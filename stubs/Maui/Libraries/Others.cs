// Stand-ins for InputKit.Maui, Maui.PDFView and Sentry.Maui as the app calls them: builder calls, and a PDF view that keeps its Uri. Nothing is sent anywhere.
namespace InputKit.Handlers
{
    using Microsoft.Maui.Hosting;

    public static class HandlerRegisterator
    {
        /// <summary>
        /// Registers no handlers and returns the collection unchanged, unlike InputKit's method.
        /// </summary>
        public static IMauiHandlersCollection AddInputKitHandlers(this IMauiHandlersCollection handlers) => handlers;
    }
}

namespace Maui.PDFView
{
    using Microsoft.Maui.Controls;
    using Microsoft.Maui.Hosting;

    public class PdfView : View
    {
        public static readonly BindableProperty UriProperty = BindableProperty.Create(nameof(Uri), typeof(string), typeof(PdfView));
        public string? Uri { get => (string?)GetValue(UriProperty); set => SetValue(UriProperty, value); }
    }

    public static class AppHostBuilderExtensions
    {
        public static MauiAppBuilder UseMauiPdfView(this MauiAppBuilder builder) => builder;
    }
}

namespace Sentry.Maui
{
    using Microsoft.Extensions.DependencyInjection;
    using Microsoft.Maui.Hosting;

    public class SentryMauiOptions : SentryOptions { }

    public static class SentryMauiAppBuilderExtensions
    {
        /// <summary>
        /// Only runs the callback and registers the options; Sentry's own UseSentry also starts the
        /// SDK.
        /// </summary>
        public static MauiAppBuilder UseSentry(this MauiAppBuilder builder, Action<SentryMauiOptions> configureOptions)
        {
            var options = new SentryMauiOptions();
            configureOptions(options);
            builder.Services.AddSingleton(options);
            return builder;
        }
    }
}
