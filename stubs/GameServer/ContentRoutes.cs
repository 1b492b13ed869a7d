// Stand-in of the game's own server (which cannot be had): the version check and the game's
// content — languages, categories, lists, mini games, topics, news and notification items.
using System;
using System.Collections.Generic;
using System.Linq;
using Think.Data.Models;

namespace GameServer
{
    /// <summary>
    /// The version/, languages/, categories/, favoriteClubs/, countries/, division/, lifelines/
    /// (list), minigames/, tags/, topics/, news/, appNews/, activities/, newsItems/, newsgame/,
    /// newsitemfriendanswer/ and notificationitems/ routes.
    /// </summary>
    static class ContentRoutes
    {
        public static void Add(Dictionary<string, Func<Call, object>> routes)
        {
            // Override when the client's data is older than the type's last full replacement,
            // merge when it misses later changes, else up to date.
            routes["version/CheckVersion"] = c =>
            {
                var client = c.Get<VersionObject>("clientVersion");
                var current = c.Store.VersionOf(client.ObjectType);
                return new VersionObject
                {
                    ObjectType = current.ObjectType,
                    AssociatedId = client.AssociatedId,
                    UpdateTimeStamp = current.UpdateTimeStamp,
                    OverrideTimeStamp = current.OverrideTimeStamp,
                    VersionType = client.OverrideTimeStamp < current.OverrideTimeStamp ? VersionObjectType.UpdateOverride
                        : client.UpdateTimeStamp < current.UpdateTimeStamp ? VersionObjectType.UpdateMerge : VersionObjectType.UpToDate
                };
            };

            routes["languages/GetAllLanguagesAggregated"] = c => c.Store.Languages;
            routes["languages/GetAllLanguagesAggregatedUpdates"] = c => c.Store.ChangedSince(c.Store.Languages, c.Get<VersionObject>("lastUpdated"));
            // The key's text when the language has it (an empty pair when not).
            routes["languages/RequestMissingStringOnClient"] = c =>
            {
                var key = c.Get<string>("key");
                var languageId = c.Get<Guid>("languageId");
                var language = c.Store.Languages.Find(x => x.Id == languageId);
                string text;
                return language != null && language.Dictionary.TryGetValue(key, out text) ? new KeyValuePair<string, string>(key, text) : new KeyValuePair<string, string>();
            };

            routes["categories/GetCategories"] = c =>
            {
                var languageId = c.Get<Guid>("languageId");
                return ActiveCategories(c.Store).Where(x => languageId == Guid.Empty || x.LanguageId == languageId).ToList();
            };
            routes["categories/GetCategoryUpdates"] = c => c.Store.ChangedSince(ActiveCategories(c.Store), c.Get<VersionObject>("version"));
            routes["categories/GetCategory"] = c => c.Store.Categories.Find(x => x.Id == c.Get<Guid>("id"));
            // The search strings and tags of the categories in the given languages, ignoring case.
            routes["categories/SearchCategories"] = c =>
            {
                var query = (c.Get<string>("searchQuerry") ?? string.Empty).ToLower();
                var languages = c.Get<List<Guid>>("questionLanguages");
                return ActiveCategories(c.Store).Where(x => (languages == null || languages.Contains(x.LanguageId)) && x.GetSearchStrings().Concat(x.GetSearchTags()).Any(s => s.ToLower().Contains(query))).ToList();
            };
            // UserSuggestions: the categories in the user's question languages, the ones the user
            // has played least first.
            routes["categories/GetCategoryList"] = c =>
            {
                if (c.Get<string>("listName") != "UserSuggestions")
                {
                    return new List<Category>();
                }
                var me = c.Me;
                var played = c.Store.Matches.Values.Where(x => x.HomeId == me.Id || x.AwayId == me.Id).Select(x => x.CategoryId).ToList();
                return ActiveCategories(c.Store).Where(x => me.QuestionLanguagesAsGuids.Contains(x.LanguageId)).OrderBy(x => played.Count(id => id == x.Id)).ThenBy(x => x.Order).ToList();
            };

            routes["favoriteClubs/GetFavoriteClubs"] = c => c.Store.FavoriteClubs;
            routes["favoriteClubs/GetFavoriteClubUpdates"] = c => c.Store.ChangedSince(c.Store.FavoriteClubs, c.Get<VersionObject>("lastUpdated"));
            routes["countries/GetCountries"] = c => c.Store.Countries;
            routes["countries/GetCountryUpdates"] = c => c.Store.ChangedSince(c.Store.Countries, c.Get<VersionObject>("lastUpdated"));
            routes["division/GetDivisions"] = c => c.Store.Divisions;
            // The lifelines the client's version has (a lifeline's Version is the first app
            // version with it), changed since lastVersion when it is sent.
            routes["lifelines/GetLifelines"] = c =>
            {
                Version app;
                Version.TryParse(c.Get<string>("appVersion"), out app);
                Version since;
                var lifelines = c.Store.Lifelines.Where(x => app == null || !Version.TryParse(x.Version, out since) || since <= app).ToList();
                return c.Store.ChangedSince(lifelines, c.Get<VersionObject>("lastVersion"));
            };

            // HomeFeed: the active mini games; FeedMatches: those about a match (MatchPreview).
            routes["minigames/GetMiniGameList"] = c =>
            {
                var listName = c.Get<string>("listName");
                var languageId = c.Get<Guid>("languageId");
                return c.Store.MiniGames.Where(x => x.ActiveInApp && !x.IsDebug && x.ContentIsActive()
                        && ((listName == "HomeFeed" && x.QuizContentTypeEnum != QuizContentType.MatchPreview) || (listName == "FeedMatches" && x.QuizContentTypeEnum == QuizContentType.MatchPreview)))
                    .Select(x => ForClient(x, languageId)).ToList();
            };
            routes["minigames/GetMiniGame"] = c =>
            {
                var game = c.Store.MiniGames.Find(x => x.Id == c.Get<Guid>("miniGameId"));
                return game == null ? null : ForClient(game, c.Get<Guid>("languageId"));
            };
            routes["minigames/GetQuestionsForMinigame"] = c =>
            {
                var game = c.Store.MiniGames.Find(x => x.Id == c.Get<Guid>("miniGameId"));
                return game == null ? null : game.Questions;
            };

            routes["tags/GetTags"] = c =>
            {
                List<string> tags;
                return c.Store.Tags.TryGetValue(c.Get<string>("name") ?? string.Empty, out tags) ? tags : new List<string>();
            };

            routes["topics/GetBrowsableTopics"] = c => c.Store.Topics.Select(x => new BrowsableTopic { TopicId = x.Id, TopicName = x.Title, ParentId = x.ParentId }).ToList();
            routes["topics/GetTopic"] = c =>
            {
                var topic = c.Store.Topics.Find(x => x.Id == c.Get<Guid>("topicId"));
                return topic == null ? null : WithContent(c.Store, topic, c.Get<Guid>("languageId"));
            };
            routes["topics/GetTopicsFollowedByUser"] = c => Followed(c).Select(x => WithContent(c.Store, x, c.Get<Guid>("languageId"))).ToList();
            routes["topics/FollowTopic"] = c =>
            {
                var topicId = c.Get<Guid>("topicId");
                if (!c.Store.Topics.Exists(x => x.Id == topicId) || FollowedIds(c).Contains(topicId))
                {
                    return false;
                }
                FollowedIds(c).Add(topicId);
                return true;
            };
            routes["topics/UnFollowTopic"] = c => FollowedIds(c).Remove(c.Get<Guid>("topicId"));
            // RelevantDataForUser: the content of the topics the user follows; ProfileView: the
            // content of the other topics.
            routes["topics/GetTopicContentList"] = c =>
            {
                var followed = Followed(c);
                var languageId = c.Get<Guid>("languageId");
                var listName = c.Get<string>("listName");
                var relevant = followed.SelectMany(x => WithContent(c.Store, x, languageId).Content).ToList();
                if (listName == "RelevantDataForUser")
                {
                    return relevant.GroupBy(x => x.ContentId).Select(x => x.First()).ToList();
                }
                if (listName == "ProfileView")
                {
                    return c.Store.Topics.Except(followed).SelectMany(x => WithContent(c.Store, x, languageId).Content)
                        .Where(x => !relevant.Exists(r => r.ContentId == x.ContentId)).GroupBy(x => x.ContentId).Select(x => x.First()).ToList();
                }
                return new List<TopicContent>();
            };

            routes["news/GetSomeNews"] = c => c.Store.News;
            routes["appNews/GetCurrentNews"] = c => c.Store.AppNews.Where(x => x.PublishedOn <= DateTime.UtcNow).OrderByDescending(x => x.PublishedOn).ToList();
            // What the user's friends did, newest first.
            routes["activities/GetActivityLog"] = c =>
            {
                var friends = c.Store.FriendIds(c.Me.Id);
                return c.Store.Activities.Where(x => friends.Contains(x.ActorId)).OrderByDescending(x => x.TimeOfActivity).Take(50).ToList();
            };

            routes["newsItems/GetNewsItems"] = c =>
            {
                var lastFetched = c.Get<DateTime>("lastFetched");
                return c.Store.NewsItems.Where(x => x.PublishedOn > lastFetched && x.PublishedOn <= DateTime.UtcNow).OrderBy(x => x.PublishedOn).ToList();
            };
            routes["newsItems/GetNewsItemAnswers"] = c => AnswersOf(c.Store, c.Me.Id);
            routes["newsItems/UpdateNewsItemAnswer"] = c =>
            {
                var answer = c.Get<NewsItemAnswer>("answer");
                var answers = AnswersOf(c.Store, c.Me.Id);
                answers.RemoveAll(x => x.NewsItemId == answer.NewsItemId);
                answers.Add(answer);
                return true;
            };
            routes["newsgame/GetNewsGameUserObject"] = c => NewsGameOf(c.Store, c.Me.Id);
            routes["newsgame/UpdateUserData"] = c =>
            {
                c.Store.NewsGames[c.Me.Id] = c.Get<NewsGameUserObject>("data");
                return true;
            };
            // The first friend who answered the news item, with the friend's news-game level.
            routes["newsitemfriendanswer/GetFriendAnswer"] = c =>
            {
                var newsId = c.Get<Guid>("newsId");
                foreach (var friendId in c.Store.FriendIds(c.Me.Id))
                {
                    var answer = AnswersOf(c.Store, friendId).Find(x => x.NewsItemId == newsId && x.Answered);
                    if (answer != null)
                    {
                        return new NewsItemFriendAnswer { NewsItemId = newsId, FriendId = friendId, WasCorrect = answer.WasCorrect, UserCurrentlevel = NewsGameOf(c.Store, friendId).Level };
                    }
                }
                return null;
            };

            routes["notificationitems/GetNotificationItems"] = c =>
            {
                var lastFetched = c.Get<DateTime>("lastFetched");
                return c.Store.NotificationsOf(c.Me.Id).Where(x => x.TimeOfCreation > lastFetched).OrderBy(x => x.TimeOfCreation).ToList();
            };
        }

        static List<Category> ActiveCategories(Store store)
        {
            return store.Categories.Where(x => x.ContentIsActive()).ToList();
        }

        /// <summary>
        /// A copy of the mini game named in the language (the game's own ReadyForClient), without
        /// its questions.
        /// </summary>
        static MiniGame ForClient(MiniGame game, Guid languageId)
        {
            var copy = Store.Copy(game);
            copy.Questions = null;
            copy.TitleTranslations = game.TitleTranslations;
            copy.DescriptionTranslations = game.DescriptionTranslations;
            copy.ReadyForClient(languageId);
            return copy;
        }

        /// <summary>
        /// The topic with its content: the active categories and mini games that name it.
        /// </summary>
        static Topic WithContent(Store store, TopicSeed topic, Guid languageId)
        {
            var content = ActiveCategories(store).Where(x => x.TopicIds.Contains(topic.Id))
                .Select(x => new TopicContent { TopcId = topic.Id, ContentType = x.GetContentType(), ContentId = x.Id, LanguageId = x.LanguageId, Title = x.Title, Description = x.Tagline, IconURL = x.GetContentIconURL() })
                .Concat(store.MiniGames.Where(x => x.ActiveInApp && x.ContentIsActive() && x.TopicIds.Contains(topic.Id)).Select(x => ForClient(x, languageId))
                    .Select(x => new TopicContent { TopcId = topic.Id, ContentType = x.GetContentType(), ContentId = x.Id, LanguageId = languageId, Title = x.Title, Description = x.Description, IconURL = x.GetContentIconURL() }));
            return new Topic { Id = topic.Id, Title = topic.Title, ForgroundColor = topic.ForgroundColor, BackgroundColor = topic.BackgroundColor, ImageURL = topic.ImageURL, Content = content.ToList() };
        }

        static List<Guid> FollowedIds(Call c)
        {
            c.Store.FollowedTopics.TryAdd(c.Me.Id, new List<Guid>());
            return c.Store.FollowedTopics[c.Me.Id];
        }

        static List<TopicSeed> Followed(Call c)
        {
            var ids = FollowedIds(c);
            return c.Store.Topics.Where(x => ids.Contains(x.Id)).ToList();
        }

        static List<NewsItemAnswer> AnswersOf(Store store, Guid userId)
        {
            store.NewsAnswers.TryAdd(userId, new List<NewsItemAnswer>());
            return store.NewsAnswers[userId];
        }

        static NewsGameUserObject NewsGameOf(Store store, Guid userId)
        {
            if (!store.NewsGames.ContainsKey(userId))
            {
                store.NewsGames[userId] = Store.Copy(store.NewUser.NewsGame);
            }
            return store.NewsGames[userId];
        }
    }
}
