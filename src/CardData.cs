/*
 * Holds one card's display fields, with default colours and flags. It also has virtual hooks that
 * the card view calls on tap, drag, swipe and expand. Subclasses set the fields in their
 * constructors and override the hooks they need. Where the base class is used as is, the hooks do
 * nothing and the search distance is the largest possible.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Think.Common;

public class CardData
{
	public string Header;
	public string HeaderCenterMisaligned;
	public string HeaderCenter;
	public string Content;
	public string TopRightCornerText;
	public string Icon;
	public string Image;
	/// <summary>
	/// Height and AdjustedHeight are set to the same value by every constructor and builder shown.
	/// </summary>
	public int Height;
	public int AdjustedHeight;

	public bool CanFavorite;
	public bool IsFavorite;
	public bool VerifiedContent;

	public string HeaderColor = "#424242";
	public string HeaderCenterMisalignedColor = "#ffffff";
	public string HeaderCenterColor = "#ffffff";
	public string ContentColor = "#A3A3A3";
	public string TopRightCornerTextColor = "#5caade";
	public string IconColor = "#ffffff";
	public string Color = "#ffffff";

	public bool IsTemporary;
	public DateTime Expires;

	public bool CanSwipeOut;
	/// <summary>
	/// The only flag that defaults to true. Subclasses that must not expand set it to false.
	/// </summary>
	public bool CanExpand = true;

	// Alternatives.
	public string HeaderAlternative;
	public string IconAlternative;
	public string ImageAlternative;
	public string HeaderAlternativeColor = "#424242";
	public string IconAlternativeColor = "#ffffff";
	public string ImageAlternativeColor = "#ffffff";
	public string TypeIcon, TypeText;
	public string TypeIconColor = "#00000080";
	public string TypeTextColor = "#00000080";

	/// <summary>
	/// Extended.
	/// </summary>
	// Generic
	public string FlexibleCondensedA;
	/// <summary>
	/// The Flexible text, icon and image fields are paired with a Settings object. Wherever the
	/// builders fill a text field, they also create and configure its Settings.
	/// </summary>
	public string FlexibleNormalA;
	public string FlexibleCondensedB;
	public string FlexibleNormalB;
	public string FlexibleNormalC;
	public FlexibleCardObjectSettings FlexibleCondensedASettings;
	public FlexibleCardObjectSettings FlexibleNormalASettings;
	public FlexibleCardObjectSettings FlexibleCondensedBSettings;
	public FlexibleCardObjectSettings FlexibleNormalBSettings;
	public FlexibleCardObjectSettings FlexibleNormalCSettings;

	public string FlexibleIconA;
	public string FlexibleIconB;
	public string FlexibleImageA;
	public string FlexibleImageB;
	public FlexibleCardObjectSettings FlexibleIconASettings;
	public FlexibleCardObjectSettings FlexibleIconBSettings;
	public FlexibleCardObjectSettings FlexibleImageASettings;
	public FlexibleCardObjectSettings FlexibleImageBSettings;
	/// <summary>
	/// All four image types default to brand. FriendCardData switches ImageType to profile.
	/// </summary>
	public ImageManager.ImgType ImageTypeAlternative = ImageManager.ImgType.brand;
	public ImageManager.ImgType ImageTypeFlexibleImageA = ImageManager.ImgType.brand;
	public ImageManager.ImgType ImageTypeFlexibleImageB = ImageManager.ImgType.brand;
	public ImageManager.ImgType ImageType = ImageManager.ImgType.brand;

	public string ColorBoxA;
	public FlexibleCardObjectSettings ColorBoxASettings;

	public string SortString = string.Empty;

	/// <summary>
	/// Both lists stay null unless a subclass sets them. CategoryCardData fills them for search and
	/// tag grouping.
	/// </summary>
	public List<string> SearchStrings;
	public List<string> Tags;

	/// <summary>
	/// Set by AppNewsCardData to "AppNews" alongside its OnSetUniqueOverlay override.
	/// </summary>
	public string OverlayName;

	public event Action ContentUpdated;

	/// <summary>
	/// Returns Int32.MaxValue unless overridden, so a card without an override is as far as
	/// possible from any query.
	/// </summary>
	public virtual int GetLevenshteinDistance (string toMatch)
	{
		return Int32.MaxValue;
	}

	/// <summary>
	/// Raises ContentUpdated only when there are subscribers; with none it does nothing.
	/// </summary>
	public void SetContentUpdated ()
	{
		if (ContentUpdated != null)
			ContentUpdated ();
	}

	/// <summary>
	/// CardBuilderNew uses this value to match cards to friends. The default empty string matches
	/// no FriendId.
	/// </summary>
	public virtual string AssociatedId ()
	{
		return string.Empty;
	}

	public virtual void OnSetUniqueOverlay (UniqueCardOverlay overlay)
	{
	}

	public virtual void OnTap ()
	{
	}

	public virtual void OnBeginDrag ()
	{
	}

	public virtual void OnEndSwipeOut ()
	{
	}

	public virtual void OnBeginExpand ()
	{
	}

	public virtual void OnEndExpand ()
	{
	}

	public virtual void OnBeginContract ()
	{
	}

	public virtual void OnEndContract ()
	{
	}
}
