using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using Think.Data.Models;

/// <summary>
/// Class to populate and show coins in PostMatchPage
/// </summary>
public class PostMatchPageCoinComponent : MonoBehaviour
{		
	System.Guid matchid;
	MatchResult result;

	public CoinSpawn coinSpawn;

	public float MissionPopupTme = .5f;

	public Text MatchEarningsText;

	public CanvasGroup ElementGroup;

	public AnimationCurve PopupCurve; 

	/// <summary>
	/// Frame delta time, capped at 0.03 seconds
	/// </summary>
	float DeltaTime
	{
		get
		{
			return Mathf.Min(Time.deltaTime, 0.03f);
		}
	}

	/// <summary>
	/// Init this component
	/// </summary>
	/// <param name="_matchid"></param>
	/// <param name="_result"></param>
	public void Init(System.Guid _matchid, MatchResult _result)
	{
		matchid = _matchid;
		result = _result;

		coinSpawn.Reset();
		coinSpawn.StartAnimating();
		StartCoroutine(AnimateCoins());
	}

	/// <summary>
	/// Animates the coins from then 0 coins eanred to current earnings. 
	/// </summary>
	/// <returns></returns>
	IEnumerator AnimateCoins()
	{
		yield return null;

		// The count-up always lasts 1.5 s of capped frame time, so on slow devices it takes longer
		// in real time.
		float timer = 1.5f;
		float timerMax = timer;
		
		MatchEarningsText.text = Singleton<LanguageManager>.Instance.GetString("PAGE_POSTMATCH_EARNINGS_MATCH").ToUpper();
		MatchEarningsText.gameObject.SetActive(true);
		
		// Without a result the count-up uses 1500 as its target.
		long countToThis = result != null ? result.Winnings : 1500;

		//Moneymaker (first coin animation)
		while (timer > 0)
		{
			timer-=DeltaTime;
			// The truncating cast means the target reaches countToThis only when the timer hits 0
			// or below, and it can slightly exceed it on overshoot.
			coinSpawn.SetTarget((int)((1 - timer / timerMax) * countToThis));
			yield return null;
		}
		
		//Total Earnings (second coin animation)
		MatchEarningsText.text = Singleton<LanguageManager>.Instance.GetString("PAGE_POSTMATCH_EARNINGS_TOTAL").ToUpper();
		MatchEarningsText.gameObject.SetActive(true);

		// This flag is set only after the count-up loop ends.
		coinSpawn.DoneUpdatingShit = true;

		yield return null;
	}
}
