/*
 * Shows a tie-break sequence between two answers. Init fills the header and subheader texts,
 * resets both boxes to white with zeroed counters, lays the button over referenceRT and starts
 * StartPositionLerp. That coroutine runs in fixed order. It fades ButtonGroup out, waits, slides
 * the button toward upperRT and fades the counters in. It then counts both TimeUsed values up and
 * finally colours the boxes green or red before calling the finish action. The coroutine reads the
 * answers and move owner that Init stored in the private fields at the bottom.
 */
using UnityEngine;
using UnityEngine.UI;
using Think.Data.Models;

public class AnswerSameTimeHandler : MonoBehaviour {

    public Text Header;
    public Text SubHeader;

    public AnimationCurve CounterCurve;

    public UIObjectSettings BoxLeft;
    public UIObjectSettings BoxRight;
    public GameObject CheckMarkLeft;
    public GameObject CheckMarkRight;
    public Text CounterLeft;
    public Text CounterRight;
    public Text BoxSubHeaderLeft;
    public Text BoxSubHeaderRight;
    public RectTransform ButtonTransform;
    public Text ButtonText;
    public CanvasGroup CounterGroup;
    public CanvasGroup ButtonGroup;

    private Vector3 buttonStartPos;
    private Vector3 buttonEndPos;
    private System.Action FinishAction;
    public void Init(string answerString, RectTransform referenceRT, RectTransform upperRT, Answer answerLeft, Answer answerRight, System.Guid _moveOwnerId, System.Action finishAction)
    {
        FinishAction = finishAction;
        _aLeft = answerLeft;
        _aRight = answerRight;
        moveOwnerId = _moveOwnerId;

		// The same 1500 threshold picks both texts. For example, TimeUsed of 4000 and 5600 differ
		// by 1600 and get the connection-issue wording, while 4000 and 5400 get the normal one.
		if (Mathf.Abs(_aRight.TimeUsed - _aLeft.TimeUsed) > 1500)  {
			Header.text =  Singleton<LanguageManager>.Instance.GetString("MATCH_SAME_ANSWER_TIME_HEADER_CONNECTION_ISSUES").ToUpper();
		} else {
			Header.text =  Singleton<LanguageManager>.Instance.GetString("MATCH_SAME_ANSWER_TIME_HEADER").ToUpper();
		}

		if (Mathf.Abs(_aRight.TimeUsed - _aLeft.TimeUsed) > 1500)  {
	        SubHeader.text = Singleton<LanguageManager>.Instance.GetString("MATCH_SAME_ANSWER_TIME_TEXT_CONNECTION_ISSUES");
		} else {
	        SubHeader.text = Singleton<LanguageManager>.Instance.GetString("MATCH_SAME_ANSWER_TIME_TEXT");
		}

        CounterGroup.alpha = 0;

        CheckMarkLeft.SetActive(false);
        CheckMarkRight.SetActive(false);

        BoxLeft.SetColor(ThinkColorType.White);
        BoxRight.SetColor(ThinkColorType.White);
        BoxSubHeaderLeft.gameObject.SetActive(true);
        BoxSubHeaderRight.gameObject.SetActive(true);
        CounterLeft.gameObject.SetActive(true);
        CounterRight.gameObject.SetActive(true);
        BoxSubHeaderLeft.GetComponent<UIObjectSettings>().SetFontColor(ThinkColorType.Background);
        BoxSubHeaderRight.GetComponent<UIObjectSettings>().SetFontColor(ThinkColorType.Background);

        CounterLeft.GetComponent<UIObjectSettings>().SetFontColor(ThinkColorType.Background);
        CounterRight.GetComponent<UIObjectSettings>().SetFontColor(ThinkColorType.Background);

        ButtonText.text = answerString;
        CounterLeft.text = "0";
        CounterRight.text = "0";

        // The button takes the size and position of referenceRT. buttonEndPos is a snapshot of
        // upperRT's position taken here, so moving upperRT later does not change where the button
        // goes.
        ButtonTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, referenceRT.rect.width);
        ButtonTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, referenceRT.rect.height);
        buttonEndPos = upperRT.position;
        ButtonTransform.position = referenceRT.position;
        // Read back after assignment so the slide starts exactly where the button was placed.
        buttonStartPos = ButtonTransform.position;



        StartCoroutine(StartPositionLerp());
    }


    private System.Collections.IEnumerator StartPositionLerp()
    {
        // Alpha drops by 2 per second of MatchTime, so a fully visible group fades in about half a
        // second.
        while (ButtonGroup.alpha > 0)
        {
            ButtonGroup.alpha -= MatchTime.deltaTime * 2;
            yield return null;
        }
        yield return new WaitForSeconds(0.5f);




        float timer = 0.3f;
        while (timer > 0)
        {
            // Progress is 1 - timer / 0.3, which rises from 0 toward 1 as timer counts down over
            // 0.3 seconds.
            ButtonTransform.position = Vector3.Lerp(buttonStartPos, buttonEndPos, 1 - timer / 0.3f);
            timer -= MatchTime.deltaTime;
            yield return null;
        }


        //TEXT FADE IN
        timer = 0.3f;
        while (timer > 0)
        {
            // Same 0.3-second ramp, applied to the counter group's alpha.
            CounterGroup.alpha = 1 - timer / 0.3f;
            timer -= MatchTime.deltaTime;
            yield return null;
        }

        //COUNT UP
        timer = 2;
        // Kept so progress can be computed as timer / timerTotal while timer counts up from zero.
        float timerTotal = timer;

        int cLeft = _aLeft.TimeUsed;
        int cRight = _aRight.TimeUsed;

        // Equal times are split by one unit against the player whose UserId is not the move owner,
        // so the owner always shows as faster. Example: both 4200 with left owning the move gives
        // left 4200, right 4201.
        if (cLeft == cRight) {
            if (_aLeft.UserId == moveOwnerId) {
                cRight++;
            } else {
                cLeft++;
            }
        }

        // The smaller time wins, so left is correct only when its time is strictly lower after the
        // tie split.
        bool homeIsCorrect = cLeft < cRight;
        // Both counters follow the same curve scaled to the larger time, and each is capped at its
        // own total. For example, with left at 4200 and right at 4201, a curve value of 0.5 shows
        // 2100 on both sides. Left then stops at 4200 while right keeps going to 4201.
        int cMax = Mathf.Max(cLeft, cRight);

        if (cLeft == cRight) {
            Singleton<ErrorManager>.Instance.SubmitSimpleError("AnswerSameTimeHandler:StartPositionLerp() non-fatal: answer times appear identical to the user", false);
        }




        timer = 0;
        while (timer < timerTotal)
        {
            timer += MatchTime.deltaTime;
            CounterLeft.text = Mathf.Min((int)(cMax * CounterCurve.Evaluate(timer / timerTotal)), cLeft).ToString();
            CounterRight.text = Mathf.Min((int)(cMax * CounterCurve.Evaluate(timer / timerTotal)), cRight).ToString();


            yield return null;
        }
        // Writes the exact totals after the loop, because the last frame's curve value need not
        // land on them.
        CounterLeft.text = ((int)cLeft).ToString();
        CounterRight.text = ((int)cRight).ToString();


        // Holds the final numbers for two seconds before the result colours appear.
        yield return new WaitForSeconds(2);




        // Each box gets the opposite colour of the other, so exactly one side shows green.
        BoxLeft.SetColor(homeIsCorrect ? ThinkColorType.DarkGreen : ThinkColorType.DarkRed);
        BoxRight.SetColor(!homeIsCorrect ? ThinkColorType.DarkGreen : ThinkColorType.DarkRed);

        BoxSubHeaderLeft.GetComponent<UIObjectSettings>().SetFontColor(ThinkColorType.Foreground);
        BoxSubHeaderRight.GetComponent<UIObjectSettings>().SetFontColor(ThinkColorType.Foreground);
        CounterLeft.GetComponent<UIObjectSettings>().SetFontColor(ThinkColorType.Foreground);
        CounterRight.GetComponent<UIObjectSettings>().SetFontColor(ThinkColorType.Foreground);


        // Called without a null check, so Init must receive a non-null finishAction.
        FinishAction();
        yield return null;


    }





    /// <summary>
    /// Set by Init and only read by StartPositionLerp, so Init must run before the coroutine.
    /// </summary>
    private Answer _aLeft;
    private Answer _aRight;
    private System.Guid moveOwnerId;
}
