// Stand-in for namespaces of MAUI, CommunityToolkit.Maui and Mvvm.Nucleus that app files import without using a member of them.
namespace CommunityToolkit.Maui { static class Namespace { } }
namespace CommunityToolkit.Maui.Core { static class Namespace { } }
namespace CommunityToolkit.Maui.Core.Extensions { static class Namespace { } }
namespace CommunityToolkit.Maui.Animations { static class Namespace { } }
namespace CommunityToolkit.Maui.Converters { static class Namespace { } }
namespace CommunityToolkit.Maui.Views { static class Namespace { } }
namespace Mvvm.Nucleus { static class Namespace { } }
namespace Microsoft.Maui.Layouts { static class Namespace { } }
namespace Microsoft.Maui.Controls.Hosting { static class Namespace { } }
namespace Microsoft.Maui.Dispatching { static class Namespace { } }
namespace Microsoft.Maui.Platform { static class Namespace { } }
