// Stand-in of the game's own server (which cannot be had): asking for matches, challenges, the
// steps of a match between two users, and the results.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Think.Data.Models;

namespace GameServer
{
    /// <summary>
    /// The matches/ routes and the in-match lifelines/ routes. A lone random request is paired
    /// with the bot; between two users the server relays each step to the other user.
    /// </summary>
    static class MatchRoutes
    {
        public static void Add(Dictionary<string, Func<Call, object>> routes)
        {
            // Holds a random request, or pairs it with a request that waits for the same category
            // and ranking (the earlier requester at home).
            routes["matches/RequestMatchNew"] = c =>
            {
                var me = c.Me;
                var request = c.Get<MatchRequest>("request");
                if (!c.Store.HasMatchQuestions(request.CategoryId))
                {
                    return new MatchRequestResponse { Accepted = false };
                }
                request.UserId = me.Id;
                request.OpponentId = null;
                request.MatchId = Guid.Empty;
                var waiting = c.Store.Requests.Values.FirstOrDefault(x => x.OpponentId == null && x.MatchId == Guid.Empty && x.UserId != me.Id && x.CategoryId == request.CategoryId && x.IsRanked == request.IsRanked);
                c.Store.Requests[request.Id] = request;
                c.Store.RequestPings[request.Id] = 0;
                if (waiting != null)
                {
                    Pair(c, waiting, request, c.Store.UserById(waiting.UserId), me);
                }
                return new MatchRequestResponse { Accepted = true };
            };
            // True while the request is held. A lone request still waiting after
            // MATCHMAKING_TIMEOUT pings (the client pings once a second, so the wait follows the
            // client's clock) is paired with the bot.
            routes["matches/RandomMatchRequestPing"] = c =>
            {
                var me = c.Me;
                MatchRequest request;
                if (!c.Store.Requests.TryGetValue(c.Get<Guid>("requestId"), out request) || request.UserId != me.Id)
                {
                    return false;
                }
                c.Store.RequestPings[request.Id]++;
                if (request.MatchId == Guid.Empty && c.Store.RequestPings[request.Id] > GameConstants.MATCHMAKING_TIMEOUT)
                {
                    Pair(c, request, null, me, c.Store.UserById(c.Store.BotUserId));
                }
                return true;
            };
            routes["matches/CancelMatchRequest"] = c =>
            {
                var request = c.Get<MatchRequest>("request");
                MatchRequest held;
                return c.Store.Requests.TryGetValue(request.Id, out held) && held.UserId == c.Me.Id && held.MatchId == Guid.Empty && c.Store.Requests.Remove(request.Id);
            };
            routes["matches/ReadyForRequestedMatch"] = c => Of(c, c.Get<Guid>("matchId")) != null && c.Get<bool>("isReady");
            routes["matches/GetMatch"] = c => Of(c, c.Get<Guid>("id"));
            // Before the match tutorial: a bot match at once.
            routes["matches/RequestTutorialMatch"] = c =>
            {
                var request = c.Get<MatchRequest>("request");
                return c.Store.NewMatch(request.CategoryId, request.LanguageId, c.Me, c.Store.UserById(c.Store.BotUserId), request.IsRanked);
            };

            // A challenge goes to a friend only.
            routes["matches/ChallengeFriend"] = c =>
            {
                var me = c.Me;
                var request = c.Get<MatchRequest>("request");
                if (request.OpponentId == null || !c.Store.AreFriends(me.Id, request.OpponentId.Value) || !c.Store.HasMatchQuestions(request.CategoryId))
                {
                    return false;
                }
                request.UserId = me.Id;
                request.MatchId = Guid.Empty;
                c.Store.Requests[request.Id] = request;
                c.Push(request.OpponentId.Value, "ChallengeRequest", request);
                return true;
            };
            // The challenged friend's answer goes to the challenger.
            routes["matches/ChallengeReply"] = c =>
            {
                MatchRequest request;
                if (!c.Store.Requests.TryGetValue(c.Get<MatchRequest>("challenge").Id, out request) || request.OpponentId != c.Me.Id)
                {
                    return false;
                }
                if (c.Get<bool>("reply"))
                {
                    c.Push(request.UserId, "ChallengeAccepted", request);
                }
                else
                {
                    c.Store.Requests.Remove(request.Id);
                    c.Push(request.UserId, "ChallengeCancelled", request.Id.ToString());
                }
                return true;
            };
            // The challenger takes back a challenge not yet made into a match; the friend is told.
            routes["matches/ChallengeCancel"] = c =>
            {
                MatchRequest request;
                if (!c.Store.Requests.TryGetValue(c.Get<MatchRequest>("request").Id, out request) || request.UserId != c.Me.Id || request.MatchId != Guid.Empty)
                {
                    return false;
                }
                c.Store.Requests.Remove(request.Id);
                c.Push(request.OpponentId.Value, "ChallengeCancelled", request.Id.ToString());
                return true;
            };
            // The challenger still wants it: the match is made (the challenger at home).
            routes["matches/ChallengeResponse"] = c =>
            {
                MatchRequest request;
                if (!c.Store.Requests.TryGetValue(c.Get<MatchRequest>("response").Id, out request) || request.UserId != c.Me.Id || request.MatchId != Guid.Empty)
                {
                    return false;
                }
                var match = c.Store.NewMatch(request.CategoryId, request.LanguageId, c.Me, c.Store.UserById(request.OpponentId.Value), request.IsRanked);
                request.MatchId = match.Id;
                c.Push(match.HomeId, "ChallengeMatchCreated", match.Id);
                c.Push(match.AwayId, "ChallengeMatchCreated", match.Id);
                return true;
            };

            // Keeps each side's step; when both are ready for the same one, both are told (after
            // the last move, ready for Moving means Finished).
            routes["matches/ReadyFor"] = c =>
            {
                var match = Of(c, c.Get<Guid>("matchId"));
                if (match == null)
                {
                    return false;
                }
                var state = c.Get<ClientState>("clientState");
                if (match.HomeId == c.Me.Id)
                {
                    match.State.HomeState = state;
                }
                else
                {
                    match.State.AwayState = state;
                }
                if (match.State.HomeState == match.State.AwayState)
                {
                    match.State.MovesCompleted = match.Moves.Count(x => x.Answer != null && x.OpponentAnswer != null);
                    if (state == ClientState.Moving && match.Moves.Count >= GameConstants.MOVES_PER_MATCH)
                    {
                        match.State.HomeState = match.State.AwayState = ClientState.Finished;
                    }
                    c.Push(match.HomeId, "MatchStateUpdated", match.State);
                    c.Push(match.AwayId, "MatchStateUpdated", match.State);
                }
                return true;
            };
            routes["matches/CreateMove"] = c =>
            {
                var move = c.Get<Move>("move");
                var match = Of(c, move.MatchId);
                if (match == null || move.UserId != c.Me.Id || match.Moves.Exists(x => x.QuestionId == move.QuestionId))
                {
                    return false;
                }
                move.SubmittedOn = DateTime.UtcNow;
                match.Moves.Add(move);
                c.Push(Opponent(match, c.Me.Id), "MoveCreated", move);
                return true;
            };
            routes["matches/SubmitAnswer"] = c =>
            {
                var match = Of(c, c.Get<Guid>("matchId"));
                var answer = c.Get<Answer>("answer");
                var move = match == null ? null : match.Moves.Find(x => x.Id == answer.MoveId);
                if (move == null || answer.UserId != c.Me.Id)
                {
                    return false;
                }
                if (answer.UserId == move.UserId)
                {
                    move.Answer = answer;
                }
                else
                {
                    move.OpponentAnswer = answer;
                }
                c.Push(Opponent(match, c.Me.Id), "AnswerSubmitted", answer);
                return true;
            };
            routes["matches/PlayerDrag"] = c =>
            {
                var match = Of(c, c.Get<Guid>("matchId"));
                if (match == null)
                {
                    return false;
                }
                c.Push(Opponent(match, c.Me.Id), "OpponentPlayerDrag", new[] { c.Get<float>("x"), c.Get<float>("y") });
                return true;
            };
            // The other user always hears what the winner of a question got (nothing included).
            routes["lifelines/ReceivedLifeline"] = c =>
            {
                var match = Of(c, c.Get<Guid>("matchId"));
                var state = c.Get<LifelineState>("state");
                if (match == null)
                {
                    return false;
                }
                if (state.LifelineId != Guid.Empty)
                {
                    match.Lifelines.Add(state);
                }
                c.Push(Opponent(match, c.Me.Id), "ReceivedLifeline", state);
                return true;
            };
            routes["lifelines/UseLifeline"] = c =>
            {
                var match = Of(c, c.Get<Guid>("matchId"));
                var state = match == null ? null : match.Lifelines.Find(x => x.Id == c.Get<Guid>("lifelineStateId") && x.UserId == c.Me.Id);
                if (state == null)
                {
                    return null;
                }
                state.Use(c.Get<Guid>("questionId"), c.Get<float>("usedAfter"));
                c.Push(Opponent(match, c.Me.Id), "UsedLifeline", state);
                return state;
            };

            // The caller gives up: both users are told, then the match is settled.
            routes["matches/ForfeitMatch"] = c =>
            {
                var match = Of(c, c.Get<Guid>("matchId"));
                if (match == null || match.CompletedOn != null)
                {
                    return false;
                }
                match.ForfeitedBy = c.Me.Id;
                match.CompletedOn = DateTime.UtcNow;
                match.State.HomeState = match.HomeId == c.Me.Id ? ClientState.Forfeited : ClientState.Finished;
                match.State.AwayState = match.AwayId == c.Me.Id ? ClientState.Forfeited : ClientState.Finished;
                foreach (var userId in new[] { match.HomeId, match.AwayId })
                {
                    c.Push(userId, "MatchForfeited", c.Me.Id.ToString());
                    c.Push(userId, "MatchStateUpdated", match.State);
                    c.Push(userId, "MatchResult", match.Id);
                }
                Settle(c, match);
                return true;
            };
            // The played match as sent (a bot match by its user, a match between users by the
            // home side); the other user hears of the result.
            routes["matches/SubmitMatch"] = c =>
            {
                var played = c.Get<Match>("match");
                var match = Of(c, played.Id);
                if (match == null || (match.State.AwayState != ClientState.Bot && match.HomeId != c.Me.Id))
                {
                    return false;
                }
                if (match.CompletedOn == null)
                {
                    match.Moves = played.Moves;
                    match.Lifelines = played.Lifelines;
                    match.ForfeitedBy = played.ForfeitedBy;
                    match.CompletedOn = played.CompletedOn ?? DateTime.UtcNow;
                    Settle(c, match);
                    if (match.AwayId != c.Store.BotUserId)
                    {
                        c.Push(match.AwayId, "MatchResult", match.Id);
                    }
                }
                return true;
            };
            routes["matches/GetMatchResult"] = c =>
            {
                var match = Of(c, c.Get<Guid>("matchId"));
                return match == null || match.CompletedOn == null ? null : c.Store.ResultFor(match, c.Me.Id);
            };
        }

        /// <summary>
        /// The match, when the caller plays in it.
        /// </summary>
        static Match Of(Call c, Guid matchId)
        {
            Match match;
            return c.Store.Matches.TryGetValue(matchId, out match) && (match.HomeId == c.Me.Id || match.AwayId == c.Me.Id) ? match : null;
        }

        static Guid Opponent(Match match, Guid userId)
        {
            return match.HomeId == userId ? match.AwayId : match.HomeId;
        }

        /// <summary>
        /// Makes the match of the first request's user (home) against the second's, or the bot's
        /// when there is no second request, and tells each user.
        /// </summary>
        static void Pair(Call c, MatchRequest homeRequest, MatchRequest awayRequest, User home, User away)
        {
            var match = c.Store.NewMatch(homeRequest.CategoryId, homeRequest.LanguageId, home, away, homeRequest.IsRanked);
            foreach (var request in new[] { homeRequest, awayRequest }.Where(x => x != null))
            {
                request.MatchId = match.Id;
                c.Push(request.UserId, "MatchupCreated", request);
            }
        }

        /// <summary>
        /// Counts a finished match for each user in it (not the bot): the winnings go to the
        /// economy (the user is told to fetch it), a ranked result to the season, the result to
        /// the statistics against the opponent, and a match to the user's activity and the
        /// category's plays.
        /// </summary>
        static void Settle(Call c, Match match)
        {
            var store = c.Store;
            foreach (var user in new[] { store.UserById(match.HomeId), store.UserById(match.AwayId) }.Where(x => x.Id != store.BotUserId))
            {
                var result = store.ResultFor(match, user.Id);
                if (result.Winnings > 0)
                {
                    user.Economy.Cash += result.Winnings;
                    var transaction = new TransactionVirtual { Id = Guid.NewGuid(), TransactionType = TransactionTypeVirtual.MATCHWINNINGS };
                    user.Economy.LatestTransaction = transaction;
                    store.Transactions.TryAdd(user.Id, new List<TransactionVirtual>());
                    store.Transactions[user.Id].Add(transaction);
                    c.Push(user.Id, "UpdateEconomy", user.Id.ToString());
                }

                if (match.IsRanked)
                {
                    NextSeason(store, user, result);
                }

                var opponentId = Opponent(match, user.Id);
                var statistics = user.Statistics.Opponents.Find(x => x.AssociatedId == opponentId);
                if (statistics == null)
                {
                    statistics = new StatisticsFraction { UserId = user.Id, AssociatedId = opponentId, FractionType = StatisticsType.USER };
                    user.Statistics.Opponents.Add(statistics);
                }
                statistics.IncrementStats(match);

                store.Activities.Add(new Activity
                {
                    Id = Guid.NewGuid(),
                    Type = ActivityType.Match,
                    UserId = user.Id,
                    ActorId = user.Id,
                    TimeOfActivity = match.CompletedOn.Value,
                    ObjectString = JsonConvert.SerializeObject(new ActivityMatch { CategoryId = match.CategoryId }, Store.Json)
                });
            }

            var category = store.Categories.Find(x => x.Id == match.CategoryId);
            category.Plays++;
            store.Changed(category);
        }

        /// <summary>
        /// The result counts in the season (the model's rule); a completed season is followed by
        /// one in the division below when relegated, above when promoted, else the same one.
        /// </summary>
        static void NextSeason(Store store, User user, MatchResult result)
        {
            var season = user.CurrentSeason;
            season.UpdateWithMatchResult(result);
            if (season.IsCompleted)
            {
                var index = season.Relegated ? season.Division + 1 : season.Promoted ? season.Division - 1 : season.Division;
                var division = store.Divisions.Find(x => x.Index == index);
                if (division != null)
                {
                    user.CurrentSeason = new Season(user.Id, season.SeasonNumber + 1, division);
                }
            }
        }
    }
}
