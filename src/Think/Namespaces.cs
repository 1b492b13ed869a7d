// The files import these namespaces of the game but use none of their types; each holds only
// this marker so the imports stay valid.
namespace Think.Data.Proxies { static class NamespaceMarker { } }
namespace Think.Data.Exceptions { static class NamespaceMarker { } }
namespace Think.Utilities { static class NamespaceMarker { } }
namespace Think.Data.Rest { static class NamespaceMarker { } }
namespace Think.Data.Managers { static class NamespaceMarker { } }
namespace Think.Data.IO { static class NamespaceMarker { } }
namespace Think.Attributes { static class NamespaceMarker { } }
