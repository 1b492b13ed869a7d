using System;
using System.Linq;
using Think.Data.Models;
using UnityEngine;
using Xunit;
using static GameFixture;

/// <summary>
/// Squad and kit customization (issue 14): the squad and kits pages of the customization footer,
/// and the unlock of naming and numbering players, a purchase that stays unpaid.
/// </summary>
[Collection("game")]
public class CustomizationTests
{
    readonly GameFixture _fixture;

    public CustomizationTests(GameFixture fixture)
    {
        _fixture = fixture;
    }

    [Fact]
    public void SquadPage_ListsTheSquadInPositionOrder_UnderTheCustomizationFooter_WhoseKitsTabShowsTheKits()
    {
        _fixture.GoHome();
        var user = UserManager.Instance.CurrentUser;
        // The squad as held out of order.
        Engine.Run(() => user.Squad.Reverse());
        Engine.Run(() => PageController.Instance.ShowCustomizationPage(false));
        _fixture.Host.RunFrames(1f);

        var page = Assert.IsType<PlayerCustomizationPage>(PageController.Instance.currentPage);
        var rows = page.GetComponentsInChildren<PlayerDisplayTile>().Select(x => x.PositionText.text);
        // The expected order follows the Position enum's integer values, so the first row is the
        // goalkeeper.
        Assert.Equal(user.Squad.OrderBy(x => (int)x.Position).Select(x => x.Position.ToString()), rows);
        Assert.Equal(Position.Goalkeeper.ToString(), rows.First());
        // Sorting the active footer types makes the check independent of the footer's own element
        // order.
        Assert.Equal(new[] { FooterElement.FooterElementType.CustomizationSquad, FooterElement.FooterElementType.CustomizationKits },
            Footer.Instance.elements.Where(x => x.gameObject.activeInHierarchy).Select(x => x._type).OrderBy(x => x));

        _fixture.Host.Execute("tap FooterElementCustomizationKits.OnClick");
        var kits = Assert.IsType<KitsCustomizationPage>(PageController.Instance.currentPage);
        Assert.Equal(user.ShirtHome, kits.HomeShirt.text);
        Assert.Equal(user.ShortsAway, kits.AwayShorts.text);
    }

    [Fact]
    public void UnlockingCustomization_IsAnUnpaidPurchase_AndLeavesItLocked()
    {
        _fixture.GoHome();
        Engine.Run(() => PageController.Instance.ShowCustomizationPage(false));
        Assert.False(UserManager.Instance.CurrentUser.CanCustomizePlayers);

        _fixture.Host.Execute("tap PlayerCustomizationPage.PurchaseCustomizationClick");
        // Time for the server's answer to come back.
        _fixture.Host.RunFrames(3f);

        Assert.False(UserManager.Instance.CurrentUser.CanCustomizePlayers);
        lock (Store) Assert.False(Store.UserById(UserManager.MyUserId).CanCustomizePlayers);
    }
}
