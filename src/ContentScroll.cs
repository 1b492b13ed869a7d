/*
 * Scroll view that shows a long list of data entries through a small pool of row objects that are
 * recycled as the user scrolls. Each entry carries a data object, a row prefab and an updater
 * callback. The next Update builds the rows on first use and rebinds them afterwards; the add
 * methods run that Update at once. Rows sit in a vertical layout between two spacer objects, and
 * each frame Update moves rows between the ends and resizes the spacers so the content does not
 * jump.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using System;
using System.Collections;
using System.Linq;
using NewsPageUI = NewsPageController.NewsPageUI;
using System.Runtime.CompilerServices;
using NewsTabState = NewsPageController.NewsTabState;

public class ContentScroll : ScrollRect
{
    /// <summary>
    /// Upper bound on row objects instantiated at once; fewer are made when the list holds fewer
    /// entries.
    /// </summary>
    public int MaxNumberOfElementsUsed = 20;
    public bool IsInitialized = false;

    /// <summary>
    /// 1-based index of the entry shown in the first row; GetCurrentStartIndex exposes it 0-based.
    /// </summary>
    private int currentStartIndex = 1;
    /// <summary>
    /// Frame count at initialization; recycling waits until two frames later so the layout has
    /// positioned the new rows.
    /// </summary>
    private int initTime;
    private int currentNumberOfElementsused;
    
    private SearchBarComponent searchBar;
    private bool wasUpdated;

    private VerticalLayoutGroup _layout;
    /// <summary>
    /// Lets Update re-enable a disabled layout this many more times before it may switch off; set
    /// to 2 whenever rows are built or rebound.
    /// </summary>
    private int layoutDisableTimer;

    public int GetCurrentStartIndex { get { return currentStartIndex - 1; } }
    public float GetScrolledAmount { get { return content.anchoredPosition.y; } }

    /// <summary>
    /// Fetched from content on first use and cached.
    /// </summary>
    private VerticalLayoutGroup LayoutGroup { get
        {
            if (_layout == null)
                _layout = content.GetComponent<VerticalLayoutGroup>();
            return _layout;
        } set { _layout = value; } }

    public List<GameObject> ScrollerObjectsList = new List<GameObject>();

    private List<ContentScrollerElementFixed> _contentList = new List<ContentScrollerElementFixed>();

    private GameObject topMargin;
    private GameObject botMargin;
    /// <summary>
    /// Set when the view snaps to an end, so further drag moves are ignored until the next drag
    /// begins.
    /// </summary>
    private bool blockDrag;
    private float taget;
    private float current;
    private RectTransform _thisTransform;
    private LayoutElement _topMarginLayoutElement;
    private LayoutElement _botMarginLayoutElement;
    private float tagetTop;
    private float tagetBot;
    private float currentTop;
    private float currentBot;
    private ContentSizeFitter _layoutContentSizeFitter;

    void Awake()
    {
        if (Application.isPlaying)
        {
            LayoutGroup = content.GetComponent<VerticalLayoutGroup>();
            currentNumberOfElementsused = MaxNumberOfElementsUsed;
            searchBar = GetComponent<SearchBarComponent>();
        }

        base.Awake();
    }

    /// <summary>
    /// Update may have switched the layout and size fitter off while the list rested. They are
    /// turned back on and recalculated before the drag so row positions are current, and any
    /// earlier drag block is lifted.
    /// </summary>
    public override void OnBeginDrag(PointerEventData eventData)
    {
        LayoutGroup.enabled = true;
        LayoutGroup.CalculateLayoutInputVertical();

        if (_layoutContentSizeFitter != null)
            _layoutContentSizeFitter.enabled = true;

        blockDrag = false;
        base.OnBeginDrag(eventData);
    }

    public override void OnDrag(PointerEventData eventData)
    {
        if(!blockDrag) base.OnDrag(eventData);
    }

    public override void OnEndDrag(PointerEventData eventData)
    {
        blockDrag = false;
        base.OnEndDrag(eventData);
    }

    void Update()
    {
        if(Application.isPlaying && IsInitialized && ScrollerObjectsList.Count > 0)
        {
            if(currentStartIndex == 1)
            {
                // At the first entry the top spacer is only padding. The first row's top edge is
                // its centre plus half its height plus spacing, in viewport space. Once that edge
                // is more than one unit below the viewport's upper half-height, the spacer is
                // removed and the view snaps to the top, so scrolling cannot show empty space
                // above the first entry.
                if(_topMarginLayoutElement.minHeight > 0)
                {
                    taget = _thisTransform.rect.height / 2;
                    current = _thisTransform.InverseTransformPoint((ScrollerObjectsList[0].transform as RectTransform).position).y + ScrollerObjectsList[0].GetComponent<LayoutElement>().minHeight / 2 + LayoutGroup.spacing;

                    if (current < taget - 1)
                    {
                        _topMarginLayoutElement.minHeight = 0;
                        LayoutGroup.CalculateLayoutInputVertical();
                        verticalNormalizedPosition = 1;
                        blockDrag = true;
                    }
                }
            }

            // The same check at the far end. Index 1 + Count - rows is the last start index, e.g.
            // 50 items and 20 rows give 31, and 8 items in 8 rows give 1.
            if (currentStartIndex == _contentList.Count - ScrollerObjectsList.Count + 1)
            {
                if (_botMarginLayoutElement.minHeight > 0)
                {
                    taget = -_thisTransform.rect.height / 2;
                    current = _thisTransform.InverseTransformPoint((ScrollerObjectsList[ScrollerObjectsList.Count - 1].transform as RectTransform).position).y - ScrollerObjectsList[ScrollerObjectsList.Count - 1].GetComponent<LayoutElement>().minHeight / 2 - LayoutGroup.spacing;
                    if (current > taget - 1)
                    {
                        _botMarginLayoutElement.minHeight = 0;
                        LayoutGroup.CalculateLayoutInputVertical();
                        verticalNormalizedPosition = 0;
                        blockDrag = true;
                    }
                }
            }
            else
            {
                // Away from the last entry the bottom spacer is kept at the scroll rect's height,
                // leaving room to pull rows up before they are recycled.
                _botMarginLayoutElement.minHeight = GetComponent<RectTransform>().sizeDelta.y;
            }

            // Recycling needs more than three rows, and the third and third-from-last rows act as
            // triggers. If the third row has fallen below the top edge, entries are brought in
            // above by the size of the gap. If the third-from-last row has risen above the bottom
            // edge, entries are brought in below. Example: a viewport 800 high gives edges at 400
            // and -400, so a third row at 350 brings in 50 units' worth of rows at the top.
            if (ScrollerObjectsList.Count > 3 && Time.frameCount > initTime + 1)
            {
                tagetTop = _thisTransform.rect.height / 2;
                tagetBot = -tagetTop;
                currentTop = _thisTransform.InverseTransformPoint((ScrollerObjectsList[2].transform as RectTransform).position).y;
                currentBot = _thisTransform.InverseTransformPoint((ScrollerObjectsList[ScrollerObjectsList.Count - 3].transform as RectTransform).position).y;

                if (currentTop < tagetTop)
                {
                    MoveBotUp(tagetTop - currentTop);
                }

                if(currentBot > tagetBot)
                {
                    MoveTopDown(currentBot - tagetBot);
                }

                // The search bar is shown only at the first entry while the second row is still at
                // or below the top edge. It is hidden once that row scrolls past or the window has
                // moved further down.
                if (ScrollerObjectsList.Count > 2 && Time.frameCount > initTime + 1 && searchBar != null && currentStartIndex == 1)
                {
                    var current = _thisTransform.InverseTransformPoint((ScrollerObjectsList[1].transform as RectTransform).position).y;
                    if (current > tagetTop)
                    {
                        searchBar.SetSearchBar(false);
                    }
                    else
                    {
                        searchBar.SetSearchBar(true);
                    }
                }
                else if (searchBar != null)
                {
                    searchBar.SetSearchBar(false);
                }
            }

            // While the content moves or the timer is not negative, a disabled layout group and
            // size fitter are switched back on, each switch using one count of the timer.
            // Otherwise both are switched off so the layout stops rebuilding while the list rests.
            if (Mathf.Abs(velocity.y) > 0 || layoutDisableTimer >= 0)
            {
                //allow to recalculate the layout
                if (!LayoutGroup.enabled)
                {
                    layoutDisableTimer--;
                    LayoutGroup.enabled = true;
                    _layoutContentSizeFitter.enabled = true;
                }
            }
            else
            {
                _layoutContentSizeFitter.enabled = false;
                LayoutGroup.enabled = false;
            }
        }
    

        //execute any scroller content update, whenever there is some and if the scroller content was initialized
        if (wasUpdated)
        {
            // An uninitialized list builds its rows from scratch; an initialized one reuses and
            // rebinds its existing rows.
            if (IsInitialized)
            {
                UpdateContent();
            }
            else
            {
                Initiate();
            }
            wasUpdated = false;
        }
    }

    /// <summary>
    /// Appends one entry and applies it straight away by running Update, instead of waiting for the
    /// next frame.
    /// </summary>
    public void AddElement(object _elementObject, GameObject prefab, Action<object, GameObject, int> updaterMethod)
    {
        _contentList.Add(new ContentScrollerElementFixed(updaterMethod, _elementObject, prefab));
        wasUpdated = true;
        Update();

    }
    public void AddElements(System.Collections.IEnumerable _elementObjects, GameObject prefab, Action<object, GameObject, int> updaterMethod)
    {
        foreach (var elementObject in _elementObjects)
        {
            _contentList.Add(new ContentScrollerElementFixed(updaterMethod, elementObject, prefab));
        }
        wasUpdated = true;
        Update();
    }

    private void Initiate()
    {
        DebugManager.Log("Initiating now... ");
        initialization();
    }

    private void Initiate(System.Collections.IEnumerable _elementObjects, GameObject prefab, Action<object, GameObject, int> updaterMethod)
    {
        foreach (var elementObject in _elementObjects)
        {
            _contentList.Add(new ContentScrollerElementFixed(updaterMethod, elementObject, prefab));
        }
        initialization();
    }

    /// <summary>
    /// Builds the row pool. Both spacer objects are created once with zero height, the top one
    /// before every row and the bottom one after. Rows are placed between them at sibling index i +
    /// 1.
    /// </summary>
    private void initialization()
    {
        layoutDisableTimer = 2;
        currentNumberOfElementsused = MaxNumberOfElementsUsed;
        DebugManager.Log("Initiate !");
        if (topMargin == null)
        {
            topMargin = new GameObject("TopMargin");
            topMargin.AddComponent<LayoutElement>().minHeight = 0;
            topMargin.transform.SetParent(LayoutGroup.transform);
            topMargin.transform.localScale = Vector3.one;
            topMargin.transform.SetSiblingIndex(0);
        }
        if (botMargin == null)
        {
            botMargin = new GameObject("BotMargin");
            botMargin.AddComponent<LayoutElement>().minHeight = 0;
            botMargin.transform.SetParent(LayoutGroup.transform);
            botMargin.transform.localScale = Vector3.one;
            botMargin.transform.SetSiblingIndex(32767);
        }

        _thisTransform = transform as RectTransform;
        _topMarginLayoutElement = topMargin.GetComponent<LayoutElement>();
        _botMarginLayoutElement = botMargin.GetComponent<LayoutElement>();

        _layoutContentSizeFitter = LayoutGroup.gameObject.GetComponent<ContentSizeFitter>();

        // Example: with MaxNumberOfElementsUsed 20 and 8 entries, only 8 rows are made.
        if (currentNumberOfElementsused > _contentList.Count)
        {
            currentNumberOfElementsused = _contentList.Count;
        }

        // The start index follows the content pivot. Lerp runs from 1 at pivot y 1 to Count - Max
        // + 1 at pivot y 0, and the result is clamped to at least 1. Example: 50 entries and 20
        // rows give 31 at pivot 0, so the last 20 entries show, and 16 at pivot 0.5. With 8
        // entries the value is -11, clamped to 1.
        currentStartIndex = Mathf.Clamp((int)Mathf.Lerp(1, _contentList.Count - MaxNumberOfElementsUsed + 1, 1 - (content.transform as RectTransform).pivot.y), 1, 32767);

        for (int i = 0; i < currentNumberOfElementsused; i++)
        {
            var newObject = createNewObject(_contentList[i + currentStartIndex - 1].GetPrefab(), i + 1);
            newObject.transform.SetSiblingIndex(i + 1);

            // Each row is bound to its entry together with the entry's 0-based index.
            _contentList[i + currentStartIndex - 1].CallUpdate(newObject, i + currentStartIndex - 1);
            ScrollerObjectsList.Add(newObject);
        }

        LayoutGroup.CalculateLayoutInputVertical();
        // Recorded so Update postpones recycling for two frames; the scroll position then starts
        // at the end that matches the pivot.
        initTime = Time.frameCount;
        verticalNormalizedPosition = (content.transform as RectTransform).pivot.y;
        IsInitialized = true;
    }

    /// <summary>
    /// Destroys every row object and drops all entries but leaves the spacers in place. The start
    /// index is computed from the entry count before the entries are cleared, and dragging stays
    /// blocked until a new drag begins.
    /// </summary>
    public void ClearAndDestroy()
    {
        currentStartIndex = 1;
        currentStartIndex = Mathf.Clamp((int)Mathf.Lerp(1, _contentList.Count - MaxNumberOfElementsUsed + 1, 1 - (content.transform as RectTransform).pivot.y), 1, 32767);
        currentNumberOfElementsused = 0;
        ScrollerObjectsList.ForEach(child => Destroy(child));
        ScrollerObjectsList.Clear();
        _contentList.Clear();
        verticalNormalizedPosition = 1;
        verticalNormalizedPosition = (content.transform as RectTransform).pivot.y;
        blockDrag = true;
    }

    /// <summary>
    /// Drops all entries but keeps the row objects. Through wasUpdated, the next Update rebuilds
    /// from the entries present at that time, reusing rows with a matching prefab and destroying
    /// the rest.
    /// </summary>
    public void Clear()
    {
        currentStartIndex = 1;
        currentStartIndex = Mathf.Clamp((int)Mathf.Lerp(1, _contentList.Count - MaxNumberOfElementsUsed + 1, 1 - (content.transform as RectTransform).pivot.y), 1, 32767);
        currentNumberOfElementsused = 0;
        _contentList.Clear();
        verticalNormalizedPosition = 1;
        verticalNormalizedPosition = (content.transform as RectTransform).pivot.y;
        blockDrag = true;
        wasUpdated = true;
    }

    /// <summary>
    /// Marks the list uninitialized, so the next content change builds rows from scratch through
    /// Initiate instead of reusing them.
    /// </summary>
    public void Terminate()
    {
        IsInitialized = false;
        ClearAndDestroy();
        currentNumberOfElementsused = MaxNumberOfElementsUsed;
    }

    /// <summary>
    /// Tops up the row pool to the needed count while keeping existing rows. It then recomputes the
    /// start index and rebinds every row to entry position + start index - 1.
    /// </summary>
    private void UpdateContentAndDestroy()
    {
        layoutDisableTimer = 2;
        currentNumberOfElementsused = MaxNumberOfElementsUsed;
        if (currentNumberOfElementsused > _contentList.Count)
        {
            currentNumberOfElementsused = _contentList.Count;
        }

        var indexUsed = ScrollerObjectsList.Count;

        for (int i = indexUsed; i < currentNumberOfElementsused; i++)
        {
            var newObject = createNewObject(_contentList[i].GetPrefab(), i + 1);
            newObject.transform.SetSiblingIndex(i + 1);

            ScrollerObjectsList.Add(newObject);
        }

        currentStartIndex = Mathf.Clamp((int)Mathf.Lerp(1, _contentList.Count - MaxNumberOfElementsUsed + 1, 1 - (content.transform as RectTransform).pivot.y), 1, 32767);

        foreach (var obj in ScrollerObjectsList)
        {
            _contentList[ScrollerObjectsList.IndexOf(obj) + currentStartIndex - 1].CallUpdate(obj, ScrollerObjectsList.IndexOf(obj) + currentStartIndex - 1);
        }

        LayoutGroup.CalculateLayoutInputVertical();
        botMargin.transform.SetSiblingIndex(32767);
    }

    private void UpdateContent()
    {
        layoutDisableTimer = 2;
        currentNumberOfElementsused = MaxNumberOfElementsUsed;
        if (currentNumberOfElementsused > _contentList.Count)
        {
            currentNumberOfElementsused = _contentList.Count;
        }

        var tempList = new List<GameObject>(ScrollerObjectsList);

        ScrollerObjectsList.Clear();

        var indexUsed = ScrollerObjectsList.Count;

        for (int i = indexUsed; i < currentNumberOfElementsused; i++)
        {
            // Instantiated objects carry the prefab name plus "(Clone)", so an old row built from
            // the same prefab is found by name. It is then removed from tempList so it is reused
            // only once, and rows left in tempList afterwards are destroyed.
            var newObject = tempList.Find(x => x.name == _contentList[i].GetPrefab().name + "(Clone)");
            if(newObject == null)
            {
                newObject = createNewObject(_contentList[i].GetPrefab(), i + 1);
            }
            else
            {
                tempList.Remove(newObject);
            }
            newObject.transform.SetSiblingIndex(i + 1);
            ScrollerObjectsList.Add(newObject);
        }

        tempList.ForEach(child => Destroy(child));

        // Rows are rebound from the recomputed start index; with a top pivot the start is 1, so
        // the row at position k shows entry k, 0-based.
        currentStartIndex = Mathf.Clamp((int)Mathf.Lerp(1, _contentList.Count - MaxNumberOfElementsUsed + 1, 1 - (content.transform as RectTransform).pivot.y), 1, 32767);
        foreach (var obj in ScrollerObjectsList)
        {
            _contentList[ScrollerObjectsList.IndexOf(obj) + currentStartIndex - 1].CallUpdate(obj, ScrollerObjectsList.IndexOf(obj) + currentStartIndex - 1);
        }

        LayoutGroup.CalculateLayoutInputVertical();
        // Keeps the bottom spacer as the last child after rows were inserted; an index past the
        // end moves it to the end.
        botMargin.transform.SetSiblingIndex(32767);
    }

    /// <summary>
    /// Moves the window one entry toward the start per pass, until spaceMoved is used up or the
    /// first entry is shown. The last row is detached and rebuilt from the right prefab if its
    /// current prefab differs. It is then bound to the new first entry and inserted right after the
    /// top spacer.
    /// </summary>
    private void MoveBotUp(float spaceMoved)
    {
        if (currentStartIndex > 1)
        {
            while (spaceMoved > 0 && currentStartIndex > 1)
            {
                currentStartIndex--;
                // After the decrement, start + rows - 1 is the entry the last row was showing.
                // Example: with 20 rows, a start going from 5 to 4 gives index 23, the old last
                // entry.
                var lastElement = _contentList[currentStartIndex + ScrollerObjectsList.Count - 1];
                var firstElement = _contentList[currentStartIndex - 1];

                var objectUsed = ScrollerObjectsList[ScrollerObjectsList.Count - 1];
                var cachedBotSize = objectUsed.GetComponent<LayoutElement>().minHeight;
                ScrollerObjectsList.RemoveAt(ScrollerObjectsList.Count - 1);

                if (lastElement.GetPrefab() != firstElement.GetPrefab())
                {
                    Destroy(objectUsed);
                    objectUsed = createNewObject(firstElement.GetPrefab(), 1);
                }

                // Each entry is a distinct object created by the add methods, so IndexOf returns
                // its own position.
                firstElement.CallUpdate(objectUsed, _contentList.IndexOf(firstElement));
                objectUsed.transform.SetSiblingIndex(1);
                ScrollerObjectsList.Insert(0, objectUsed);

                var pivot = (content.transform as RectTransform).pivot.y;
                var newObjectHeight = objectUsed.GetComponent<LayoutElement>().minHeight;
                // The spacers offset the swap by the pivot. The top spacer shrinks by the new row
                // plus spacing times pivot y, never below 0, and the bottom spacer grows by the
                // removed row plus spacing times 1 - pivot y. Example: rows 100 high with spacing
                // 10 at pivot 1 take 110 off the top spacer and add nothing below; pivot 0 does
                // the reverse.
                _topMarginLayoutElement.minHeight = Mathf.Clamp(_topMarginLayoutElement.minHeight - (newObjectHeight + LayoutGroup.spacing) * pivot, 0, float.PositiveInfinity);
                _botMarginLayoutElement.minHeight += (cachedBotSize + LayoutGroup.spacing) * (1 - pivot);

                botMargin.transform.SetSiblingIndex(32767);
                // Each pass consumes the new row's height, so a 250 gap with 100-high rows takes
                // three passes.
                spaceMoved -= newObjectHeight;
            }
        }
    }

    /// <summary>
    /// Mirror of MoveBotUp toward the end: the first row is moved after the current last row and
    /// bound to the entry just past the window. The guard start + rows &lt;= Count requires such an
    /// entry, so with 50 entries and 20 rows it stops at start 31.
    /// </summary>
    private void MoveTopDown(float spaceMoved)
    {
        if (currentStartIndex + ScrollerObjectsList.Count <= _contentList.Count)
        {
            while (spaceMoved > 0 && currentStartIndex + ScrollerObjectsList.Count <= _contentList.Count)
            {
                var firstElement = _contentList[currentStartIndex - 1];
                var lastElement = _contentList[currentStartIndex + ScrollerObjectsList.Count - 1];

                currentStartIndex++;

                var objectUsed = ScrollerObjectsList[0];      
                
                var cachedTopSize = objectUsed.GetComponent<LayoutElement>().minHeight;
                ScrollerObjectsList.RemoveAt(0);
                if (firstElement.GetPrefab() != lastElement.GetPrefab())
                {
                    Destroy(objectUsed);
                    objectUsed = createNewObject(lastElement.GetPrefab(), ScrollerObjectsList[ScrollerObjectsList.Count - 1].transform.GetSiblingIndex() + 1);
                }

                lastElement.CallUpdate(objectUsed, _contentList.IndexOf(lastElement));
                objectUsed.transform.SetSiblingIndex(ScrollerObjectsList[ScrollerObjectsList.Count - 1].transform.GetSiblingIndex() + 1);
                ScrollerObjectsList.Add(objectUsed);



                var pivot = (content.transform as RectTransform).pivot.y;
                var newObjectHeight = objectUsed.GetComponent<LayoutElement>().minHeight;
                _botMarginLayoutElement.minHeight = Mathf.Clamp(_botMarginLayoutElement.minHeight - (newObjectHeight + LayoutGroup.spacing) * (1 - pivot), 0, float.PositiveInfinity);
                _topMarginLayoutElement.minHeight += (cachedTopSize + LayoutGroup.spacing) * pivot;
                botMargin.transform.SetSiblingIndex(32767);
                // Here the pass consumes the height of the row that left the top, not the one
                // added.
                spaceMoved -= cachedTopSize;
            }
        }
    }

    /// <summary>
    /// Instantiates the prefab at the scroll rect's position under the layout transform. The scale
    /// is reset because SetParent keeps the world scale by default, and callers set the sibling
    /// index themselves.
    /// </summary>
    private GameObject createNewObject(GameObject prefab, int siblingIndex)
    {
        var newObject = Instantiate(prefab, transform.position, Quaternion.identity) as GameObject;

        newObject.transform.SetParent(LayoutGroup.transform);
        newObject.transform.localScale = Vector3.one;

        return newObject;
    }

    /// <summary>
    /// Pairs an entry's data object with its row prefab and the callback that fills a row.
    /// CallUpdate passes the data, the row and the entry's 0-based index, and does nothing when no
    /// callback is set.
    /// </summary>
    public class ContentScrollerElementFixed
    {
        public GameObject Prefab;
        public object elementObject;

        public ContentScrollerElementFixed(Action<object, GameObject, int> method, object element, GameObject prefab)
        {
            Updater = method;
            elementObject = element;
            Prefab = prefab;
        }

        public GameObject GetPrefab()
        {
            return Prefab;
        }

        public void CallUpdate(GameObject gameObj, int scrollerIndex)
        {
            if (Updater != null)
            {
                Updater(elementObject, gameObj, scrollerIndex);
            }
        }

        public event Action<object, GameObject, int> Updater;
    }
}
