/*
 * Moves to the notifications scroller and calls the caller's callback once a view reports that it
 * was enabled; IsTransitioning stays true until then.
 */
using System;
using System.Collections;
using CP.Core;
using Think.Data.Models;

public class TransitionToNotificationScroller : BaseTransition {

    Action _whenDone;

    bool WaitForChangeView_done;

    bool WasCategoryDownloaded;
    bool DoneDownloading;
    Category DownloadedCategory;
    public void DoTransitionToScroller(Action whenDone) {
        _whenDone = whenDone;
        IsTransitioning = true;

        StartCoroutine(DoTransition());
    }

    IEnumerator DoTransition() {
        yield return StartCoroutine(WaitForChangeView());

        IsTransitioning = false;
        _whenDone();
        yield return null;
    }

    IEnumerator WaitForChangeView() {
        WaitForChangeView_done = false;
        // The handler is subscribed before ShowView, so an enable raised inside that call is not
        // missed.
        BaseView.ViewStaticEnableView += WaitForChangeView;

        Singleton<NavigationManager>.Instance.ShowView(Views.ScrollerNotifications, null, false);
        while (!WaitForChangeView_done) {
            yield return null;
        }
        yield return null;
    }
    void WaitForChangeView(BaseView newView) {
        // Unlike the post-match transition, the first view of any type to be enabled ends the
        // wait, not only the notifications scroller.
        BaseView.ViewStaticEnableView -= WaitForChangeView;
        WaitForChangeView_done = true;
    }
}
