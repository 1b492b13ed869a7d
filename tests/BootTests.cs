/*
 * Each test uses the already booted game of the "game" collection, so all of them read and change
 * the same singletons. Input goes in as host commands such as taps, and the host runs frames until
 * the expected state shows. Direct calls into the game go through Engine.Run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Think.Data.Models;
using UnityEngine;
using Xunit;
using static GameFixture;

/// <summary>
/// The start (issue 4): the boot to the home view and its footer, footer navigation and pages, the
/// UI language and its formats, and the mini games' language choice.
/// </summary>
[Collection("game")]
public class BootTests
{
    /// <summary>
    /// These tabs are sorted before the comparison below, so the test checks which tabs show, not
    /// their order on the footer.
    /// </summary>
    static readonly FooterElement.FooterElementType[] StandardTabs =
    {
        FooterElement.FooterElementType.Search, FooterElement.FooterElementType.Home,
        FooterElement.FooterElementType.OnlineGame, FooterElement.FooterElementType.Notifications,
    };

    readonly GameFixture _fixture;

    public BootTests(GameFixture fixture)
    {
        _fixture = fixture;
    }

    [Fact]
    public void Boot_SignsInTheDevicesGuest_AndReachesTheHomeViewWithTheFootersTabs()
    {
        // The fixture has run the boot to the home view.
        lock (Store)
        {
            // The install id the app holds must map, in the fixture's store, to the signed-in
            // user, so the boot made the device's guest the current user.
            Assert.Equal(Store.Installs[AppStateManager.Instance.InstallId], UserManager.MyUserId);
        }
        Assert.Equal(UserManager.Instance.CurrentUser.LanguageId, LanguageManager.Instance.CurrentUILanguage.Id);

        _fixture.GoHome();
        Assert.Equal(Views.ScrollerProfile, NavigationManager.Instance.CurrentViewType);
        var shown = Footer.Instance.elements.Where(x => x.gameObject.activeInHierarchy).Select(x => x._type).ToList();
        // News is added in debug mode only.
        Assert.Equal(StandardTabs.OrderBy(x => x), shown.Where(x => x != FooterElement.FooterElementType.News).OrderBy(x => x));
        Assert.Equal(FooterElement.FooterElementType.Home, Footer.Instance.CurrentSelection._type);
    }

    [Fact]
    public void FooterTap_SwitchesTheView_AndTappingTheSelectedTabClosesAllPages()
    {
        _fixture.GoHome();
        _fixture.Host.Execute("tap FooterElementSearch.OnClick");
        // The view change can take frames, so the host runs until it happens, and a false result
        // fails the test.
        Assert.True(_fixture.Host.RunUntil(() => NavigationManager.Instance.CurrentViewType == Views.ScrollerSearch));
        Assert.Equal(FooterElement.FooterElementType.Search, Footer.Instance.CurrentSelection._type);

        Engine.Run(() => PageController.Instance.ShowPickTopicsPage(false, false));
        Assert.IsType<PickTopicsPage>(PageController.Instance.currentPage);

        _fixture.Host.RunFrames(1f);
        // A second tap on the already selected Search tab closes the open page by deactivating it,
        // and it leaves the view as it was.
        _fixture.Host.Execute("tap FooterElementSearch.OnClick");
        Assert.Null(PageController.Instance.currentPage);
        Assert.False(PageController.Instance.pages.OfType<PickTopicsPage>().Single().gameObject.activeSelf);
        Assert.Equal(Views.ScrollerSearch, NavigationManager.Instance.CurrentViewType);
    }

    [Fact]
    public void LanguageManager_FallsBackFromAnUnknownStoredLanguageToTheDefault_AndFormatsInTheLanguage()
    {
        var manager = LanguageManager.Instance;
        var loaded = false;
        try
        {
            StorageManager.Save("current_language", GameConstants.LanguageId_DANISH);
            Engine.Run(() => loaded = manager.TryLoadAndUseLocalData());
            Assert.True(loaded);
            Assert.Equal(GameConstants.LanguageId_DANISH, manager.CurrentUILanguage.Id);
            // Danish groups thousands with a dot and uses a comma for decimals, so 1234.5 with one
            // decimal gives 1.234,5.
            Assert.Equal("1.234,5", manager.FormatNumberValue(1234.5f, 1));
            Assert.Equal("3 timer", manager.FormatTimeInterval(DateTime.UtcNow.AddHours(-3)));

            // A fresh Guid matches no known language, yet loading still succeeds and falls back to
            // English.
            StorageManager.Save("current_language", Guid.NewGuid());
            loaded = false;
            Engine.Run(() => loaded = manager.TryLoadAndUseLocalData());
            Assert.True(loaded);
            Assert.Equal(GameConstants.LanguageId_ENGLISH, manager.CurrentUILanguage.Id);
            Assert.Equal("1,234.5", manager.FormatNumberValue(1234.5f, 1));
            // Two days and five hours ago is expected as "2 days", so the smaller unit is dropped.
            Assert.Equal("2 days", manager.FormatTimeInterval(DateTime.UtcNow.AddDays(-2).AddHours(-5)));
        }
        finally
        {
            // Back to the user's language.
            StorageManager.Save("current_language", UserManager.Instance.CurrentUser.LanguageId);
            // Restoring the stored language and reloading it keeps later tests in the shared game
            // on the user's language, even after a failed assertion.
            Engine.Run(() => manager.TryLoadAndUseLocalData());
        }
    }

    [Fact]
    public void MiniGameReadyForClient_PicksTheRequestedLanguage_ThenEnglish_ThenTheFirst()
    {
        var english = GameConstants.LanguageId_ENGLISH;
        var danish = GameConstants.LanguageId_DANISH;
        var german = Guid.NewGuid();
        Func<Dictionary<Guid, string>, Guid, MiniGame> ready = (texts, languageId) =>
        {
            // The descriptions are the titles with a prefix, so each case checks that the title
            // and the description come from the same language.
            var game = new MiniGame { TitleTranslationsAsDictionary = texts, DescriptionTranslationsAsDictionary = texts.ToDictionary(x => x.Key, x => "about " + x.Value) };
            game.ReadyForClient(languageId);
            return game;
        };

        var both = new Dictionary<Guid, string> { { danish, "Navnejagt" }, { english, "Name Hunter" } };
        var requested = ready(both, danish);
        Assert.Equal("Navnejagt", requested.Title);
        Assert.Equal("about Navnejagt", requested.Description);

        // The German id is in neither entry, so English is chosen.
        var inEnglish = ready(both, german);
        Assert.Equal("Name Hunter", inEnglish.Title);
        Assert.Equal("about Name Hunter", inEnglish.Description);

        // With neither the requested language nor English present, the first entry in insertion
        // order, Danish, is chosen.
        var first = ready(new Dictionary<Guid, string> { { danish, "Navnejagt" }, { german, "Namensjagd" } }, Guid.NewGuid());
        Assert.Equal("Navnejagt", first.Title);
        Assert.Equal("about Navnejagt", first.Description);
    }
}
