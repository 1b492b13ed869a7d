// Stand-in of the DOTween plug-in's namespace (DG.Tweening), which the game's files import but
// whose types they do not use.
namespace DG.Tweening
{
    public static class DOTween { }
}
