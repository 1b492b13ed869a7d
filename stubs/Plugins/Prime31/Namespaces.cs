// Stand-ins of Prime31's namespaces that the game's files import but whose types they do not use:
// the REST kit (P31RestKit) and P31.InternalTypes.Manager.
namespace P31RestKit
{
    public class P31RestKit { }
}

namespace P31.InternalTypes.Manager
{
    public class AbstractManager { }
}
