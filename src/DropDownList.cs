/*
 * A button that shows and hides a list in a SimpleScroller by fading a CanvasGroup. Init supplies
 * the row update callback, the items, the row prefab and the current selection, and it must run
 * before the first show because FadeList passes these on. Each show also rebuilds a copy of the
 * selected item under topElementParent. After each toggle, a half-second cooldown ignores further
 * toggles.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using Think.Data.Models;
using Think.Data.IO;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class DropDownList : Button {
    private const float TIME_FADE = 0.3f;

    public SimpleScroller scroller;
    public CanvasGroup cgroup;
    public GameObject topElementParent;
    
    private GameObject topEl;
    private Action<RectTransform, object, int> listElementUpdate;
    private IEnumerable list;
    private GameObject listPrefab;
    private object topElement;
    private bool isShown = false;
    /// <summary>
    /// The Time.time until which toggles are ignored; the starting value of -1 lets the first
    /// toggle through.
    /// </summary>
    private float toggleTimeBetween = -1;

    public void Init(Action<RectTransform, object, int> _listElementUpdate, IEnumerable _list, GameObject _listPrefab, object currentSelectionElement) {
        listElementUpdate = _listElementUpdate;
        list = _list;
        listPrefab = _listPrefab;
        // A null selection keeps the previously set top element.
        if(currentSelectionElement != null) {
            topElement = currentSelectionElement;
        }
    }
    
    public void ToggleDropDownList() {
        // The 0.5 s cooldown is longer than the 0.3 s fade, so one fade coroutine ends before
        // another can start.
        if(Time.time < toggleTimeBetween) {
            return;
        }
        
        if(isShown) {
            StartCoroutine(FadeList(false));
            isShown = false;
            toggleTimeBetween = Time.time + 0.5f; 
        } else {
            StartCoroutine(FadeList(true));
            isShown = true;
            toggleTimeBetween = Time.time + 0.5f;
        }
    }

    /// <summary>
    /// Skips the cooldown check but still sets the cooldown; the instant path hides the list
    /// without starting a coroutine.
    /// </summary>
    public void ToggleOff(bool instantly) {
        if(isShown) {
            if(instantly) {
                cgroup.alpha = 0;
                scroller.gameObject.SetActive(false);

            } else {
                StartCoroutine(FadeList(false, instantly));
            }
            isShown = false;
            toggleTimeBetween = Time.time + 0.5f;
        }
    }

    IEnumerator FadeList(bool fadeToVisible, bool instantly = false) {
        float timer = TIME_FADE;

        if(fadeToVisible) {
            scroller.gameObject.SetActive(true);

            // Places the scroller at the button's world position before filling it.
            Vector2 position = GetComponent<RectTransform>().position;
            scroller.GetComponent<RectTransform>().position = position;

            scroller.Initialize(listElementUpdate, list, listPrefab, true);

            if(topEl != null) {
                // Destroys the previous copy, so only one exists at a time.
                DestroyImmediate(topEl);
            }

            topEl = Instantiate(listPrefab, topElementParent.GetComponent<RectTransform>().position, Quaternion.identity) as GameObject;
            topEl.transform.SetParent(topElementParent.transform, true);
            RectTransform rect = topEl.GetComponent<RectTransform>();

            listElementUpdate(rect, topElement, 0);
            rect.pivot = new Vector2(0.5f, 0.5f);
            rect.localPosition = Vector3.zero;
            rect.localScale = Vector3.one;
            rect.SetSiblingIndex(0);
            // Clears the prefab's own listeners, so clicking the copy only toggles the list.
            rect.GetComponent<Button>().onClick.RemoveAllListeners();
            rect.GetComponent<Button>().onClick.AddListener(() => ToggleDropDownList());

            // With ignoreParentGroups set, the copy stays fully opaque while cgroup fades.
            var cg = topEl.AddComponent<CanvasGroup>();
            cg.alpha = 1;
            cg.interactable = false;
            cg.blocksRaycasts = false;
            cg.ignoreParentGroups = true;
        }
        

        // Alpha tracks the time remaining; e.g. 0.15 s into a fade-in, the timer is 0.15 of 0.3,
        // so alpha is 0.5.
        while(timer > 0 && !instantly) {
            timer -= Time.deltaTime;
            cgroup.alpha = fadeToVisible ? 1-(timer/TIME_FADE) : timer/TIME_FADE;
            yield return null;
        }

        // The last frame can push the timer below zero, so the final alpha is set exactly.
        cgroup.alpha = fadeToVisible ? 1 : 0;

        if(!fadeToVisible) {
            scroller.gameObject.SetActive(false);
        }
    }
}
