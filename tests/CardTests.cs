using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static GameFixture;

/// <summary>
/// The main tabs' cards (issue 5): the home list the rules build from the server's data, a card's
/// tap opening what it shows, and the quiz search ranked by closeness to what was searched.
/// </summary>
[Collection("game")]
public class CardTests
{
    static readonly Guid PremierLeagueTopic = new Guid("2c20b7cc-364a-5836-a041-7e49623c1f5f");

    readonly GameFixture _fixture;

    public CardTests(GameFixture fixture)
    {
        _fixture = fixture;
    }

    [Fact]
    public void HomeList_HoldsTheHeader_FollowedTopicsContentFirst_ThePickCard_TheGameCard_TheInvite_AndTheNewestNews()
    {
        _fixture.FollowOnly(PremierLeagueTopic);
        _fixture.GoHome();

        var cards = Cards(Views.ScrollerProfile);
        Assert.Equal(new[] { "CardData", "TopicContentCardData", "TopicContentCardData", "TopicContentCardData", "TopicContentCardData", "TopicContentCardData", "TopicContentCardData",
            "PickTopicsCard", "PLCardData", "InviteFBFriendsCardData", "AppNewsCardData" }, cards.Select(x => x.CurrentCard.GetType().Name));
        Assert.Equal(LanguageManager.Instance.GetString("HOME_TAB_TODAYS_HEADER").ToUpper(), cards[0].FlexibleCondensedA.text);

        // At most six pieces of topic content: the followed topic's with the reason, then the others'.
        var reason = string.Format(LanguageManager.Instance.GetString("HOME_VIEW_DISPLAY_REASON"), "Premier League");
        Assert.Equal(new[] { "PREMIER LEAGUE", "PREMIER LEAGUE NAME HUNTER", "MERSEYSIDE DERBY NAME HUNTER", "WORLD CUP", "CHAMPIONS LEAGUE", "WORLD CUP NAME HUNTER" },
            cards.Skip(1).Take(6).Select(x => x.HeaderAlternative.text));
        Assert.All(cards.Skip(1).Take(3), x => Assert.Equal(reason, x.TypeText.text));
        Assert.All(cards.Skip(4).Take(3), x => Assert.NotEqual(reason, x.TypeText.text));

        Assert.Equal("PREMIER LEAGUE NAME HUNTER", cards[8].HeaderAlternative.text);
        // The newest news item in the user's language.
        Assert.Equal("NAME HUNTER IS HERE", cards[10].GetComponentInChildren<AppNewsCardOverlay>().NewsHeader.text);

        // Fewer cards than the list has rows: no empty space to scroll into after the last card.
        var list = NavigationManager.Instance.GetView(Views.ScrollerProfile).GetComponentInChildren<ContentScroll>();
        Assert.Equal(0f, list.content.Find("BotMargin").GetComponent<UnityEngine.UI.LayoutElement>().minHeight);
    }

    [Fact]
    public void TappingACard_OpensWhatItShows()
    {
        _fixture.FollowOnly(PremierLeagueTopic);
        _fixture.GoHome();
        var cards = Cards(Views.ScrollerProfile);

        Engine.Run(cards.First(x => x.CurrentCard is TopicContentCardData).OnTap);
        var topicPage = Assert.IsType<TopicPage>(PageController.Instance.currentPage);
        Assert.True(_fixture.Host.RunUntil(() => topicPage.TopicTitleHeader.text == "PREMIER LEAGUE"));

        Engine.Run(PageController.Instance.CloseAllPages);
        Engine.Run(cards.Single(x => x.CurrentCard is PickTopicsCard).OnTap);
        var pickPage = Assert.IsType<PickTopicsPage>(PageController.Instance.currentPage);
        // Opened from the card, not as onboarding: it can be closed.
        Assert.True(pickPage.InternalCloseButton.activeSelf);

        // A quiz card on the Online game tab opens the category page of its quiz.
        _fixture.Host.Execute("tap FooterElementOnlineGame.OnClick");
        Engine.Run(Cards(Views.ScrollerOnlineGame).First(x => x.CurrentCard.GetType().Name == "CategoryCardData").OnTap);
        Assert.IsType<CategoryPage>(PageController.Instance.currentPage);
    }

    [Fact]
    public void SeeAllCard_SearchesItsTag_AndListsTheQuizzesClosestToItFirst()
    {
        _fixture.GoHome();
        _fixture.Host.Execute("tap FooterElementOnlineGame.OnClick");
        var seeAll = Cards(Views.ScrollerOnlineGame).First(x => x.CurrentCard is SeeAllQuizzesCardData);
        // The first group is the "Football" tag's.
        Engine.Run(seeAll.OnTap);

        Assert.True(_fixture.Host.RunUntil(() => NavigationManager.Instance.CurrentViewType == Views.ScrollerSearch && Cards(Views.ScrollerSearch).Count == 4));
        // Edit distances to "Football": World Cup 8, Football Legends 8, Premier League 13, Champions League 14.
        Assert.Equal(new[] { "WORLD CUP", "FOOTBALL LEGENDS", "PREMIER LEAGUE", "CHAMPIONS LEAGUE" }, Cards(Views.ScrollerSearch).Select(x => x.HeaderAlternative.text));
    }
}
