// Stand-ins of plug-in namespaces that the game's files import but whose types they do not use:
// DOTween (DG.Tweening) and Prime31's REST kit (P31RestKit, P31.InternalTypes.Manager).
namespace DG.Tweening
{
    public static class DOTween { }
}

namespace P31RestKit
{
    public class P31RestKit { }
}

namespace P31.InternalTypes.Manager
{
    public class AbstractManager { }
}
