/*
 * Builds the game's scene in code. Build makes one root object per singleton, view, page and
 * overlay class found in the game assembly, then Fill walks each component's serialized fields and
 * puts in blank objects, prefabs, lists, strings and plain instances wherever Unity would
 * deserialize a value, recursing to depth 8. The static tables steer that walk: Entries and Extra
 * add list entries and extra components, Empty leaves fields null, Nested and HiddenFields say
 * where objects hang and whether they start hidden, and Captions sets label text. Roots is shared
 * state: Make returns the existing root for any field of a root's type, so managers, views and
 * pages all reference one instance each. The scene root is built inactive and is only activated
 * once every field is set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using SVGImporter;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds in code the scene that Unity would load: one root object per manager, view, page and
/// overlay; each serialized field of an engine type filled with a blank child carrying that type
/// (a prefab field with a blank prefab); lists empty unless a job needs entries. Then it activates
/// the scene, so Awake and OnEnable run.
/// </summary>
public static class Scene
{
    /// <summary>
    /// Root types, footer elements and serializable field classes are looked up only in this
    /// assembly.
    /// </summary>
    static readonly Assembly Game = typeof(BaseView).Assembly;

    /// <summary>
    /// What the scene holds beside the managers, views and pages: the footer and the popups, active
    /// to hear their events (a popup shows its CanvasG itself), and overlays hidden until the game
    /// shows them.
    /// </summary>
    static readonly Type[] Overlays = { typeof(Footer), typeof(ChallengePopup), Game.GetType("Assets.Scripts.NEW_GUI.FriendInvitePopup") };
    /// <summary>
    /// These overlays get a root and are filled like any other, but Build deactivates their object.
    /// </summary>
    static readonly Type[] HiddenOverlays =
    {
        typeof(HelpConnectOverlay), typeof(NewsWheelAcceptCategoryOverlay), typeof(NewsWheelQuestionOverlay), typeof(NewsWheelLevelUpoverlay), typeof(NewsWheelOpponentPostGameOverlay),
    };

    /// <summary>The views that no class of their own shows: a plain BaseView each.</summary>
    static readonly Views[] PlainViews = { Views.Login, Views.About, Views.ScrollerMiniGames, Views.ScrollerQuiz };

    /// <summary>
    /// Build indexes this map for every root that is a BaseView, so every such root class needs an
    /// entry here.
    /// </summary>
    static readonly Dictionary<Type, Views> ViewTypes = new Dictionary<Type, Views>
    {
        { typeof(LoadingView), Views.Loading }, { typeof(PreviewView), Views.Preview }, { typeof(MatchView), Views.Match },
        { typeof(ScrollerViewProfile), Views.ScrollerProfile },
        { typeof(ScrollerViewQuiz), Views.ScrollerOnlineGame }, { typeof(ScrollerViewSearch), Views.ScrollerSearch },
        { typeof(ScrollerViewNews), Views.ScrollerNews }, { typeof(ScrollerViewNotifications), Views.ScrollerNotifications },
    };

    /// <summary>
    /// List entries a job needs ("Class.field" → the components of each entry) and the
    /// components a blank object or prefab needs beside its field's type.
    /// </summary>
    static readonly Dictionary<string, Type[][]> Entries = new Dictionary<string, Type[][]>
    {
        { "PostMatchPageLifelineComponent.LifeLinesLeft", Times(12, typeof(SVGImage)) },
        { "PostMatchPageLifelineComponent.LifelinesRight", Times(12, typeof(SVGImage)) },
        { "DivisionPage.matchesPlayedObjs", Times(6, typeof(DivisionPageMatchPlayed)) },
        { "CardPool.OverlayPrefabs", Times(1, typeof(AppNewsCardOverlay)) },
        { "NotificationItemUI.ActionButtons", Times(2, typeof(Button)) },
        { "NotificationItemUI.ActionTexts", Times(2, typeof(Text)) },
        { "PreviewView.HomeNumbers", Times(7, typeof(Text)) }, { "PreviewView.HomeLineup", Times(7, typeof(Text)) },
        { "PreviewView.AwayNumbers", Times(7, typeof(Text)) }, { "PreviewView.AwayLineup", Times(7, typeof(Text)) },
        { "MiniGameController.Flows", new[] { T(typeof(TutorialFlow), typeof(CanvasGroup)), T(typeof(GettingDataFlow), typeof(CanvasGroup)), T(typeof(NameSearchFlow), typeof(CanvasGroup)), T(typeof(MiniGameChallengeFlow), typeof(CanvasGroup)) } },
        { "MiniGameController.PersistentComponents", new[] { T(typeof(MiniGameStandardBackground)), T(typeof(MiniGameStandardHeader)), T(typeof(RoundTimer)), T(typeof(StandardCloseButton)), T(typeof(StandardGameOver)), T(typeof(PostGameCards)), T(typeof(PostGameStandardButtons)) } },
        { "PostGameCards.HighscoreCards", Times(1, typeof(MiniGameHighscoreCard)) },
        { "NameSearchBoard.AllLetterObjects", Times(77, typeof(NameSearchLetter)) },
        { "NewsWheelGame.WheelTexts", Times(6, typeof(Text)) },
        { "NewsWheelGame.WheelImages", Times(6, typeof(Image)) },
        { "NewsWheelGame.WheelIcons", Times(6, typeof(Image)) },
        { "NewsWheelGame.QuestionLevelTabs", Times(3, typeof(Image)) },
        { "NewsWheelQuestionOverlay.AnswerButtons", Times(4, typeof(Button)) },
        { "NewsWheelQuestionOverlay.AnswerTexts", Times(4, typeof(Text)) },
        { "StandardQuestionButtons.ButtonObjects", Times(4, typeof(RectTransform)) },
        { "StandardQuestionButtons.ButtonBackgrounds", Times(4, typeof(Image)) },
        { "StandardQuestionButtons.ButtonTexts", Times(4, typeof(Text)) },
        { "QuestionOverlay.LifelineButtons", Times(3, typeof(LifelineButtonUI)) },
        { "LifelinePanel.OpponentUsedLifelines", Times(3, typeof(RectTransform), typeof(SVGImage)) },
        { "PostMatchPageStatistics.StatObjects", Times(9, typeof(StatUI)) },
        { "PostMatchPageLifelineComponent.Centers", Times(3, typeof(RectTransform)) },
    };

    /// <summary>
    /// Keyed like Entries by "DeclaringClass.field": Make adds and fills these components on the
    /// object it creates for that field before it adds the field's own type.
    /// </summary>
    static readonly Dictionary<string, Type[]> Extra = new Dictionary<string, Type[]>
    {
        { "MatchesPlayedPageElement.ResultBackground", T(typeof(Image)) },
        { "MatchesPlayedPage._elementPrefab", T(typeof(MatchesPlayedPageElement)) },
        { "AnswerSameTimeHandler.BoxSubHeaderLeft", T(typeof(UIObjectSettings)) },
        { "AnswerSameTimeHandler.BoxSubHeaderRight", T(typeof(UIObjectSettings)) },
        { "AnswerSameTimeHandler.CounterLeft", T(typeof(UIObjectSettings)) },
        { "AnswerSameTimeHandler.CounterRight", T(typeof(UIObjectSettings)) },
        { "CardScrollerView.CardPrefab", T(typeof(Card), typeof(LayoutElement)) },
        { "PickTopicsPage.PlayerTilePrefab", T(typeof(PickTopicDisplayTile)) },
        { "TopicPage.QuizTilePrefab", T(typeof(TopicQuizListObject)) },
        { "PlayerCustomizationPage.PlayerTilePrefab", T(typeof(PlayerDisplayTile)) },
        { "CategoryPage.friendPrefab", T(typeof(FindFriendsElement)) },
        { "ScrollerViewNotifications.NotificationItemPrefab", T(typeof(NotificationItemUI)) },
        { "MiniGameEntryPageNew.HighscorePrefab", T(typeof(MiniGameHighscoreFriendCard)) },
        { "MiniGameEntryPageNew.ChallengeElementPrefab", T(typeof(MiniGameChallengeElement)) },
        { "MiniGameChallengeFlow.ChallengeSelectorPrefab", T(typeof(MiniGameChallengeSelectorElement)) },
        { "MiniGameManager.MiniGameControllerPrefab", T(typeof(MiniGameController), typeof(CanvasGroup)) },
        { "ScrollRect.content", T(typeof(VerticalLayoutGroup), typeof(ContentSizeFitter)) },
        { "MatchView.HeaderContent", T(typeof(CanvasGroup)) },
        { "MatchTimerBarUI.ClockColorForeground", T(typeof(UIObjectSettings)) },
        { "DivisionWheel.SeasonRelegation", T(typeof(UIObjectSettings)) },
        { "DivisionWheel.SeasonPromotion", T(typeof(UIObjectSettings)) },
        { "DivisionWheel.SeasonWin", T(typeof(UIObjectSettings)) },
    };

    /// <summary>Fields the scene leaves empty: the loading view's splash art, which nothing removes here;
    /// a card overlay's card, which the card sets when it takes the overlay.</summary>
    static readonly string[] Empty = { "LoadingView.SplashOverlay", "UniqueCardOverlay.User" };

    /// <summary>Fields (or a list's entries) that stand inside another field of their object (the
    /// same index of it when that is a list too), so hiding that object hides them.</summary>
    static readonly Dictionary<string, string> Nested = new Dictionary<string, string>
    {
        { "PostGameCards.HighscoreCards", "Content" }, { "MiniGameHighscoreCard.Icon", "ContentParent" }, { "MiniGameHighscoreCard.Header", "ContentParent" },
        { "MiniGameHighscoreCard.SubText", "ContentParent" }, { "MiniGameHighscoreCard.ShareText", "ContentParent" },
        { "StandardQuestionButtons.ButtonBackgrounds", "ButtonObjects" }, { "StandardQuestionButtons.ButtonTexts", "ButtonObjects" },
        { "NotificationItemUI.ActionButtons", "ActionContent" }, { "NotificationItemUI.ActionTexts", "ActionContent" },
        { "NotificationItemUI.ActionContent", "NotificationContent" },
        { "FriendInvitePopup.Name", "CanvasG" }, { "ChallengePopup.Name", "CanvasG" }, { "ChallengePopup.CategoryTitle", "CanvasG" },
        { "NewsWheelAcceptCategoryOverlay.OpponentName", "OpponentObject" }, { "NewsWheelAcceptCategoryOverlay.OpponentLevel", "OpponentObject" },
        { "NameSearchFlow.Descriptiontext", "DescriptionObject" }, { "MatchesPlayedPageElement.dateText", "DateContent" },
    };

    /// <summary>What is saved hidden, as the game shows it when its time comes: the prefabs carrying
    /// these types, the objects of these fields.</summary>
    static readonly Type[] HiddenPrefabs = { typeof(PostGameStandardButtons) };
    /// <summary>
    /// Make deactivates the object it creates for these keys. A key names the class that declares
    /// the field, so an inherited field keeps its base class's key.
    /// </summary>
    static readonly string[] HiddenFields = { "PostGameCards.Content" };

    /// <summary>The captions that the scene's labels hold.</summary>
    static readonly Dictionary<string, string> Captions = new Dictionary<string, string>
    {
        { "PostGameStandardButtons.TryAgainButtonText", "TRY AGAIN" }, { "PostGameStandardButtons.ContinueButtonText", "CONTINUE" },
    };

    /// <summary>
    /// Shorthand for one list of component types.
    /// </summary>
    static Type[] T(params Type[] types) { return types; }
    /// <summary>
    /// Gives n entries that share one type list, so Times(12, typeof(SVGImage)) makes twelve
    /// objects, each with its own SVGImage.
    /// </summary>
    static Type[][] Times(int n, params Type[] types) { return Enumerable.Repeat(types, n).ToArray(); }

    /// <summary>
    /// One component per root type. Build fills it, Get and Make read it, and it is cleared at the
    /// start of each Build.
    /// </summary>
    public static readonly Dictionary<Type, Component> Roots = new Dictionary<Type, Component>();

    /// <summary>
    /// Order matters: roots and plain views first, then all fields, then page types, the navigation
    /// lists and the footer, and activation last.
    /// </summary>
    public static void Build()
    {
        Roots.Clear();
        var scene = new GameObject("Scene");
        // The parent is inactive first, so children added under it stay inactive in the hierarchy
        // and do not wake before their fields are set.
        scene.SetActive(false);
        var views = new List<BaseView>();
        foreach (var type in RootTypes())
        {
            var go = new GameObject(type.Name);
            go.transform.SetParent(scene.transform, false);
            var component = go.AddComponent(type);
            // The root is registered before any Fill runs, so a field of this type anywhere in the
            // scene resolves to this instance.
            Roots[type] = component;
            if (component is BaseView) views.Add(SetUpView((BaseView)component, ViewTypes[type]));
            // Views and pages start hidden: navigation shows them.
            if (component is BaseView || component is Page || HiddenOverlays.Contains(type)) go.SetActive(false);
        }
        // Plain views are not put in Roots. Fill never runs on them, and Get cannot find them.
        foreach (var viewType in PlainViews)
        {
            var go = new GameObject(viewType.ToString());
            go.transform.SetParent(scene.transform, false);
            go.SetActive(false);
            views.Add(SetUpView(go.AddComponent<BaseView>(), viewType));
        }

        // Roots are filled at depth 0. Their nested objects count up from there, and Fill stops
        // creating at 8.
        foreach (var component in Roots.Values.ToList()) Fill(component, 0);
        foreach (var page in Roots.Values.OfType<Page>())
        {
            // The page's class name picks its PageType, as PageTypeName shows.
            page.type = (PageType)Enum.Parse(typeof(PageType), PageTypeName(page.GetType()));
            page.footerType = page is PlayerCustomizationPage || page is KitsCustomizationPage ? Footer.FooterType.Customization : Footer.FooterType.Standard;
        }
        // This list includes the plain views as well as the view roots.
        Get<NavigationManager>().views = views;
        Get<PageController>().pages = Roots.Values.OfType<Page>().ToList();

        var footer = Get<Footer>();
        footer.FlipCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
        // One FooterVisuals for each FooterType value, so a lookup for any footer type finds an
        // entry.
        footer.visuals = Enum.GetValues(typeof(Footer.FooterType)).Cast<Footer.FooterType>().Select(t => new Footer.FooterVisuals { TypeAssociated = t }).ToList();
        footer.elements = new List<FooterElement>();
        // Each FooterElement subclass in the game becomes a child of the footer's Content.
        foreach (var elementType in Game.GetTypes().Where(t => t.IsSubclassOf(typeof(FooterElement))))
        {
            var go = new GameObject(elementType.Name);
            go.transform.SetParent(footer.Content, false);
            var element = (FooterElement)go.AddComponent(elementType);
            // The class name minus its "FooterElement" prefix must be a FooterElementType name.
            // Otherwise Enum.Parse throws, and a name shorter than the prefix makes Substring
            // throw.
            element._type = (FooterElement.FooterElementType)Enum.Parse(typeof(FooterElement.FooterElementType), elementType.Name.Substring("FooterElement".Length));
            // Depth starts at 1 here because the element sits under the footer root.
            Fill(element, 1);
            // The tab's caption, as the scene's label holds it.
            element.Label.text = element._type.ToString();
            footer.elements.Add(element);
        }
        // The news card's overlay, by the name the scene gives it.
        Get<CardPool>().OverlayPrefabs[0].Name = "AppNews";

        scene.SetActive(true);
    }

    /// <summary>
    /// Throws if T has no root, as the dictionary lookup fails.
    /// </summary>
    public static T Get<T>() where T : Component { return (T)Roots[typeof(T)]; }

    static BaseView SetUpView(BaseView view, Views viewType)
    {
        view.gameObject.AddComponent<CP.Core.ViewAnimator>();
        view.ViewType = viewType;
        // For example, ScrollerNews gets the Standard footer, while Login and Match get None.
        view.footerType = viewType.ToString().StartsWith("Scroller") ? Footer.FooterType.Standard : Footer.FooterType.None;
        return view;
    }

    /// <summary>The PageType of a page class: its name without "Page" and the like.</summary>
    static string PageTypeName(Type page)
    {
        // An exact match with the class name wins.
        var names = Enum.GetNames(typeof(PageType));
        // Otherwise the longest enum name that starts the class name is used. If both A and AB
        // start "ABPage", AB wins. First throws if no name matches.
        return names.FirstOrDefault(n => n == page.Name)
            ?? names.Where(n => page.Name.StartsWith(n)).OrderByDescending(n => n.Length).First();
    }

    static IEnumerable<Type> RootTypes()
    {
        // Only concrete, non-generic MonoBehaviour classes qualify, and only if they are
        // singletons, listed views, pages or listed overlays.
        return Game.GetTypes().Where(t => t.IsClass && !t.IsAbstract && !t.ContainsGenericParameters && typeof(MonoBehaviour).IsAssignableFrom(t)
            && (IsSingleton(t) || ViewTypes.ContainsKey(t) || typeof(Page).IsAssignableFrom(t) || Overlays.Contains(t) || HiddenOverlays.Contains(t)));
    }

    static bool IsSingleton(Type t)
    {
        // Walks the whole base chain, so a class that derives from Singleton<X> through an
        // intermediate class still counts.
        for (var b = t.BaseType; b != null; b = b.BaseType)
        {
            if (b.IsGenericType && b.GetGenericTypeDefinition() == typeof(Singleton<>)) return true;
        }
        return false;
    }

    static IEnumerable<FieldInfo> SerializedFields(Type type)
    {
        // Stops at MonoBehaviour, so engine base fields are never visited. For plain serializable
        // classes the walk goes up to object.
        for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
        {
            // DeclaredOnly makes each level report only its own fields, so no field is seen twice.
            foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                // Readonly and [NonSerialized] fields are skipped. Of the rest, a field counts if
                // it is public or has [SerializeField].
                if (f.IsInitOnly || f.IsNotSerialized) continue;
                if (f.IsPublic || f.GetCustomAttribute<SerializeField>() != null) yield return f;
            }
        }
    }

    /// <summary>Fills what Unity would deserialize: engine references, lists, strings,
    /// serializable classes.</summary>
    static void Fill(object target, int depth)
    {
        // The owner is null when target is a plain serializable instance. Then no engine objects
        // or list entries are made for it, since there is no transform to hang them under.
        var owner = target as Component;
        foreach (var f in SerializedFields(target.GetType()))
        {
            var value = f.GetValue(target);
            var type = f.FieldType;
            // The key uses the declaring class, matching the keys in the tables.
            var key = f.DeclaringType.Name + "." + f.Name;
            if (typeof(UnityEngine.Object).IsAssignableFrom(type))
            {
                // Only unset references are filled. Keys listed in Empty stay null, and the depth
                // limit bounds nested object chains.
                if (value as UnityEngine.Object == null && owner != null && depth < 8 && !Empty.Contains(key)) f.SetValue(target, Make(type, f.Name, key, owner, depth));
            }
            else if (type == typeof(string))
            {
                // A null string becomes empty, so code reading the field never meets null.
                if (value == null) f.SetValue(target, "");
            }
            else if (type.IsArray || (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)))
            {
                var elementType = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                Type[][] entries;
                var items = new List<object>();
                // Entries are made only when there is an owner component to parent them to.
                if (Entries.TryGetValue(key, out entries) && owner != null)
                {
                    foreach (var components in entries) items.Add(MakeEntry(elementType, f.Name, components, owner, depth));
                }
                // An existing list is kept unless entries were made. Then it is replaced, and
                // anything already in it is lost.
                if (value == null || items.Count > 0)
                {
                    if (type.IsArray)
                    {
                        // An array is sized to the entries, so a null array with no entries
                        // becomes length 0.
                        var array = Array.CreateInstance(elementType, items.Count);
                        for (var i = 0; i < items.Count; i++) array.SetValue(items[i], i);
                        f.SetValue(target, array);
                    }
                    else
                    {
                        var list = (IList)Activator.CreateInstance(type);
                        foreach (var item in items) list.Add(item);
                        f.SetValue(target, list);
                    }
                }
            }
            else if (type.IsClass && type.IsSerializable && type.Assembly == Game && type.GetConstructor(Type.EmptyTypes) != null && depth < 8)
            {
                // A game-assembly serializable class is created if null and filled one level
                // deeper. Its own engine fields stay unset, because there is no owner.
                if (value == null) { value = Activator.CreateInstance(type); f.SetValue(target, value); }
                Fill(value, depth + 1);
            }
            else if (type == typeof(AnimationCurve) && value == null)
            {
                f.SetValue(target, AnimationCurve.Linear(0f, 0f, 1f, 1f));
            }
        }
        // A second pass runs after every field of the object is set, so each Nested parent already
        // exists.
        foreach (var f in SerializedFields(target.GetType()))
        {
            string parentName;
            if (!Nested.TryGetValue(f.DeclaringType.Name + "." + f.Name, out parentName)) continue;
            // GetField with default flags finds only a public field, named without the class
            // prefix.
            var parent = target.GetType().GetField(parentName).GetValue(target);
            var value = f.GetValue(target);
            // A single value is treated as a one-item list, so both cases go through the same
            // loop.
            var items = value is IList ? ((IList)value).Cast<object>().ToList() : new List<object> { value };
            for (var i = 0; i < items.Count; i++)
            {
                // When the parent is also a list, entry i goes under the parent's entry i. For
                // example, each of the four StandardQuestionButtons.ButtonTexts is reparented
                // under the matching one of its four ButtonObjects.
                var p = parent is IList ? ((IList)parent)[i] : parent;
                TransformOf(items[i]).SetParent(TransformOf(p), false);
            }
        }
    }

    static Transform TransformOf(object o) { return o is GameObject ? ((GameObject)o).transform : ((Component)o).transform; }

    static object MakeEntry(Type elementType, string name, Type[] components, Component owner, int depth)
    {
        // Entries of fields whose name contains "flow" or "component" (any case) become prefabs
        // that are not parented to the owner. MiniGameController.Flows and PersistentComponents
        // are such fields.
        var prefab = name.IndexOf("flow", StringComparison.OrdinalIgnoreCase) >= 0 || name.IndexOf("component", StringComparison.OrdinalIgnoreCase) >= 0;
        var go = prefab ? Engine.CreatePrefab(name) : new GameObject(name);
        if (!prefab) go.transform.SetParent(owner.transform, false);
        // A prefab entry that carries a HiddenPrefabs type starts inactive, as
        // PostGameStandardButtons does among PersistentComponents.
        if (prefab && components.Any(HiddenPrefabs.Contains)) go.SetActive(false);
        foreach (var t in components)
        {
            // RectTransform is not added as a component; an entry of that type resolves to
            // go.transform below.
            if (t == typeof(RectTransform)) continue;
            Fill(go.GetComponent(t) ?? go.AddComponent(t), depth + 1);
        }
        if (elementType == typeof(GameObject)) return go;
        // Returns whatever the list's element type asks for: the object, its transform, or its
        // component of that type.
        return elementType == typeof(Transform) || elementType == typeof(RectTransform) ? go.transform : (object)go.GetComponent(elementType);
    }

    static UnityEngine.Object Make(Type type, string fieldName, string key, Component owner, int depth)
    {
        Component root;
        // A field of a root type always gets the single root instance.
        if (Roots.TryGetValue(type, out root)) return root;
        // Abstract types cannot be created, so such fields stay null.
        if (type.IsAbstract) return null;
        if (typeof(Component).IsAssignableFrom(type) && type != typeof(Transform) && type != typeof(RectTransform) && owner.transform.parent != null)
        {
            // A reference to a component of an enclosing object is to that object.
            var enclosing = owner.transform.parent.GetComponentInParent(type);
            if (enclosing != null) return enclosing;
        }

        // A field whose name contains "prefab" (any case) gets an unparented prefab, not a child
        // of the owner.
        var isPrefab = fieldName.IndexOf("prefab", StringComparison.OrdinalIgnoreCase) >= 0;
        if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
        {
            var go = isPrefab ? Engine.CreatePrefab(fieldName) : new GameObject(fieldName);
            if (!isPrefab) go.transform.SetParent(owner.transform, false);
            // An object is deactivated before its components are added, so those components stay
            // inactive until the game shows it.
            if (HiddenFields.Contains(key)) go.SetActive(false);
            Type[] extra;
            if (Extra.TryGetValue(key, out extra))
            {
                foreach (var t in extra) Fill(go.GetComponent(t) ?? go.AddComponent(t), depth + 1);
            }
            if (type == typeof(GameObject)) return go;
            // A Transform or RectTransform field gets the object's transform. Any other type
            // reuses an Extra component of that type if one exists, else adds one, and the result
            // is then filled.
            var c = type == typeof(Transform) || type == typeof(RectTransform) ? go.transform : go.GetComponent(type) ?? go.AddComponent(type);
            Fill(c, depth + 1);
            string caption;
            // Every Captions key must name a Text field, because of this cast.
            if (Captions.TryGetValue(key, out caption)) ((Text)c).text = caption;
            return c;
        }
        // Textures and sprites are 2×2 blanks, enough for code that reads or assigns them.
        if (type == typeof(Texture2D) || type == typeof(Texture)) return new Texture2D(2, 2) { name = fieldName };
        if (type == typeof(Sprite)) return Sprite.Create(new Texture2D(2, 2), new Rect(0, 0, 2, 2), Vector2.zero);
        // Any other engine object with a parameterless constructor is created and named after its
        // field.
        if (type.GetConstructor(Type.EmptyTypes) != null)
        {
            var o = (UnityEngine.Object)Activator.CreateInstance(type);
            o.name = fieldName;
            return o;
        }
        // All other engine types leave the field null.
        return null;
    }
}
