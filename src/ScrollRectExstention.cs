using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Recycles a fixed pool of rows inside a ScrollRect's vertical layout. A row leaving one edge is
/// moved to the other edge, and a spacer at the top grows or shrinks so the visible rows keep their
/// place.
/// </summary>
public class ScrollRectExstention : MonoBehaviour
{
    public delegate void ObjectUpdater(object alpha, GameObject obj);
    private VerticalLayoutGroup verticalLayout;
    private RectTransform layoutTransform;
    private ScrollRect Scroller;

    /// <summary>
    /// How many Objects are being displayed in Scroller, default is 20
    /// </summary>
    public int ObjectsInScroller=20;
    /// <summary>
    /// Use this to check how many Objects are active in scroller. NOT POSSIBLE TO CHANGE!
    /// </summary>
    [HideInInspector]
    public List<GameObject> ObjectsList = new List<GameObject>();
    /// <summary>
    /// One-based index of the content item shown in the top row. GetCurrentStartIndex gives the
    /// zero-based form.
    /// </summary>
    int currentStartIndex = 1;

    int initialObjectsInScroller;
    GameObject usedPrefab;
    [HideInInspector]
    public int NumberOFElementsx;
    GameObject topMargin;
    float elementHeight;
    [HideInInspector]
    public bool IsInitialized = false;
    OnMovedTopDownDelegate MovedTopDownDel;
    OnMovedBotUpDelegate MovedBotUpDel;
    /// <summary>
    /// Zero-based content index of the top row, e.g. currentStartIndex 5 gives 4.
    /// </summary>
    public int GetCurrentStartIndex
    {
        get
        {
            return currentStartIndex-1;
        }
    }
    /// <summary>
    /// Checks for movement in ScrollRect
    /// </summary>
    private void Update()
    {
        // More than three rows are needed because the checks read the third row from each end.
        if (ObjectsList.Count > 3 && IsInitialized)
        {
            // Once the third row from the end has risen above y 0, the top row is recycled to the
            // bottom so filled rows stay ahead of the visible area.
            if ((ObjectsList[ObjectsList.Count-3].transform as RectTransform).position.y > 0)
            {
                MoveTopDown();
            }

            // Mirror of the check above: once the third row has dropped below the screen height,
            // the bottom row is recycled to the top.
            if ((ObjectsList[2].transform as RectTransform).position.y < Screen.height)
            {
                MoveBotUp();
            }
            if (SearchBarAnimator != null)
            {
                // Hides the search bar once the view is scrolled more than three rows below the
                // top, unless the bar holds text. With 100-high rows and 2000-high content the
                // limit is 1 - 300/2000 = 0.85.
                if (Scroller.verticalNormalizedPosition < 1f - ((elementHeight*3) / layoutTransform.sizeDelta.y) && String.IsNullOrEmpty(SearchBarText.text))
                {
                    // The GetBool checks avoid setting the same animator value every frame.
                    if (SearchBarAnimator.GetBool("IsShown"))
                    {
                        SearchBarAnimator.SetBool("IsShown",false);
                    }
                }
                else
                {
                    if (!SearchBarAnimator.GetBool("IsShown"))
                    {
                        SearchBarAnimator.SetBool("IsShown", true);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Destroys the children of the Scroller //Call this when in OnDisable!
    /// </summary>
    private void OnDisable()
    {
        // Rows are not destroyed while the application is quitting.
        if (AppStateManager.ApplicationIsQuitting) return;

        ResetScroller();
    }

    public void ResetScroller()
    {
        // Cleared first so Update stops reading rows that are about to be destroyed.
        IsInitialized = false;

        ObjectsList.ForEach(child => Destroy(child));

        ObjectsList.Clear();

        // The next Initiate builds its own margin, starts at the first item and takes the pool
        // size requested before the last Initiate capped it.
        if (topMargin != null)
        {
            Destroy(topMargin);
            currentStartIndex = 1;
            ObjectsInScroller = initialObjectsInScroller;
        }
    }

    /// <summary>
    /// Initiation version with an updater that fills every child from the content list.
    /// </summary>
    /// <param name="prefab">Prefab to use as children</param>
    /// <param name="NumberOfElementsInList">The amount of maximum objects in Scroller. Not possible to change!</param>
    /// <param name="updater">delegate for IEnumerable</param>
    /// <param name="contentList">Content items passed to the updater</param>
    public void Initiate(GameObject prefab, int NumberOfElementsInList, ObjectUpdater updater, IEnumerable contentList)
    {
        // Stored before the base Initiate so later row moves can refill rows.
        _objectUpdater = updater;
        Initiate(prefab, NumberOfElementsInList);

        // The content must hold at least as many items as rows were created, since row i is filled
        // from item i.
        _contentList = contentList.Cast<object>().ToList();
        foreach (GameObject obj in ObjectsList)
        {
            object ALPHA = _contentList[ObjectsList.IndexOf(obj)];
            updater(ALPHA, obj);
        }

    }


    public delegate void OnMovedTopDownDelegate(GameObject obj);
    public delegate void OnMovedBotUpDelegate(GameObject obj);

    /// <summary>
    /// Initiate the Scroller with a Prefab and a number that sets how many children will be instantiated
    /// </summary>
    /// <param name="prefab">Prefab to use as children</param>
    /// <param name="NumberOfElementsInList">The amount of maximum objects in Scroller. Not possible to change!</param>
    public void Initiate(GameObject prefab, int NumberOfElementsInList, OnMovedTopDownDelegate OnMoveTopDOwn, OnMovedBotUpDelegate OnMoveBotUp)
    {
        // A zero or negative count leaves the scroller uninitialized and the move delegates unset.
        if (NumberOfElementsInList>0)
        {
            MovedTopDownDel = OnMoveTopDOwn;
            MovedBotUpDel = OnMoveBotUp;
            Initiate(prefab, NumberOfElementsInList);
        }

    }
    public void Initiate(GameObject prefab, int NumberOfElementsInList)
    {
        usedPrefab = prefab;
        NumberOFElementsx = NumberOfElementsInList;
        // Keeps the requested pool size, because ObjectsInScroller is capped below and may shrink
        // later. UpdateScroller never grows the pool past this.
        initialObjectsInScroller = ObjectsInScroller;
        Scroller = GetComponent<ScrollRect>();
        layoutTransform = Scroller.content;
        verticalLayout = layoutTransform.GetComponent<VerticalLayoutGroup>();


        //Create the top margin that will decouple objects from the top when moving
        topMargin = new GameObject("TopMargin");
        // Starts at zero height. Each row move adds or removes one row height plus the layout
        // spacing.
        topMargin.AddComponent<LayoutElement>().minHeight = 0;
        topMargin.transform.SetParent(verticalLayout.transform);
        topMargin.transform.localScale = Vector3.one;
        // Sibling 0 keeps the margin above every row.
        topMargin.transform.SetSiblingIndex(0);

        // Never creates more rows than there are items, e.g. 20 rows for 8 items becomes 8.
        if (ObjectsInScroller > NumberOFElementsx)
        {
            ObjectsInScroller = NumberOFElementsx;
        }

        //Create the initial Objects in Scroller
        bool light = false;
        // Rows take sibling indices 1 to N, after the margin.
        for (int i = 1; i < ObjectsInScroller + 1; i++)
        {
            GameObject obj = Instantiate(usedPrefab, this.transform.position, Quaternion.identity) as GameObject;
            obj.transform.SetParent(verticalLayout.transform);
            obj.transform.localScale = Vector3.one;

            // Row colours alternate, starting with MarineLight.
            obj.GetComponent<Image>().color = light ? ColorManager.Instance.MarineDark : ColorManager.Instance.MarineLight;
            light = !light;
            obj.transform.SetSiblingIndex(i);
            ObjectsList.Add(obj);
        }

        verticalLayout.CalculateLayoutInputVertical();

        if (ObjectsList.Count > 0)
        {
            // Row height comes from the prefab's LayoutElement, so the prefab needs one. With no
            // rows the previous height is kept.
            elementHeight = ObjectsList[0].GetComponent<LayoutElement>().minHeight;
        }
        IsInitialized = true;

        if (NumberOfElementsInList == 0)
        {
            DebugManager.Log("Initiating Scroller Extension with no content !");
        }
    }
    /// <summary>
    /// Replaces the content, resizes the pool, then refills every row from the current start
    /// offset.
    /// </summary>
    public void UpdateScroller(int NumberOfElementsInList, IEnumerable contentList)
    {
        if (IsInitialized)
        {
            DebugManager.Log("Updating scroller" + NumberOfElementsInList);

            _contentList = contentList.Cast<object>().ToList();
            UpdateScroller(NumberOfElementsInList);

            foreach (GameObject obj in ObjectsList)
            {
                // Row i shows item i + GetCurrentStartIndex, so contentList must cover that range.
                var ALPHA = _contentList[ObjectsList.IndexOf(obj)+ GetCurrentStartIndex];
                _objectUpdater(ALPHA, obj);
            }

        }
    }
    List<object> _contentList;
    ObjectUpdater _objectUpdater;

    /// <summary>
    /// Adds more objects to the Scroller, has to be smaller than or equal to the initial N_O_E_L
    /// </summary>
    /// <param name="NumberOfElementsInList">Has to be smaller or equal to initial number set when initialized</param>
    public void UpdateScroller(int NumberOfElementsInList)
    {
        if (IsInitialized)
        {

            // A shorter list removes surplus rows from the end and jumps back to the top, since
            // the current offset may no longer fit.
            if (NumberOfElementsInList < NumberOFElementsx)
            {
                DebugManager.Log("Doing this");
                if (ObjectsInScroller>NumberOfElementsInList)
                {
                    // Removing from the back keeps the lower indices valid.
                    for (int j=ObjectsInScroller-1;j>=NumberOfElementsInList;j--)
                    {
                        GameObject obj = ObjectsList[j];
                        ObjectsList.RemoveAt(j);
                        DestroyObject(obj);
                    }
                    ObjectsInScroller = NumberOfElementsInList;
                }

                topMargin.GetComponent<LayoutElement>().minHeight = 0;
                currentStartIndex = 1;
                // 1 is the top in ScrollRect's normalized position.
                Scroller.verticalNormalizedPosition = 1;
            }
            // The pool grows only up to its initial size and never past the item count.
            if (ObjectsInScroller< initialObjectsInScroller && ObjectsInScroller<NumberOfElementsInList)
            {
                DebugManager.Log("Doing that");
                // e.g. an initial size of 20, 5 rows and 12 items give a target of 12, so 7 rows
                // are added.
                int target = Mathf.Clamp(NumberOfElementsInList, 0, initialObjectsInScroller);
                for (int i=0;i<(target-ObjectsInScroller);i++)
                {
                    GameObject obj = Instantiate(usedPrefab, this.transform.position, Quaternion.identity) as GameObject;
                    obj.transform.SetParent(verticalLayout.transform);
                    obj.transform.localScale = Vector3.one;
                    ObjectsList.Add(obj);
                }
                bool light = false;
                foreach (GameObject obj in ObjectsList)

                {
                    // Re-sequences the siblings after the margin and reapplies the alternating
                    // colours, since new rows have none.
                    obj.transform.SetSiblingIndex(ObjectsList.IndexOf(obj) + 1);
                    obj.GetComponent<Image>().color = light ? ColorManager.Instance.MarineDark : ColorManager.Instance.MarineLight;
                    light = !light;

                }
                ObjectsInScroller = target;
                verticalLayout.CalculateLayoutInputVertical();

            }

            // The new count becomes the bound that MoveTopDown checks against.
            NumberOFElementsx = NumberOfElementsInList;
        }
        else
        {
            DebugManager.Log("You must first Initiate the Scroll Extension with Initiate()");
        }
    }

    /// <summary>
    /// Moves the bottom row to the top, directly after the margin, unless the first item is already
    /// shown.
    /// </summary>
    private void MoveBotUp()
    {
        if (currentStartIndex > 1)
        {
            GameObject LastInItem = ObjectsList[ObjectsList.Count - 1];
            ObjectsList.RemoveAt(ObjectsList.Count - 1);
            LastInItem.transform.SetSiblingIndex(1);
            ObjectsList.Insert(0, LastInItem);
            // Shrinks the margin by one row plus spacing, matching what MoveTopDown added.
            topMargin.GetComponent<LayoutElement>().minHeight -= elementHeight + verticalLayout.spacing;
            currentStartIndex--;
            if (MovedBotUpDel != null)
            {
                MovedBotUpDel(LastInItem);
            }

            if (_objectUpdater != null)
            {
                // After the decrement, the top row shows item GetCurrentStartIndex.
                var ALPHA = _contentList[GetCurrentStartIndex];
                _objectUpdater(ALPHA, LastInItem);
            }
        }
    }

    /// <summary>  ///Moves top down
    /// Moves one row from top to bottom and calculates new margin.
    /// </summary>
    private void MoveTopDown()
    {
        // Stops once the bottom row shows the last item. With 20 rows and 50 items, start 31 gives
        // 51 > 50.
        if (currentStartIndex + ObjectsList.Count <= NumberOFElementsx)
        {
            GameObject topObject = ObjectsList[0];
            ObjectsList.RemoveAt(0);
            // Placed right after the current last row rather than at the end of the parent.
            topObject.transform.SetSiblingIndex(ObjectsList[ObjectsList.Count - 1].transform.GetSiblingIndex() + 1);
            ObjectsList.Add(topObject);
            topMargin.GetComponent<LayoutElement>().minHeight += elementHeight + verticalLayout.spacing;
            currentStartIndex++;
            if (MovedTopDownDel != null)
            {
                MovedTopDownDel(topObject);
            }

            if (_objectUpdater != null)
            {
                // The new bottom row shows the zero-based item start + rows - 1. Start 2
                // (zero-based 1) with 20 rows gives item 20.
                var ALPHA = _contentList[GetCurrentStartIndex+ObjectsInScroller-1];
                _objectUpdater(ALPHA, topObject);
            }
        }
    }
    public Animator SearchBarAnimator;
    public Text SearchBarText;
}
