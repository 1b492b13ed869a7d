using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Shows one view of the scene at a time: the current view is asked whether it is ready to hide,
/// the open pages close, and the new view is enabled and updated with the id it shows.
/// </summary>
public class NavigationManager : Singleton<NavigationManager>
{
    public static event Action<BaseView> ChangedView;

    /// <summary>
    /// While set, no view change is made (e.g. during a logout and new login).
    /// </summary>
    public static bool ForceBlocknavigation;

    /// <summary>
    /// Every view of the scene, one per view type.
    /// </summary>
    public List<BaseView> views = new List<BaseView>();

    public BaseView CurrentView { get; private set; }
    public Views CurrentViewType { get; private set; }

    // The view types shown so far, each once, the latest last.
    private readonly List<Views> _history = new List<Views>();
    private bool _changing;

    public BaseView GetView(Views type)
    {
        return views.First(x => x.ViewType == type);
    }

    /// <summary>
    /// With animate false the view appears at once, for callers that run their own transition.
    /// A request made while the current view is still getting ready to hide is dropped.
    /// </summary>
    public void ShowView(Views type, Guid? id = null, bool animate = true)
    {
        ChangeTo(GetView(type), id, animate, false);
    }

    /// <summary>
    /// Goes back to the latest shown view of the given types, or to the fallback if none was shown.
    /// </summary>
    public void ShowLastViewOfTypes(Views[] types, Views fallback)
    {
        Views target = fallback;
        for (int i = _history.Count - 1; i >= 0; i--)
        {
            if (types.Contains(_history[i]))
            {
                target = _history[i];
                break;
            }
        }
        ChangeTo(GetView(target), null, true, true);
    }

    private void ChangeTo(BaseView view, Guid? id, bool animate, bool wasBack)
    {
        if (ForceBlocknavigation || _changing)
            return;

        if (CurrentView == null)
        {
            Enable(view, id, animate, wasBack);
            return;
        }

        _changing = true;
        BaseView old = CurrentView;
        old.IsReadyForHiding(ready =>
        {
            _changing = false;
            if (!ready)
                return;

            Singleton<PageController>.Instance.CloseAllPages();
            old.Show(false, wasBack, !animate);
            old.DisableView();
            Enable(view, id, animate, wasBack);
        });
    }

    private void Enable(BaseView view, Guid? id, bool animate, bool wasBack)
    {
        CurrentView = view;
        CurrentViewType = view.ViewType;
        _history.Remove(view.ViewType);
        _history.Add(view.ViewType);

        // Activating first wakes a view that was never shown, so its animator is known to Show.
        view.gameObject.SetActive(true);
        view.Show(true, wasBack, !animate);

        if (ChangedView != null)
            ChangedView(view);

        view.EnableView();
        view.UpdateView(id);
    }
}
