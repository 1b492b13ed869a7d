/*
 * Shared base for the app's screens. Awake caches the animator components, makes sure a
 * CanvasGroup exists and subscribes to logout; after that, EnableView, UpdateView, Show and
 * DisableView drive the view's life. EnableView and UpdateView raise static events that any
 * listener can wait on, and the transition classes use them to learn when a screen is live.
 * Interaction is switched only through the CanvasGroup flags, and show or hide animation goes to
 * the ViewAnimator component.
 */
using CP.Core;
using System;
using UnityEngine;

public class BaseView : MonoBehaviour {

    [Header("----- General view settings -----")]
    private CanvasGroup _baseCanvasGroup;
    private Animator _animator;
    private ViewAnimator _viewanimator;

    public bool isModal;
    public bool ShowHeaderOnModal;

    [HideInInspector]
    public Guid? CureentViewID;
    public Footer.FooterType footerType;
    public bool HasBackButton = true;
    public bool UsesContentLoader = true;

    [Header("----- Unique view settings -----")]
    public Views ViewType = Views.About;

    public static event Action ViewStaticContentLoaded;
    public static event Action<BaseView> ViewStaticEnableView;

    public virtual void Awake() {
        _animator = GetComponent<Animator>();
        _viewanimator = GetComponent<ViewAnimator>();

        // Every interaction toggle below uses this group, so one is added when the object lacks
        // it.
        _baseCanvasGroup = GetComponent<CanvasGroup>();
        if (_baseCanvasGroup == null) {
            _baseCanvasGroup = gameObject.AddComponent<CanvasGroup>();
        }

        // This static subscription is not removed anywhere in this class, so every view that has
        // run Awake gets the logout call.
        AuthenticationManager.LoggedOut += OnLoggedOut;
    }

    public virtual void EnableView() {
        // The event is raised before input is enabled, so listeners hear of the view the moment it
        // starts becoming active.
        if (ViewStaticEnableView != null)
            ViewStaticEnableView(this);

        _baseCanvasGroup.interactable = true;
        _baseCanvasGroup.blocksRaycasts = true;

        // Make sure the view has been built before trying to onboard
        // anything inside
        Singleton<OnboardingManager>.Instance.OnboardingView(ViewType);
    }

    public virtual void UpdateView(Guid? id = null) {
        // If this view shows a single element from the database,
        // store it in here so it can be referenced later
        CureentViewID = id;

        ContentLoaded();
    }

    public void ContentLoaded() {
        if (ViewStaticContentLoaded != null) {
            ViewStaticContentLoaded();
        }
    }

    public virtual void OnLoggedOut() {
        // By default this only logs a warning with the view type; views that override it replace
        // this with their own logout handling.
        DebugManager.LogWarning(ViewType.ToString() + " does not override OnLoggedOut !");
    }

    public virtual void DisableView() {
        gameObject.SetActive(false);
        _baseCanvasGroup.interactable = false;
        _baseCanvasGroup.blocksRaycasts = false;
    }

    public virtual void BeginDisableView() {

    }

    public void Kage() {
        BeginDisableView();
    }

    public void Show(bool show, bool wasBack = false, bool animateInstantly = false) {
        if (!show) {
            // The hide hook runs before the animator is told to hide, so subclasses act first.
            OnHideView();
        }

        _viewanimator.Show(show, wasBack, animateInstantly);
    }

    public virtual void OnHideView() {

    }

    public void ResetAnimation() {
        _viewanimator.Reset();
    }

    public virtual void IsReadyForHiding(Action<bool> callback = null) {
        // The base view is always ready and answers true at once; with no callback, nothing
        // happens.
        if (callback != null)
            callback(true);
    }

    public void EnableInteraction() {
        _baseCanvasGroup.interactable = true;
        _baseCanvasGroup.blocksRaycasts = true;
    }

    public void DisableInteraction() {
        _baseCanvasGroup.interactable = false;
        _baseCanvasGroup.blocksRaycasts = false;
    }

}
