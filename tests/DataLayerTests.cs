/*
 * Runs the game's data layer against the server the fixture starts on this machine. Server data is
 * set up or changed through the shared Store while holding its lock, and finally blocks put it
 * back, because the whole "game" collection shares one fixture. Work on the game runs through
 * Engine.Run, then Host.RunUntil polls until a condition holds or its time runs out, and its
 * result is asserted, since most results arrive asynchronously. The tests cover stored
 * version-controlled lists, a data handler's events, server models, question date text, a failed
 * call and a hub push.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Microsoft.AspNetCore.SignalR;
using Think.Data.Models;
using UnityEngine;
using Xunit;
using static GameFixture;

/// <summary>
/// The data layer (issue 3) against the running server stand-in: version-controlled lists, the
/// data handlers' rules, a failed call and a push from the hub.
/// </summary>
[Collection("game")]
public class DataLayerTests
{
    readonly GameFixture _fixture;

    public DataLayerTests(GameFixture fixture)
    {
        _fixture = fixture;
    }

    /// <summary>
    /// Builds a country list stored under the given key and fetched through a new CountryProxy,
    /// with items matched by Id. Two lists built with the same key share what is stored, and the
    /// restart step below depends on that.
    /// </summary>
    static VersionControlledDataList<Country> CountryList(string key)
    {
        return new VersionControlledDataList<Country>(key, typeof(Country).Name, new CountryProxy(), (a, b) => a.Id == b.Id, DataRefreshTimes.BASE);
    }

    [Fact]
    public void VersionControlledList_IsFetchedInFull_MergesADelta_AndAfterARestartLoadsFromStorage()
    {
        // A fresh GUID in the key gives each run its own storage slots, so no data from an earlier
        // run counts as local data.
        var key = "test_countries_" + Guid.NewGuid().ToString("N");
        var list = CountryList(key);
        // With AutoUseNewData on, fetched data becomes Data by itself, with no UseNewData call
        // needed in between.
        list.AutoUseNewData = true;
        Engine.Run(list.RefreshData);
        Assert.True(_fixture.Host.RunUntil(() => list.IsDataReady));
        List<Country> served;
        // ToList copies the list, not the countries, so served[0] is the same object as the
        // store's and the rename below shows through it.
        lock (Store) served = Store.Countries.ToList();
        Assert.Equal(served.Select(x => x.Id), list.Data.Select(x => x.Id));

        // One country changes on the server: only it comes in the delta, merged in at the end.
        var changed = served[0];
        var name = changed.Name;
        lock (Store) { changed.Name = name + " (renamed)"; Store.Changed(changed); }
        try
        {
            Engine.Run(list.RefreshData);
            // The merged delta item ends up last, so waiting for the changed Id in the last slot
            // tells when the merge is done. The count check then shows it replaced its old entry
            // rather than adding a second one.
            Assert.True(_fixture.Host.RunUntil(() => list.Data.Last().Id == changed.Id));
            Assert.Equal(name + " (renamed)", list.Data.Last().Name);
            Assert.Equal(served.Count, list.Data.Count);
        }
        finally
        {
            // Only the name is put back; the object is the store's own, so other tests see the
            // seeded name again.
            lock (Store) { changed.Name = name; }
        }

        // After a restart a new handler has the merged list from storage at once, and its
        // up-to-date version brings no new fetch.
        var restarted = CountryList(key);
        // There is no wait here: the assertions right after expect loading from storage to finish
        // within this call.
        Engine.Run(restarted.TryLoadAndUseLocalData);
        Assert.True(restarted.IsDataReady);
        Assert.Equal(list.Data.Select(x => x.Id), restarted.Data.Select(x => x.Id));
        Assert.Equal(name + " (renamed)", restarted.Data.Last().Name);
        // The stored last-refresh time changes when a fetch completes. That is the only sign the
        // next refresh has finished, because it brings no new data.
        var lastRefresh = StorageManager.Load<DateTime>(key + "_lastRefresh");
        Engine.Run(restarted.RefreshData);
        Assert.True(_fixture.Host.RunUntil(() => StorageManager.Load<DateTime>(key + "_lastRefresh") != lastRefresh));
        // Half a second more, so that a late NewDataAvailable would be seen before the check.
        _fixture.Host.RunFrames(0.5f);
        Assert.False(restarted.IsNewDataAvailable);
        Assert.Equal(changed.Id, restarted.Data.Last().Id);
    }

    [Fact]
    public void DataHandler_FirstDataIsReady_LaterDataWaitsForUseNewData_UnlessUsedAutomatically()
    {
        // The delegate fetches the full country list on every refresh, so each fetch yields a new
        // list object; the Same and NotSame checks use those references to tell old data from new.
        var handler = new DelegatedDataHandlerList<Country>("test_handler_" + Guid.NewGuid().ToString("N"), () => new CountryProxy().GetData(null), null, DataRefreshTimes.BASE, false);
        int ready = 0, available = 0, updated = 0;
        handler.DataReady += () => ready++;
        handler.NewDataAvailable += () => available++;
        handler.DataUpdated += () => updated++;

        Engine.Run(handler.RefreshData);
        Assert.True(_fixture.Host.RunUntil(() => ready == 1));
        var first = handler.Data;
        Assert.NotEmpty(first);

        // A second refresh only raises NewDataAvailable: Data keeps the first list and DataUpdated
        // stays at zero until UseNewData.
        Engine.Run(handler.RefreshData);
        Assert.True(_fixture.Host.RunUntil(() => available == 1));
        Assert.True(handler.IsNewDataAvailable);
        Assert.Same(first, handler.Data);
        Assert.Equal(0, updated);

        // UseNewData works within the call: DataUpdated has fired and the pending flag is clear
        // right after it.
        Engine.Run(handler.UseNewData);
        Assert.Equal(1, updated);
        Assert.NotSame(first, handler.Data);
        Assert.False(handler.IsNewDataAvailable);

        // With AutoUseNewData on, the next refresh raises DataUpdated directly. The final counts
        // show DataReady came only for the first data, and NewDataAvailable was not raised again.
        handler.AutoUseNewData = true;
        var second = handler.Data;
        Engine.Run(handler.RefreshData);
        Assert.True(_fixture.Host.RunUntil(() => updated == 2));
        Assert.NotSame(second, handler.Data);
        Assert.Equal(1, ready);
        Assert.Equal(1, available);
    }

    [Fact]
    public void ServerModels_KeepTaglineTranslations_AndTellARefundFromACustomization()
    {
        var danish = GameConstants.LanguageId_DANISH;
        Category category;
        lock (Store) category = Store.Categories.Find(x => x.Id == MatchDriver.PremierLeague);
        var refund = new TransactionVirtual { Id = Guid.NewGuid(), TransactionType = TransactionTypeVirtual.MATCHREFUND };
        var customization = new TransactionVirtual { Id = Guid.NewGuid(), TransactionType = TransactionTypeVirtual.CUSTOMIZATION };
        lock (Store)
        {
            // The translation is set through the dictionary-typed property, and the finally block
            // clears it through TaglineTranslations.
            category.TaglineTranslationsAsDictionary = new Dictionary<Guid, string> { { danish, "Englands bedste række" } };
            // TryAdd creates the user's transaction list only when none exists yet, so seeded
            // transactions are kept.
            Store.Transactions.TryAdd(UserManager.MyUserId, new List<TransactionVirtual>());
            Store.Transactions[UserManager.MyUserId].AddRange(new[] { refund, customization });
        }
        try
        {
            List<Category> found = null;
            Engine.Run(() => CategoryManager.Instance.SearchCategories("premier", (x, q) => found = x));
            Assert.True(_fixture.Host.RunUntil(() => found != null));
            Assert.Equal("Englands bedste række", found.Single(x => x.Id == category.Id).GetContentDescriptions()[danish]);

            var transactions = new TransactionVirtualDataHandler();
            Engine.Run(transactions.RefreshData);
            // Waits for both added transactions, since the user may already have others.
            Assert.True(_fixture.Host.RunUntil(() => transactions.Data.Count(x => x.Id == refund.Id || x.Id == customization.Id) == 2));
            Assert.Equal("Match refund", transactions.Data.Single(x => x.Id == refund.Id).DisplayHeader);
            Assert.NotEqual("Match refund", transactions.Data.Single(x => x.Id == customization.Id).DisplayHeader);
        }
        finally
        {
            lock (Store)
            {
                category.TaglineTranslations = null;
                // Removal is by reference, so only the two added here go.
                Store.Transactions[UserManager.MyUserId].RemoveAll(x => x == refund || x == customization);
            }
        }
    }

    [Fact]
    public void QuestionDate_IsNamedFromTheDaysBetween_NotTheDayOfYear()
    {
        var yesterday = DateTime.UtcNow.Date.AddDays(-1);
        string recent = null, yearOld = null;
        Engine.Run(() =>
        {
            // The marker is a bracketed dd-MM-yyyy date followed by ",S". A date one day back
            // gives "Yesterday", while the same date a year earlier gives an empty string.
            recent = LanguageManager.Instance.ProcessQuestionDatetimes("[" + yesterday.ToString("dd-MM-yyyy") + ",S]", MatchDriver.English);
            yearOld = LanguageManager.Instance.ProcessQuestionDatetimes("[" + yesterday.AddYears(-1).ToString("dd-MM-yyyy") + ",S]", MatchDriver.English);
        });
        Assert.Equal("Yesterday", recent);
        // A year and a day back is no day of this week: no yesterday or weekday text.
        Assert.Equal(string.Empty, yearOld);
    }

    [Fact]
    public void FailedServerCall_ReachesTheCallbackAsAFailure()
    {
        // The server setting points at a port where nothing listens while the call is made.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        // Binding to port 0 lets the system pick a free port; the listener is stopped at once, so
        // nothing listens there during the call.
        var closed = "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();

        string failedFor = null;
        bool? answered = null;
        Engine.Run(() =>
        {
            // The URL is switched and restored within one Engine.Run, so only the call made in
            // between sees the closed port.
            Environment.SetEnvironmentVariable("GAME_SERVER_URL", closed);
            try
            {
                UserManager.Instance.CheckEmailAvailability("nobody@example.com", email => failedFor = email, (free, email) => answered = free);
            }
            finally
            {
                Environment.SetEnvironmentVariable("GAME_SERVER_URL", _fixture.Url);
            }
        });

        // Either callback ends the wait, and the assertions then tell which one ran: the failure
        // callback gets the email, and the answer callback is never called.
        Assert.True(_fixture.Host.RunUntil(() => failedFor != null || answered != null, 120f));
        Assert.Equal("nobody@example.com", failedFor);
        Assert.Null(answered);
    }

    [Fact]
    public void PushFromTheHub_ReachesTheProxysEvent_OnTheMainThread()
    {
        var friendId = Guid.NewGuid();
        Guid? received = null;
        var onMainThread = false;
        // The handler records whether it ran on the main thread, as well as the id it received.
        Action<Guid> handler = id => { received = id; onMainThread = ThreadManager.IsMainThread; };
        FriendProxy.FriendOnline += handler;
        try
        {
            // SendAsync is not awaited; RunUntil polls until the game has raised the proxy's
            // event.
            Store.Hub.Clients.User(UserManager.MyUserId.ToString()).SendAsync("FriendOnline", friendId);
            Assert.True(_fixture.Host.RunUntil(() => received != null));
            Assert.Equal(friendId, received);
            Assert.True(onMainThread);
        }
        finally
        {
            // FriendOnline is a static event, so the handler is removed even when an assertion
            // fails.
            FriendProxy.FriendOnline -= handler;
        }
    }
}
