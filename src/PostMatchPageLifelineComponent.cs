/*
 * Shows each player's lifelines after a match as icons in two mirrored columns. Show splits the
 * match's lifeline states by the home and away user ids, then sizes the layout in rows of four
 * slots from whichever side used more. Slots up to that count get the lifeline's icon, the rest of
 * the visible rows stay active with their image disabled as blank placeholders, and slots beyond
 * are hidden. One Centers object is switched on per visible row.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;

public class PostMatchPageLifelineComponent : MonoBehaviour
{		
	public Text Header;
	public Transform[] LifelineElementsLeft;
	public Transform[] LifelineElementsRight;

	Color colorThisUser;
	Color colorOpponent;

	Think.Data.Models.Lifeline tempLifeline;
	Image tempIcon;

	int elementsVisible;

	public List<SVGImporter.SVGImage> LifeLinesLeft;
	public List<SVGImporter.SVGImage> LifelinesRight;
	
	public List<GameObject> Centers;

	public void Show(Think.Data.Models.Match match)
	{
		if(match == null)
		{
			Singleton<ErrorManager>.Instance.SubmitSimpleError("PostMatchPageLifelineComponent Show(): match == null", false);
			return;
		}

		// Starting with empty lists means a missing Lifelines list still lays out one row of blank
		// slots instead of returning early.
		List<Think.Data.Models.LifelineState> homeLifelineStates = new List<Think.Data.Models.LifelineState>();
		List<Think.Data.Models.LifelineState> awayLifelineStates = new List<Think.Data.Models.LifelineState>();
		if(match.Lifelines != null)
		{
			homeLifelineStates = match.Lifelines.Where(x => x.UserId == match.HomeId).ToList();
			awayLifelineStates = match.Lifelines.Where(x => x.UserId == match.AwayId).ToList();
		}
		else
		{
			Singleton<ErrorManager>.Instance.SubmitSimpleError("PostMatchPageLifelineComponent Show(): match.Lifelines == null", false);
		}

		int maxLifelineCount = homeLifelineStates.Count > awayLifelineStates.Count ? homeLifelineStates.Count : awayLifelineStates.Count;

		// For example, 6 lifelines on the busier side gives 2 rows, so slots 0 to 7 are shown.
		int elementsToEnable = 1;
		if(maxLifelineCount > 4)
		{
			elementsToEnable = 2; 
		}
		if(maxLifelineCount > 8)
		{
			elementsToEnable = 3; 
		}
		
		for(int i = 0; i < LifeLinesLeft.Count; i++)
		{
			if(homeLifelineStates.Count > i)
			{
				LifeLinesLeft[i].gameObject.SetActive(true);
				LifeLinesLeft[i].enabled = true;

				tempLifeline = Singleton<LifelineManager>.Instance.GetLifeline(homeLifelineStates[i].LifelineId);
				LifeLinesLeft[i].vectorGraphics = Singleton<GraphicsResourceManager>.Instance.GetIcon(tempLifeline.Icon);
			}
			else
			{
				// Setting enabled to false hides the icon while the slot keeps its place in the
				// row.
				if(i >= elementsToEnable*4)
				{					
					LifeLinesLeft[i].gameObject.SetActive(false);
				}
				else
				{
					LifeLinesLeft[i].gameObject.SetActive(true);
					LifeLinesLeft[i].enabled = false;
				}
			}
		}
		for(int i = 0; i < LifelinesRight.Count; i++)
		{
			if(awayLifelineStates.Count > i)
			{
				LifelinesRight[i].gameObject.SetActive(true);
				LifelinesRight[i].enabled = true;

				tempLifeline = Singleton<LifelineManager>.Instance.GetLifeline(awayLifelineStates[i].LifelineId);
				LifelinesRight[i].vectorGraphics = Singleton<GraphicsResourceManager>.Instance.GetIcon(tempLifeline.Icon);
			}
			else
			{
				if(i >= elementsToEnable*4)
				{					
					LifelinesRight[i].gameObject.SetActive(false);
				}
				else
				{
					LifelinesRight[i].gameObject.SetActive(true);
					LifelinesRight[i].enabled = false;
				}
			}
		}

		// Centers is indexed 0 to 2, so it needs at least three entries.
		for(int i = 0; i < 3; i++)
		{
			if(i < elementsToEnable)
			{
				Centers[i].SetActive(true);
			}
			else
			{
				Centers[i].SetActive(false);
			}
		}
	}
}
