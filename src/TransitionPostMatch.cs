/*
 * Plays the post-match transition. A screenshot of the match is laid over the UI and a flash fades
 * out. The most recent scroller list view is then requested and the post-match page is opened for
 * the result. Finally the screenshot fades and the caller's callback runs. Each wait is a
 * coroutine loop polling a flag, set by a handler on a static event that unsubscribes itself once
 * its condition is met. IsTransitioning stays true from DoTransition until just before the
 * callback.
 */
using CP.Core;
using Think.Data.Models;
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;

public class TransitionPostMatch : BaseTransition {
    public GameObject content;
    public CanvasGroup contentCanvasGroup;
    public RawImage screenShot;
    public CanvasGroup screenShotCanvasGroup;
    public CanvasGroup flashCanvasGroup;

    Action _whenDone;
    bool bOpenScrollerView;
    bool bOpenedCard = true;
    bool bRebuiltCardlist, bSetCardList;

    public void DoTransition(Texture2D tex, MatchResult matchresult, Action whenDone) {
        _whenDone = whenDone;
        IsTransitioning = true;
        content.SetActive(true);
        contentCanvasGroup.alpha = 1;
        screenShotCanvasGroup.alpha = 1;
        flashCanvasGroup.alpha = 1;

        StartCoroutine(DoTheThing(tex, matchresult));
    }

    IEnumerator DoTheThing(Texture2D tex, MatchResult matchresult) {
        screenShot.texture = tex;

        // Flash alpha falls in a straight line from 1 to 0 over half a second of MatchTime; for
        // example, after 0.25 s it is 0.5.
        float timer = 0.5f;
        while(timer>0) {
            timer -= MatchTime.deltaTime;
            flashCanvasGroup.alpha = timer/0.5f;
            yield return null;
		}

        bOpenScrollerView = false;

        // The handler is subscribed before the navigation request, so an enable raised inside
        // ShowLastViewOfTypes is still caught.
        BaseView.ViewStaticEnableView += BaseView_ViewStaticEnableView;
        Singleton<NavigationManager>.Instance.ShowLastViewOfTypes(new Views[] { Views.ScrollerProfile, Views.ScrollerQuiz, Views.ScrollerSearch, Views.ScrollerNotifications, Views.ScrollerNews, Views.ScrollerMiniGames }, Views.ScrollerProfile);
        while (!bOpenScrollerView) {
            yield return null;
        }

        yield return null;

        bOpenedCard = false;
        // The handler is subscribed before ShowPostMatchPage, so a page shown during that call
        // still sets the flag.
        PageController.OnPageIsShown += PageController_OnPageIsShown;
        if (!bOpenedCard) { Singleton<PageController>.Instance.ShowPostMatchPage(matchresult, true, false); }
        while (!bOpenedCard) {
            yield return null;
        }
        yield return null;

        timer = 1;
        // CanvasGroup.alpha is clamped to 0..1, so once timer goes below zero the alpha is exactly
        // 0 and the loop ends, about one second later.
        while (screenShotCanvasGroup.alpha != 0) {
            timer -= MatchTime.deltaTime;
            screenShotCanvasGroup.alpha = timer;
            yield return null;
        }

        yield return null;

        content.gameObject.SetActive(false);
        IsTransitioning = false;
        _whenDone();
        yield return null;
    }

    void BaseView_ViewStaticEnableView(BaseView view) {
        // Only the list views restored above end the wait; other views leave the handler
        // subscribed.
        if (view.ViewType == Views.ScrollerProfile ||
            view.ViewType == Views.ScrollerQuiz ||
            view.ViewType == Views.ScrollerSearch ||
            view.ViewType == Views.ScrollerNotifications ||
            view.ViewType == Views.ScrollerNews ||
            view.ViewType == Views.ScrollerMiniGames) {
            bOpenScrollerView = true;
            BaseView.ViewStaticEnableView -= BaseView_ViewStaticEnableView;
        }
    }

    void PageController_OnPageIsShown() {
        // Any other page type leaves the handler subscribed, and the wait goes on.
        if (Singleton<PageController>.Instance.currentPage.type == PageType.PostMatch) {
            bOpenedCard = true;
            PageController.OnPageIsShown -= PageController_OnPageIsShown;
        }
	}
}
