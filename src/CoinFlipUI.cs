using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The pre-match coin toss: the coin spins for a moment, then tells who has the first ball.
/// </summary>
public class CoinFlipUI : MonoBehaviour
{
    public Text ResultText;
    public float FlipTime = 1f;

    public void Init(bool isMyTurn)
    {
        StopAllCoroutines();
        StartCoroutine(CR_Flip(isMyTurn));
    }

    IEnumerator CR_Flip(bool isMyTurn)
    {
        ResultText.text = string.Empty;
        yield return new WaitForSeconds(FlipTime);
        ResultText.text = Singleton<LanguageManager>.Instance.GetString(isMyTurn ? "MATCH_COINFLIP_YOU_START" : "MATCH_COINFLIP_OPPONENT_STARTS").ToUpper();
    }
}
