// Stand-in of the game's own server (which cannot be had): friends, friend requests, mini-game
// challenges and highscores.
using System;
using System.Collections.Generic;
using System.Linq;
using Think.Common;
using Think.Data.Models;

namespace GameServer
{
    /// <summary>
    /// The friends/, minigame-challenges/ and minigamehighscores/ routes.
    /// </summary>
    static class SocialRoutes
    {
        /// <summary>
        /// How long a mini-game challenge waits for its answer.
        /// </summary>
        const int CHALLENGE_DAYS = 7;

        public static void Add(Dictionary<string, Func<Call, object>> routes)
        {
            // The user's friends, then the requests to and from the user.
            routes["friends/GetFriends"] = c =>
            {
                var me = c.Me.Id;
                return c.Store.FriendIds(me).Select(x => FriendOf(c.Store, x, FriendState.FRIENDS))
                    .Concat(c.Store.FriendRequests.Where(x => x[1] == me).Select(x => FriendOf(c.Store, x[0], FriendState.INCOMING)))
                    .Concat(c.Store.FriendRequests.Where(x => x[0] == me).Select(x => FriendOf(c.Store, x[1], FriendState.SENT))).ToList();
            };
            // Players (not the bot) whose name or team name holds the query.
            routes["friends/FindFriends"] = c =>
            {
                var query = (c.Get<string>("q") ?? string.Empty).ToLower();
                return c.Store.Users.Where(x => x.Id != c.Me.Id && x.Id != c.Store.BotUserId && (x.FullName + " " + x.TeamName).ToLower().Contains(query)).Take(20)
                    .Select(x => new FriendSearch { UserId = x.Id, FirstName = x.FirstName, LastName = x.LastName, TeamName = x.TeamName, ImageUrl = x.ImageUrl, Verified = x.Verified }).ToList();
            };
            // Sends a request: the receiver gets a notification item and a push.
            routes["friends/FriendRequest"] = c =>
            {
                var me = c.Me;
                var receiver = c.Store.UserById(c.Get<Guid>("userId"));
                if (receiver == null || receiver.Id == me.Id || receiver.Id == c.Store.BotUserId || c.Store.AreFriends(me.Id, receiver.Id) || RequestOf(c.Store, receiver.Id, me.Id) != null)
                {
                    return false;
                }
                if (RequestOf(c.Store, me.Id, receiver.Id) == null)
                {
                    c.Store.FriendRequests.Add(new[] { me.Id, receiver.Id });
                    c.Store.Notify(receiver, me, NotificationItem.NotificationItemType.FriendRequest, "NOTIFICATION_FRIEND_REQUEST", me.Id.ToString(), me.FullName);
                    c.Push(receiver.Id, "FriendRequestRecieved", FriendOf(c.Store, me.Id, FriendState.INCOMING));
                }
                return true;
            };
            routes["friends/AcceptFriendRequest"] = c => Answer(c, c.Get<Guid>("userId"), true);
            routes["friends/RejectFriendRequest"] = c => Answer(c, c.Get<Guid>("userId"), false);

            // The user's open challenges, sent and received.
            routes["minigame-challenges/GetIncompletedChallengesForUser"] = c =>
                c.Store.MiniGameChallenges.Where(x => (x.ChallengerId == c.Me.Id || x.ReceiverId == c.Me.Id) && !x.IsCompleted && x.ExpirationDate > DateTime.UtcNow).ToList();
            routes["minigame-challenges/GetUserCompletedChallengesForMiniGame"] = c =>
                c.Store.MiniGameChallenges.Where(x => (x.ChallengerId == c.Me.Id || x.ReceiverId == c.Me.Id) && x.IsCompleted && x.MiniGameId == c.Get<Guid>("miniGameId")).ToList();
            // Challenges a friend with the user's score; the friend gets a notification item.
            routes["minigame-challenges/Challenge"] = c =>
            {
                var me = c.Me;
                var challenge = c.Get<MiniGameChallenge>("challenge");
                var game = c.Store.MiniGames.Find(x => x.Id == challenge.MiniGameId);
                var receiver = c.Store.UserById(challenge.ReceiverId);
                if (game == null || receiver == null || !c.Store.AreFriends(me.Id, receiver.Id))
                {
                    return false;
                }
                challenge.ChallengerId = me.Id;
                challenge.ChallengeDate = DateTime.UtcNow;
                challenge.ExpirationDate = challenge.ChallengeDate.AddDays(CHALLENGE_DAYS);
                challenge.CompletionDate = default(DateTime);
                c.Store.MiniGameChallenges.Add(challenge);
                c.Store.Notify(receiver, me, NotificationItem.NotificationItemType.MiniGameChallenge, "NOTIFICATION_MINIGAME_CHALLENGE", game.Id.ToString(), me.FullName, challenge.ChallengerScore);
                return true;
            };
            // The challenged user's score settles the challenge.
            routes["minigame-challenges/ChallengeResponse"] = c =>
            {
                var reply = c.Get<MiniGameChallenge>("challenge");
                var challenge = c.Store.MiniGameChallenges.Find(x => x.MiniGameId == reply.MiniGameId && x.ChallengerId == reply.ChallengerId && x.ReceiverId == c.Me.Id && !x.IsCompleted);
                if (challenge == null)
                {
                    return false;
                }
                challenge.ReceiverScore = reply.ReceiverScore;
                challenge.CompletionDate = DateTime.UtcNow;
                return true;
            };

            // This and last week's rankings of every mini game.
            routes["minigamehighscores/GetHighscores"] = c => WeekRanking(c.Store, null, 0).Concat(WeekRanking(c.Store, null, 1)).ToList();
            routes["minigamehighscores/GetHighscoresFromWeek"] = c => WeekRanking(c.Store, c.Get<Guid>("miniGameId"), c.Get<int>("week"));
            // Keeps the score; true when it beats the user's best of this week.
            routes["minigamehighscores/SetHighscore"] = c =>
            {
                var gameId = c.Get<Guid>("miniGameId");
                var score = c.Get<int>("score");
                var monday = DateTimeExtension.LastMonday(DateTime.UtcNow);
                var best = c.Store.Scores.Where(x => x.MiniGameId == gameId && x.UserId == c.Me.Id && x.MadeOn >= monday).Select(x => x.Score).DefaultIfEmpty(0).Max();
                c.Store.Scores.Add(new MiniGameHighscore { MiniGameId = gameId, UserId = c.Me.Id, Score = score, MadeOn = DateTime.UtcNow });
                return score > best;
            };
        }

        static Guid[] RequestOf(Store store, Guid sender, Guid receiver)
        {
            return store.FriendRequests.Find(x => x[0] == sender && x[1] == receiver);
        }

        /// <summary>
        /// The answer to a request from the sender: accepted makes them friends. The request's
        /// notification item shows the action and the sender is told.
        /// </summary>
        static object Answer(Call c, Guid sender, bool accept)
        {
            var me = c.Me;
            var request = RequestOf(c.Store, sender, me.Id);
            if (request == null)
            {
                return false;
            }
            c.Store.FriendRequests.Remove(request);
            if (accept)
            {
                c.Store.Friendships.Add(new[] { sender, me.Id });
            }
            foreach (var item in c.Store.NotificationsOf(me.Id).Where(x => x.Type == NotificationItem.NotificationItemType.FriendRequest && x.SenderId == sender))
            {
                item.ActionTaken = accept ? NotificationItem.NotificationItemAction.Accept : NotificationItem.NotificationItemAction.Reject;
            }
            c.Push(sender, "FriendRequestAnswered", FriendOf(c.Store, me.Id, accept ? FriendState.FRIENDS : FriendState.STRANGER));
            return true;
        }

        /// <summary>
        /// A user as a friend entry, with its online state from the hub.
        /// </summary>
        static Friend FriendOf(Store store, Guid userId, FriendState state)
        {
            var user = store.UserById(userId);
            int connections;
            DateTime lastSeen;
            store.Connections.TryGetValue(userId, out connections);
            store.LastSeen.TryGetValue(userId, out lastSeen);
            return new Friend
            {
                State = state,
                FriendId = user.Id,
                FirstName = user.FirstName,
                LastName = user.LastName,
                TeamName = user.TeamName,
                CountryId = user.CountryId,
                Verified = user.Verified,
                ImageUrl = user.ImageUrl,
                Online = connections > 0,
                LastOnline = lastSeen
            };
        }

        /// <summary>
        /// Each user's best score of the week (0 this week, 1 last week, …) per mini game, ranked
        /// from the highest.
        /// </summary>
        static List<MiniGameHighscore> WeekRanking(Store store, Guid? gameId, int week)
        {
            var start = DateTimeExtension.LastMonday(DateTime.UtcNow).AddDays(-7 * week);
            return store.Scores.Where(x => (gameId == null || x.MiniGameId == gameId) && x.MadeOn >= start && x.MadeOn < start.AddDays(7))
                .GroupBy(x => new { x.MiniGameId, x.UserId }).Select(x => x.OrderByDescending(s => s.Score).First())
                .GroupBy(x => x.MiniGameId).SelectMany(x => x.OrderByDescending(s => s.Score).Select((s, i) => Named(store, s, i + 1))).ToList();
        }

        static MiniGameHighscore Named(Store store, MiniGameHighscore score, int rank)
        {
            var user = store.UserById(score.UserId);
            return new MiniGameHighscore { MiniGameId = score.MiniGameId, UserId = user.Id, Score = score.Score, MadeOn = score.MadeOn, Rank = rank, FullName = user.FullName, IsVerified = user.Verified, ImageUrl = user.ImageUrl };
        }
    }
}
