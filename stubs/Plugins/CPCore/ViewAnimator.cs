// Stand-in of the CP.Core plug-in's view animator: shows and hides a view. No animation is
// played; the view's object is switched on or off at once.
using UnityEngine;

namespace CP.Core
{
    public class ViewAnimator : MonoBehaviour
    {
        public void Show(bool show, bool wasBack, bool animateInstantly)
        {
            gameObject.SetActive(show);
        }

        public void Reset()
        {
        }
    }

    /// <summary>Base of a scripted screen transition.</summary>
    public class BaseTransition : MonoBehaviour
    {
        public bool IsTransitioning { get; protected set; }
    }
}
