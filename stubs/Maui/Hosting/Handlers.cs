// Stand-in for the handler side of Microsoft.Maui: a page's handler gives its MauiContext; property mappers record and never run.
namespace Microsoft.Maui
{
    public interface IMauiContext
    {
        IServiceProvider Services { get; }
    }

    public interface IElementHandler
    {
        object? PlatformView { get; }
        IMauiContext? MauiContext { get; }
    }

    sealed class MauiContext(IServiceProvider services) : IMauiContext
    {
        public IServiceProvider Services { get; } = services;
    }

    sealed class ElementHandler(IMauiContext context) : IElementHandler
    {
        public object? PlatformView => null;
        public IMauiContext? MauiContext { get; } = context;
    }

    public class PropertyMapper<TVirtualView, TViewHandler>
    {
        readonly Dictionary<string, Action<TViewHandler, TVirtualView>> _map = new();
        /// <summary>
        /// Replaces any earlier action for the key; MAUI's AppendToMapping runs the new action
        /// after the existing one.
        /// </summary>
        public void AppendToMapping(string key, Action<TViewHandler, TVirtualView> method) => _map[key] = method;
        public void ModifyMapping(string key, Action<TViewHandler, TVirtualView> method) => _map[key] = method;
    }
}

namespace Microsoft.Maui.Handlers
{
    public interface IEntryHandler : IElementHandler
    {
        new Microsoft.UI.Xaml.Controls.TextBox PlatformView { get; }
    }

    public partial class EntryHandler
    {
        public static PropertyMapper<IEntry, IEntryHandler> Mapper { get; } = new();
    }

    public interface IEditorHandler : IElementHandler
    {
        new Microsoft.UI.Xaml.Controls.TextBox PlatformView { get; }
    }

    public partial class EditorHandler
    {
        public static PropertyMapper<IEditor, IEditorHandler> Mapper { get; } = new();
    }
}
