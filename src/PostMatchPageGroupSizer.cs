using UnityEngine;
using UnityEngine.UI;
using System.Linq;

/// <summary>
/// This sets a LayoutElement's preferred height from its active children and applies it to its own
/// RectTransform.
/// </summary>
public class PostMatchPageGroupSizer : MonoBehaviour
{
	/// <summary>
	/// Whether or not this element will reach preferredheight = 0 if it has no active componentsToResize
	/// </summary>
	public bool disableIfNoElements;

	/// <summary>
	/// Components to use for calculating preferred height
	/// </summary>
	public RectTransform[] componentsToResizeBy;
		/// <summary>
	/// Secondary components, only used for measuring height, when above has no active elements. 
	/// </summary>
	public RectTransform[] componentsToResizeBySecondary;
	

	/// <summary>
	/// Additional height accounting for neighbouring elements in the vertical layout
	/// </summary>
	public float HeightAddition;

	/// <summary>
	/// Height addition for each child element, eg. for stats divider stat rows. 
	/// </summary>
	public float HeightAdditionPrElement;
	
	/// <summary>
	/// Used for resizing group element. 
	/// Called from PostMatchPAgeManager.
	/// </summary>
	public void ResizeComponent()
	{
		LayoutElement le = GetComponent<LayoutElement>();

		float totalheight = 0;
		foreach(RectTransform rt in componentsToResizeBy)
		{
			// activeSelf is checked, not activeInHierarchy, so a child is counted even if its
			// parent is hidden.
			if(rt.gameObject.activeSelf)
			{
				totalheight += rt.sizeDelta.y + HeightAdditionPrElement;
			}
		}

		float totalheightSecondary = 0;
		foreach(RectTransform rt in componentsToResizeBySecondary)
		{
			if(rt.gameObject.activeSelf)
			{
				totalheightSecondary += rt.sizeDelta.y + HeightAdditionPrElement;
			}
		}

		// The taller of the two sets wins, plus HeightAddition. For example, primary 2x(40+10)=100
		// and secondary 60 gives 100+HeightAddition.
		if(totalheight > 0 || totalheightSecondary > 0)
		{
			le.preferredHeight = (totalheight > totalheightSecondary ? totalheight : totalheightSecondary) + HeightAddition;
		}
		else if(disableIfNoElements)
		{
			le.preferredHeight = 0;
		}

		//Update anchored size:
		GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, le.preferredHeight);
	}
}
