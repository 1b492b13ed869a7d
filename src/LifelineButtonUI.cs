/*
 * Drives one lifeline button in the question overlay. Init binds the button to a LifelineState,
 * looks up the lifeline's icon and name, and greys out and disables the button when LifelineHelper
 * reports the lifeline unusable. A click hands the button to QuestionOverlay.UseLifeline. Use then
 * dims the button and flies a copy of its icon to a given target. OnDisable puts the copy back and
 * clears the state, so the button can be bound again.
 */
using UnityEngine;
using Think.Data;
using Think;
using System.Collections;
using Think.Data.Models;
using UnityEngine.UI;

public class LifelineButtonUI : MonoBehaviour
{

    //interface
    public QuestionOverlay questionOverlay;

    //settings
    public UIObjectSettings iconSettings;
    public UIObjectSettings textSettings;

    //assigned in prefab:
    public Text title;
    public SVGImporter.SVGImage icon;
    public Button button;
    public RectTransform hitboxChild;
    public Animator anim;
    public CanvasGroup canvasgroup;

    //other in code
    public LifelineState lifelineState;
    public Lifeline lifeline;

    public ThinkColorType LifelineAvailable;


    [Header("--- Replica ---")]
    public GameObject replicaObj;
    public RectTransform replicaTransform;
    public UIObjectSettings replicaSettings;
    public SVGImporter.SVGImage replica;

    private Vector3 replicaPosFrom;
    private Vector3 replicaPosTo;
    private Vector3 replicaToScale;

    public void Init(LifelineState state)
    {
        lifelineState = state;

        //find the actual lifeline from state
        lifeline = Singleton<LifelineManager>.Instance.GetLifeline(lifelineState.LifelineId);

        //call animation
        anim.SetTrigger("Show");

        icon.vectorGraphics = Singleton<GraphicsResourceManager>.Instance.GetIcon(lifeline.Icon);
        title.text = Singleton<LanguageManager>.Instance.GetString(lifeline.Key);

        //setup button function
        button.onClick.RemoveAllListeners();
        // Listeners are cleared just before this, so a button bound again by a later Init still
        // calls OnClick once per tap.
        button.onClick.AddListener(() =>
        {
            OnClick();
        });

        if (LifelineHelper.IsLifelineUsable(UserManager.MyUserId, MatchManager.OppUserId, lifelineState))
        {
            iconSettings.SetColor(LifelineAvailable);
            button.enabled = true;
            canvasgroup.GetComponent<CanvasGroup>().alpha = 1f;
            replicaSettings.SetColor(LifelineAvailable);
        }
        else
        {
            // An unusable lifeline shows at half strength and ignores taps, while the group stays
            // fully opaque.
            iconSettings.SetColor(LifelineAvailable, 0.5f);
            button.enabled = false;
            canvasgroup.alpha = 1f;
            replicaSettings.SetColor(LifelineAvailable, 0.5f, 0);
        }

        replicaObj.SetActive(false);
        replica.vectorGraphics = icon.vectorGraphics;
        // The replica's start is taken in this button's local space, the same space as
        // replicaPosTo in Use, so the flight lerps between matching coordinates.
        replicaPosFrom = GetComponent<RectTransform>().InverseTransformPoint(replicaTransform.position);
        replicaTransform.localPosition = replicaPosFrom;
        replicaTransform.localScale = Vector3.one;

    }

    public void UsedMirror()
    {
        // Turns the hitbox half a turn about Y, and OnDisable turns it back to zero.
        hitboxChild.localEulerAngles = new Vector3(0, 180, 0);
    }

    private void OnClick()
    {
        questionOverlay.UseLifeline(this);
    }

    private void OnDisable()
    {
        if (AppStateManager.ApplicationIsQuitting) return;
        replicaPosFrom = GetComponent<RectTransform>().InverseTransformPoint(replicaTransform.position);
        replicaTransform.localPosition = replicaPosFrom;
        replicaTransform.localScale = Vector3.one;

        replicaObj.SetActive(false);

        hitboxChild.localEulerAngles = Vector3.zero;
        // With state and lifeline cleared, a disabled button must go through Init again before
        // use.
        lifelineState = null;
        lifeline = null;
    }


    public void SetActive(bool active)
    {
        this.button.enabled = active;
    }

    public void Use(Vector3 _replicaToScale, RectTransform replicaToTransform)
    {
        replicaToScale = _replicaToScale;
        replicaPosTo = GetComponent<RectTransform>().InverseTransformPoint(replicaToTransform.position);
        // A canvas alpha of 0.1 and a disabled button mark the lifeline as spent while the replica
        // flies.
        canvasgroup.alpha = 0.1f;
        button.enabled = false;
        replicaObj.SetActive(true);

        StartCoroutine(CR_Replica());
    }

    private IEnumerator CR_Replica()
    {
        var timer = 0.5f;
        var totalTimer = timer;

        while (timer > 0f)
        {
            timer -= MatchTime.deltaTime;

            // Progress runs from 0 to 1 over 0.5 s of MatchTime. After 0.2 s the timer is 0.3 and
            // the step is 0.4. The last frame can push the step past 1, which Vector3.Lerp clamps.
            replicaTransform.localPosition = Vector3.Lerp(replicaPosFrom, replicaPosTo, 1f - (timer/totalTimer));
            replicaTransform.localScale = Vector3.Lerp(Vector3.one, replicaToScale, 1f - (timer/totalTimer));


            yield return null;
        }
        yield return null;
    }

}
