// Stand-in for ServiceStack namespaces that the callers import but take nothing from: one marker type each so every `using` compiles.
namespace ServiceStack.Logging { internal static class NamespaceMarker { } }
namespace ServiceStack.Model { internal static class NamespaceMarker { } }
namespace ServiceStack.ServiceInterface { internal static class NamespaceMarker { } }
namespace ServiceStack.ServiceInterface.Validation { internal static class NamespaceMarker { } }
namespace ServiceStack.ServiceHost { internal static class NamespaceMarker { } }
namespace ServiceStack.Messaging { internal static class NamespaceMarker { } }
namespace ServiceStack.Messaging.Redis { internal static class NamespaceMarker { } }
namespace ServiceStack.Redis { internal static class NamespaceMarker { } }
namespace ServiceStack.Reflection { internal static class NamespaceMarker { } }
namespace ServiceStack.Caching { internal static class NamespaceMarker { } }
namespace ServiceStack.Script { internal static class NamespaceMarker { } }
namespace ServiceStack.Common { internal static class NamespaceMarker { } }
namespace ServiceStack.Api.Swagger { internal static class NamespaceMarker { } }
namespace ServiceStack.NativeTypes.VbNet { internal static class NamespaceMarker { } }
