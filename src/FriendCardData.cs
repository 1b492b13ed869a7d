/*
 * Shows a friend as a card with name, team handle and profile image. Expanding opens their
 * profile. AssociatedId returns the FriendId, which CardBuilderNew uses to pick cards for given
 * friends.
 */
using System;
using UnityEngine;
using Think.Data.Models;
using Think.Data.Rest;
using Think.Common;

public class FriendCardData : CardData
{
	private Friend _currentFriend;

	public FriendCardData (Friend friend)
	{
		Header = friend.FullName.ToUpper();
		Content = "@" + friend.TeamName.Simplify ();
		AdjustedHeight = 128;
		Height = 128;
		Color = "#ffffff";
		// Falls back to the "empty" user image when the friend's image URL is null or empty.
		Image = !string.IsNullOrEmpty(friend.ImageUrlFull) ? friend.ImageUrlFull : User.GetImageUrlFull ("empty");
		ImageType = ImageManager.ImgType.profile;

		_currentFriend = friend;

		VerifiedContent = friend.Verified;
		SortString = friend.FullName;
	}

	public override int GetLevenshteinDistance (string toMatch)
	{
		int l1 = LevenshteinDistance.Compute (_currentFriend.FullName, toMatch);
		int l2 = LevenshteinDistance.Compute (_currentFriend.TeamName.Simplify(), toMatch);

		// Takes the larger of the name and team-name distances and adds 100. For example,
		// distances 3 and 7 give 107. Friend cards therefore never score below 100, unlike
		// category cards.
		var max = l1 > l2 ? l1 : l2;
		return max + 100;
	}

public override string AssociatedId()
	{
		return _currentFriend.FriendId.ToString();
	}

public override void OnEndExpand()	
	{
		 // Opens the profile page for the friend this card was built from.
		 PageController.Instance.ShowProfilePage(_currentFriend, false);
	}

}
