/*
 * Announces the lifeline that a match hands out and animates the lifelines the opponent uses.
 * After Init, the first lifeline event from either side fills in the header, description and icon
 * and runs Show. Show hides objectsToReEnable, waits, fades the panel in, raises
 * LifelinePanelShowing, holds, and then raises LifelinePanelDone. An empty or unknown lifeline
 * raises LifelinePanelDone at once without showing anything. OnDisable removes the subscriptions,
 * hides the panel and brings the hidden objects back. Separately, OpponentUseLifeline flies each
 * opponent lifeline icon into the next slot of OpponentUsedLifelines.
 */
using Think.Data;
using System;
using System.Collections;
using Think.Data.Models;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;
using System.Linq;
using Think;

public class LifelinePanel : MonoBehaviour
{
    private LifelineState lifelinestate;
    private Lifeline lifeline;

    //setup
    public float ShowTimeTotal = 2f;
    //assigned in prefab
    public CanvasGroup cGroupAll;
    public Text Header;
    public Text Description;
    public SVGImporter.SVGImage Icon;
    public GameObject[] objectsToReEnable;

    //stuff
    private bool continueImidiately = false;
    private bool bShowing = false;

    public static event Action LifelinePanelDone;

    /// <summary>
    /// Default fade length and delay in seconds; each Init call replaces them.
    /// </summary>
    private float fadeInTimer = 0.25f;
    private float fadeInTimerDelay = 0.25f;

    /// <summary>
    /// Set after the first lifeline event, so later events from either side are ignored until Init
    /// clears it.
    /// </summary>
    bool bLifelineReceived = false;

    public void Init(float _fadeInTimer, float _fadeInTimerDelay)
    {
        fadeInTimer = _fadeInTimer;
        fadeInTimerDelay = _fadeInTimerDelay;
        continueImidiately = false;
        bLifelineReceived = false;
        // The same handler takes both the player's and the opponent's lifeline events, and only
        // the first one counts.
        MatchView.LifelineGotten += LifelineGotten;
        MatchView.OpponentLifelineGotten += LifelineGotten;
        ResetOpponentUsedLifelines();
    }

    private void OnDisable()
    {
        if (AppStateManager.ApplicationIsQuitting) return;
        MatchView.LifelineGotten -= LifelineGotten;
        MatchView.OpponentLifelineGotten -= LifelineGotten;

        // Show adds this handler after its fade-in. If the panel is disabled before then, removing
        // a handler that was never added does nothing.
        TutorialManager.MatchLifelineExplainDone -= TutorialManager_MatchLifelineExplainDone;

        bShowing = false;

        if (cGroupAll != null)
        {
            cGroupAll.alpha = 0;
        }

        if(objectsToReEnable != null)
        {
            for(int a = 0; a<objectsToReEnable.Length; a++)
            {
                if(objectsToReEnable[a] != null)
                {
                    objectsToReEnable[a].SetActive(true);
                }
            }
        }
    }



    private void LifelineGotten(LifelineState state)
    {
        DebugManager.Log("LifelinePanel.LifelineGotten...");

        if (bLifelineReceived) return;

        // An empty id means no lifeline was given this time. Listeners still receive
        // LifelinePanelDone, just without the panel.
        if (state.LifelineId != Guid.Empty)
        {
            lifeline = Singleton<LifelineManager>.Instance.Lifelines.FirstOrDefault(x => x.Id == state.LifelineId);

            if (lifeline != null)
            {
                lifelinestate = state;
                SetInfo(true);
                StartCoroutine(Show());
            }
            else
            {
                SetInfo(false);
                lifelinestate = null;

                if(LifelinePanelDone != null)
                {
                    LifelinePanelDone();
                }                
            }
        }
        else
        {
            if (LifelinePanelDone != null)
            {
                LifelinePanelDone();
            }
            DebugManager.Log("LifelinePanel.LifelineGotten... lifelinePanel done");
        }

        bLifelineReceived = true;

    }


    private void SetInfo(bool notEmpty)
    {
        if (notEmpty)
        {
            // The header depends on who received the lifeline: MATCH_GOT_LIFELINE for the local
            // user, the _OPPONENT variant otherwise.
            if (lifelinestate.UserId == UserManager.MyUserId)
            {               
                Header.text = Singleton<LanguageManager>.Instance.GetString("MATCH_GOT_LIFELINE");
            }
            else
            {
                Header.text = Singleton<LanguageManager>.Instance.GetString("MATCH_GOT_LIFELINE_OPPONENT");
            }
            // The description text comes from the lifeline's key with "_DESCRIPTION" appended.
            Description.text = Singleton<LanguageManager>.Instance.GetString(lifeline.Key + "_DESCRIPTION");
            Icon.vectorGraphics = Singleton<GraphicsResourceManager>.Instance.GetIcon(lifeline.Icon);
            Icon.color = Color.white;
        }
        else
        {
            Header.text = string.Empty;
            Description.text = string.Empty;
            // A clear colour hides the icon without touching its graphic.
            Icon.color = Color.clear;
        }

    }

    public static event Action<LifelineState, Lifeline> LifelinePanelShowing;

    private IEnumerator Show()
    {
        bShowing = true;

        // These objects stay hidden until OnDisable re-enables them.
        for (int a = 0; a < objectsToReEnable.Length; a++)
        {
            objectsToReEnable[a].SetActive(false);
        }

        yield return new WaitForSeconds(fadeInTimerDelay);

        //fade in
        float timer = fadeInTimer;
        float timerTotal = timer;

        while(timer > 0f)
        {
            timer -= MatchTime.deltaTime;

            // Alpha follows the elapsed fraction. With a 0.25 s fade, after 0.1 s the timer is
            // 0.15 and alpha is 1 - 0.6 = 0.4.
            cGroupAll.alpha = 1f - (timer/timerTotal);

            yield return null;
        }

        // The flag is cleared before subscribing, so only an explain-done event raised after this
        // fade-in counts.
        __showTutorialDone = false;
        TutorialManager.MatchLifelineExplainDone += TutorialManager_MatchLifelineExplainDone;

        if (LifelinePanelShowing != null)
        {
            LifelinePanelShowing(lifelinestate, lifeline);
        }

        //animate for x seconds (fixed)
        yield return new WaitForSeconds(ShowTimeTotal);

        timer = 0f;
        while(timer > 0f && !continueImidiately || !__showTutorialDone)
        {
            timer -= MatchTime.deltaTime;
            yield return null;
        }

        if (LifelinePanelDone != null)
        {
            LifelinePanelDone();
        }

        DebugManager.Log("LifelinePanel.Show... lifelinePanel done");

    }

    bool __showTutorialDone;
    private void TutorialManager_MatchLifelineExplainDone()
    {
        __showTutorialDone = true;
    }

    public void ContinueTap()
    {
        if (bShowing)
        {
            // Taken only while a panel is on screen; taps at other times are dropped.
            continueImidiately = true;
        }
    }

    int oppUsedIndex = 0;
    public RectTransform[] OpponentUsedLifelines;
    private Vector3 originPos;
    private Vector3 targetPos;
    private Vector3 targetScale;

    private void ResetOpponentUsedLifelines()
    {
        // Each Init starts filling from the first slot again and hides every slot.
        oppUsedIndex = 0;
        foreach (var x in OpponentUsedLifelines)
        {
            x.gameObject.SetActive(false);
        }

    }

    public void OpponentUseLifeline(Vector3 _toScale,
            RectTransform _fromTransform,
            RectTransform _toTransform,
            LifelineState state)
    {
        // This local shadows the field of the same name, so an opponent's use does not change the
        // lifeline the panel is announcing.
        var lifeline = Singleton<LifelineManager>.Instance.Lifelines.FirstOrDefault(x => x.Id == state.LifelineId);
        if (lifeline == null)
        {
            DebugManager.Log("LifelinePanel: OpponentUseLifeline, lifeline is null");
            return;
        }

        OpponentUsedLifelines[oppUsedIndex].GetComponent<SVGImporter.SVGImage>().vectorGraphics = Singleton<GraphicsResourceManager>.Instance.GetIcon(lifeline.Icon);

        targetScale = _toScale;

        //get position in lifeline parent (not lifeline used) space, that's why we need this convoluted line
        targetPos = OpponentUsedLifelines[oppUsedIndex].parent.GetComponent<RectTransform>().InverseTransformPoint(_toTransform.position);
        // Both ends are converted into the slot's parent space because CR_OppUse moves the slot
        // through localPosition.
        originPos = OpponentUsedLifelines[oppUsedIndex].parent.GetComponent<RectTransform>().InverseTransformPoint(_fromTransform.position);

        OpponentUsedLifelines[oppUsedIndex].localScale = Vector3.one;
        //set position to far away (one screenwidth from origin)
        OpponentUsedLifelines[oppUsedIndex].localPosition = new Vector3((MatchManager.OppUserId == MatchManager.CurrentMatch.HomeId ? -1 : 1) * Screen.width, 0f, 0f);
        OpponentUsedLifelines[oppUsedIndex].gameObject.SetActive(true);

        StartCoroutine(CR_OppUse(OpponentUsedLifelines[oppUsedIndex]));

        // Each call takes the next slot. Only ResetOpponentUsedLifelines, called from Init, sets
        // the index back to zero.
        oppUsedIndex++;
    }

    private IEnumerator CR_OppUse(RectTransform _used)
    {
        var timer = 0.3f;
        var totalTimer = timer;
        // Kept per flight, as a later flight sets the shared fields anew.
        var from = originPos;
        var to = targetPos;
        var scale = targetScale;

        while (timer > 0f)
        {
            timer -= MatchTime.deltaTime;

            _used.localPosition = Vector3.Lerp(from, to, 1f - (timer / totalTimer));
            // Over 0.3 s of MatchTime, the icon grows from nothing to the target scale while it
            // moves.
            _used.localScale = Vector3.Lerp(Vector3.zero, scale, 1f - (timer / totalTimer));


            yield return null;
        }
        yield return null;
    }
}
