// Stand-in of the game's own server (which cannot be had): the in-memory store that every route
// reads and changes, seeded from the data file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Microsoft.AspNetCore.SignalR;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using Think.Data.Models;

namespace GameServer
{
    /// <summary>
    /// Everything the server holds. The seeded members are the data file's shape; the others are
    /// made while the server runs. Routes use it under its lock.
    /// </summary>
    public class Store
    {
        /// <summary>
        /// Newtonsoft's defaults, except that the models' computed (get-only) members are neither
        /// written nor read (the game cannot read them back, some ask the game's own managers, and
        /// reading one fills the object its getter returns), and that posted dates stay text
        /// until read into a DateTime.
        /// </summary>
        public static readonly JsonSerializerSettings Json = new JsonSerializerSettings { ContractResolver = new SettableMembersOnly(), DateParseHandling = DateParseHandling.None };

        // Seeded from the data file.
        public List<Language> Languages;
        public List<Country> Countries;
        public List<FavoriteClub> FavoriteClubs;
        public List<Division> Divisions;
        public List<Lifeline> Lifelines;
        public List<Category> Categories;
        /// <summary>
        /// Each category's match questions, by category id.
        /// </summary>
        public Dictionary<Guid, List<Question>> Questions;
        public List<MiniGame> MiniGames;
        public Dictionary<string, List<string>> Tags;
        public List<TopicSeed> Topics;
        public List<string> News;
        public List<AppNewsItem> AppNews;
        public List<NewsItem> NewsItems;
        /// <summary>
        /// Where the callers' addresses are.
        /// </summary>
        public List<Location> Locations;
        public NewUserRules NewUser;
        public List<User> Users;
        /// <summary>
        /// The user who plays the away side of bot matches (the game plays it itself).
        /// </summary>
        public Guid BotUserId;
        /// <summary>
        /// Sign-in tokens and their users (the seeded users have fixed ones).
        /// </summary>
        public Dictionary<string, Guid> Tokens;
        /// <summary>
        /// Pairs of friends.
        /// </summary>
        public List<Guid[]> Friendships;
        public Dictionary<Guid, List<Guid>> FollowedTopics = new Dictionary<Guid, List<Guid>>();
        public Dictionary<Guid, List<NotificationItem>> Notifications = new Dictionary<Guid, List<NotificationItem>>();
        public Dictionary<Guid, List<NewsItemAnswer>> NewsAnswers = new Dictionary<Guid, List<NewsItemAnswer>>();
        public Dictionary<Guid, NewsGameUserObject> NewsGames = new Dictionary<Guid, NewsGameUserObject>();
        public List<Activity> Activities = new List<Activity>();
        public List<MiniGameChallenge> MiniGameChallenges = new List<MiniGameChallenge>();
        public List<HighscoreSeed> Highscores = new List<HighscoreSeed>();

        // Made while the server runs.
        public IHubContext<GameHub> Hub;
        public List<MiniGameHighscore> Scores;
        /// <summary>
        /// Install id to its guest user.
        /// </summary>
        public Dictionary<Guid, Guid> Installs = new Dictionary<Guid, Guid>();
        /// <summary>
        /// Friend requests waiting for an answer: sender, receiver.
        /// </summary>
        public List<Guid[]> FriendRequests = new List<Guid[]>();
        public Dictionary<Guid, Match> Matches = new Dictionary<Guid, Match>();
        /// <summary>
        /// Random match requests and challenges held, by request id, with the pings each had.
        /// </summary>
        public Dictionary<Guid, MatchRequest> Requests = new Dictionary<Guid, MatchRequest>();
        public Dictionary<Guid, int> RequestPings = new Dictionary<Guid, int>();
        public Dictionary<Guid, List<TransactionVirtual>> Transactions = new Dictionary<Guid, List<TransactionVirtual>>();
        /// <summary>
        /// Push devices by install id.
        /// </summary>
        public Dictionary<Guid, Device> Devices = new Dictionary<Guid, Device>();
        public Dictionary<Guid, int> Connections = new Dictionary<Guid, int>();
        public Dictionary<Guid, DateTime> LastSeen = new Dictionary<Guid, DateTime>();
        public Dictionary<string, VersionObject> Versions = new Dictionary<string, VersionObject>();

        readonly Dictionary<object, DateTime> _changedOn = new Dictionary<object, DateTime>();
        readonly DateTime _started = DateTime.UtcNow;

        public Store(string dataFile)
        {
            JsonConvert.PopulateObject(File.ReadAllText(dataFile), this, Json);
            foreach (var user in Users)
            {
                Complete(user);
            }
            foreach (var category in Categories)
            {
                category.Questions = Questions[category.Id].Count;
            }
            // A seeded score counts as made that many weeks before the start.
            Scores = Highscores.Select(x => new MiniGameHighscore { MiniGameId = x.MiniGameId, UserId = x.UserId, Score = x.Score, MadeOn = _started.AddDays(-7 * x.WeeksAgo) }).ToList();
        }

        #region users
        public User UserById(Guid id)
        {
            return Users.Find(x => x.Id == id);
        }

        public User UserOf(string token)
        {
            Guid id;
            return token != null && Tokens.TryGetValue(token, out id) ? UserById(id) : null;
        }

        public string NewToken(User user)
        {
            var token = Guid.NewGuid().ToString("N");
            Tokens[token] = user.Id;
            return token;
        }

        /// <summary>
        /// A guest user by the new-user rules: default names, the first country and language, the
        /// default kits, the welcome notifications.
        /// </summary>
        public User NewGuest()
        {
            var user = new User
            {
                Id = Guid.NewGuid(),
                FirstName = GameConstants.DEFAULT_USER_FIRST_NAME,
                LastName = GameConstants.DEFAULT_USER_LAST_NAME,
                TeamName = string.Format(NewUser.TeamName, Users.Count + 1),
                CountryId = Countries[0].Id,
                LanguageId = Languages[0].Id,
                QuestionLanguages = Languages[0].Id.ToString(),
                ShirtHome = GameConstants.CUSTOMIZATION_SHIRT_HOME_DEFAULT,
                ShortsHome = GameConstants.CUSTOMIZATION_SHORTS_HOME_DEFAULT,
                ShirtAway = GameConstants.CUSTOMIZATION_SHIRT_AWAY_DEFAULT,
                ShortsAway = GameConstants.CUSTOMIZATION_SHORTS_AWAY_DEFAULT,
                ImageUrl = string.Empty
            };
            Complete(user);
            Users.Add(user);
            Notifications[user.Id] = NewUser.Notifications.Select(x => new NotificationItem { Id = Guid.NewGuid(), Type = x.Type, SenderId = x.SenderId, Header = x.Header, Message = x.Message, DataString = x.DataString, ProfileImageUrl = x.ProfileImageUrl, TimeOfCreation = DateTime.UtcNow }).ToList();
            return user;
        }

        /// <summary>
        /// Gives a user what every user has: a squad (positions from the rules, names drawn from
        /// the rules' names), a first season in the lowest division, an economy with the starting
        /// cash and statistics.
        /// </summary>
        void Complete(User user)
        {
            if (user.Squad == null)
            {
                user.Squad = NewUser.SquadPositions.Select((position, i) => new Player { Id = Guid.NewGuid(), UserId = user.Id, Position = position, Squadnumber = i + 1, FirstName = Pick(NewUser.FirstNames), LastName = Pick(NewUser.LastNames) }).ToList();
            }
            if (user.CurrentSeason == null)
            {
                user.CurrentSeason = new Season(user.Id, 1, Divisions.OrderBy(x => x.Index).Last());
            }
            if (user.Economy == null)
            {
                user.Economy = new Economy { Id = Guid.NewGuid(), Cash = NewUser.Cash, Transactions = new List<EconomyTransaction>() };
            }
            if (user.Statistics == null)
            {
                user.Statistics = new Statistics { Opponents = new List<StatisticsFraction>() };
            }
        }

        /// <summary>
        /// A copy of the item, as the game would read it.
        /// </summary>
        public static T Copy<T>(T item)
        {
            return JsonConvert.DeserializeObject<T>(JsonConvert.SerializeObject(item, Json), Json);
        }

        static T Pick<T>(List<T> list)
        {
            return list[Random.Shared.Next(list.Count)];
        }

        public bool AreFriends(Guid a, Guid b)
        {
            return a != b && Friendships.Any(x => x.Contains(a) && x.Contains(b));
        }

        public List<Guid> FriendIds(Guid userId)
        {
            return Friendships.Where(x => x.Contains(userId)).Select(x => x[0] == userId ? x[1] : x[0]).ToList();
        }

        public List<NotificationItem> NotificationsOf(Guid userId)
        {
            Notifications.TryAdd(userId, new List<NotificationItem>());
            return Notifications[userId];
        }

        /// <summary>
        /// A notification item from the sender in the receiver's list: its header and message are
        /// the texts of key_HEADER and key_MESSAGE in the receiver's language, the message filled
        /// with the values.
        /// </summary>
        public void Notify(User receiver, User sender, NotificationItem.NotificationItemType type, string key, string dataString, params object[] values)
        {
            NotificationsOf(receiver.Id).Add(new NotificationItem
            {
                Id = Guid.NewGuid(),
                Type = type,
                SenderId = sender.Id,
                Header = Text(receiver, key + "_HEADER"),
                Message = string.Format(Text(receiver, key + "_MESSAGE"), values),
                DataString = dataString,
                TimeOfCreation = DateTime.UtcNow,
                ProfileImageUrl = sender.ImageUrl
            });
        }

        /// <summary>
        /// The text of a key in the user's language, else in the first language.
        /// </summary>
        public string Text(User user, string key)
        {
            var language = Languages.Find(x => x.Id == user.LanguageId) ?? Languages[0];
            string text;
            return language.Dictionary.TryGetValue(key, out text) ? text : Languages[0].Dictionary[key];
        }
        #endregion

        #region versions
        /// <summary>
        /// The current version of a type of data: overridden at the start, updated at its last
        /// change.
        /// </summary>
        public VersionObject VersionOf(string objectType)
        {
            VersionObject version;
            if (!Versions.TryGetValue(objectType, out version))
            {
                version = new VersionObject { ObjectType = objectType, UpdateTimeStamp = _started, OverrideTimeStamp = _started };
                Versions[objectType] = version;
            }
            return version;
        }

        /// <summary>
        /// An item of version-controlled data changed: its type's version moves on.
        /// </summary>
        public void Changed(object item)
        {
            var now = DateTime.UtcNow;
            _changedOn[item] = now;
            VersionOf(item.GetType().Name).UpdateTimeStamp = now;
        }

        /// <summary>
        /// The items changed after the client's version (all of them when it sent none).
        /// </summary>
        public List<T> ChangedSince<T>(List<T> items, VersionObject clientVersion)
        {
            DateTime changedOn;
            return clientVersion == null ? items : items.Where(x => _changedOn.TryGetValue(x, out changedOn) && changedOn > clientVersion.UpdateTimeStamp).ToList();
        }
        #endregion

        #region matches
        /// <summary>
        /// A match in the category, the home user against the away user (the bot's side plays as
        /// Bot), on 12 of the category's questions, those neither user has had first. Null when the
        /// category has too few questions.
        /// </summary>
        public Match NewMatch(Guid categoryId, Guid languageId, User home, User away, bool isRanked)
        {
            if (!HasMatchQuestions(categoryId))
            {
                return null;
            }
            var questions = Questions[categoryId];
            var had = new HashSet<Guid>(QuestionsHad(home.Id).Concat(QuestionsHad(away.Id)));
            var picked = questions.OrderBy(x => had.Contains(x.Id)).ThenBy(x => Random.Shared.Next()).Take(GameConstants.MOVES_PER_MATCH);

            var match = new Match(Guid.NewGuid(), categoryId, languageId, home, away, picked, isRanked, new List<Guid>(), new List<Guid>());
            // Only the players on the pitch take part: the bot may pass to any player of its side.
            match.Players.RemoveAll(x => x.Position >= Position.Sub1);
            if (away.Id == BotUserId)
            {
                match.State.AwayState = ClientState.Bot;
            }
            Matches[match.Id] = match;
            return match;
        }

        public bool HasMatchQuestions(Guid categoryId)
        {
            return Questions.ContainsKey(categoryId) && Questions[categoryId].Count >= GameConstants.MOVES_PER_MATCH;
        }

        public List<Guid> QuestionsHad(Guid userId)
        {
            return Matches.Values.Where(x => x.HomeId == userId || x.AwayId == userId).SelectMany(x => x.Questions).Select(x => x.Id).Distinct().ToList();
        }

        /// <summary>
        /// The match as the user sees its end.
        /// </summary>
        public MatchResult ResultFor(Match match, Guid userId)
        {
            return new MatchResult
            {
                MatchId = match.Id,
                CategoryId = match.CategoryId,
                LanguageId = match.LanguageId,
                IsRanked = match.IsRanked,
                FinishedOn = match.CompletedOn ?? DateTime.UtcNow,
                HomeUserId = match.HomeId,
                AwayUserId = match.AwayId,
                HomeFirstName = match.HomeFirstName,
                HomeLastName = match.HomeLastName,
                HomeTeamName = match.HomeTeamName,
                AwayFirstName = match.AwayFirstName,
                AwayLastName = match.AwayLastName,
                AwayTeamName = match.AwayTeamName,
                HomeProfileImageURL = match.HomeProfilePictureUrl,
                AwayProfileImageURL = match.AwayProfilePictureUrl,
                HomeScore = match.HomeGoals,
                AwayScore = match.AwayGoals,
                ForfeitedBy = match.ForfeitedBy,
                Winnings = match.CalculateWinnings(userId)
            };
        }
        #endregion
    }

    /// <summary>
    /// How a new user is made.
    /// </summary>
    public class NewUserRules
    {
        /// <summary>
        /// The team name, {0} being the user's number.
        /// </summary>
        public string TeamName;
        public long Cash;
        public List<Position> SquadPositions;
        public List<string> FirstNames;
        public List<string> LastNames;
        public List<NotificationItem> Notifications;
        public NewsGameUserObject NewsGame;
    }

    /// <summary>
    /// A topic with its place in the tree of topics to pick from.
    /// </summary>
    public class TopicSeed : Topic
    {
        public Guid ParentId { get; set; }
    }

    /// <summary>
    /// A seeded mini-game score, made that many weeks before the server started.
    /// </summary>
    public class HighscoreSeed
    {
        public Guid MiniGameId;
        public Guid UserId;
        public int Score;
        public int WeeksAgo;
    }

    /// <summary>
    /// Leaves out the game's get-only (computed) members.
    /// </summary>
    class SettableMembersOnly : DefaultContractResolver
    {
        protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
        {
            var property = base.CreateProperty(member, memberSerialization);
            property.Ignored |= !property.Writable && member.DeclaringType.Assembly == typeof(User).Assembly;
            return property;
        }
    }
}
