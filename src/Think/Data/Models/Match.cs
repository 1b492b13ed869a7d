/*
 * Runs a two-player quiz football match. The full constructor copies both users' details, resolves
 * a kit clash, stores the questions and up to three mission ids per side, loads both squads and
 * gives the ball to a random goalkeeper. SubmitMove records one move per question and moves the
 * ball by writing State.InPossession, which InPossession reads back. Goals, minutes played, the
 * finished flag and winnings are not stored; each is recomputed from Moves and Lifelines when
 * read. MatchMission is a plain data holder.
 */
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Timers;

namespace Think.Data.Models {
	public class Match {
		/// <summary>
		/// Starts Moves, Lifelines and Players as empty lists, while Questions and State stay null
		/// until set.
		/// </summary>
		public Match() {
			Moves = new List<Think.Data.Models.Move>();
			Lifelines = new List<LifelineState>();
			Players = new List<Player>();
		}

		/// <summary>
		/// AddPlayers must run before SetRandomStartPossession, because the possession draw filters
		/// the Players list by HomeId and AwayId, and State must already exist to receive the
		/// chosen player.
		/// </summary>
		public Match(
			Guid matchId,
			Guid categoryId,
			Guid languageId,
			User home,
			User away,
			IEnumerable<Question> questions,
			bool isRanked,
			List<Guid> homeMissions,
			List<Guid> awayMissions) : this() {
			
			this.Id = matchId;
			this.CategoryId = categoryId;
			this.LanguageId = languageId;
			this.HomeId = home.Id;
			this.AwayId = away.Id;
			this.HomeTeamName = home.TeamName;
			this.AwayTeamName = away.TeamName;
			this.HomeFirstName = home.FirstName;
			this.AwayFirstName = away.FirstName;
			this.HomeLastName = home.LastName;
			this.AwayLastName = away.LastName;
			this.HomeShirt = home.ShirtHome;
			this.HomeShorts = home.ShortsHome;
			// Kit clash rule: if the away side's away shirt equals the home side's home shirt, the
			// away side wears its own home shirt instead.
			this.AwayShirt = (away.ShirtAway == home.ShirtHome) ? away.ShirtHome : away.ShirtAway;
			// The shorts follow whichever shirt was chosen, so shirt and shorts always come from
			// the same kit.
			this.AwayShorts = (AwayShirt == away.ShirtAway) ? away.ShortsAway : away.ShortsHome;
			this.HomeCountryId = home.CountryId;
			this.AwayCountryId = away.CountryId;
			this.HomeProfilePictureUrl = home.ImageUrl;
			this.AwayProfilePictureUrl = away.ImageUrl;
			this.StadiumName = this.StadiumName;
			this.State = new MatchState(this.Id, this.HomeId, this.AwayId);
			this.Questions = questions.ToList();
			this.StartedOn = DateTime.UtcNow;
			this.IsRanked = isRanked;

			// Mission lists may hold fewer than three ids; unfilled slots stay Guid.Empty and any
			// ids after the third are ignored.
			if (homeMissions.Count > 0) {
				HomeMissionA = homeMissions[0];
			} if (homeMissions.Count > 1) {
				HomeMissionB = homeMissions[1];
			} if (homeMissions.Count > 2) {
				HomeMissionC = homeMissions[2];
			}
			if (awayMissions.Count > 0) {
				AwayMissionA = awayMissions[0];
			}
			if (awayMissions.Count > 1) {
				AwayMissionB = awayMissions[1];
			}
			if (awayMissions.Count > 2) {
				AwayMissionC = awayMissions[2];
			}

			AddPlayers(home, away);
			SetRandomStartPossession(PlayerType.Goalkeeper);
		}

		
		
		public Guid Id { get; set; }
		public Guid CategoryId { get; set; }
		public Guid LanguageId { get; set; }

		public Guid HomeId { get; set; }

		public Guid AwayId { get; set; }

		public string HomeTeamName { get; set; }

		public string AwayTeamName { get; set; }

		public string HomeFirstName { get; set; }

		public string AwayFirstName { get; set; }

		public string HomeLastName { get; set; }

		public string AwayLastName { get; set; }

		public string HomeShirt { get; set; }

		public string HomeShorts { get; set; }

		public string AwayShirt { get; set; }

		public string AwayShorts { get; set; }

		public Guid HomeCountryId { get; set; }

		public Guid AwayCountryId { get; set; }

		public string HomeProfilePictureUrl { get; set; }

		/// <summary>
		/// Derived from the stored relative url on each read and left out of JSON, so only the raw
		/// url is serialized.
		/// </summary>
		[JsonIgnore]
		public string HomeProfilePictureUrlFull {
			get {
				return User.GetImageUrlFull(this.HomeProfilePictureUrl);
			}
		}

		public string AwayProfilePictureUrl { get; set; }

		[JsonIgnore]
		public string AwayProfilePictureUrlFull {
			get {
				return User.GetImageUrlFull(this.AwayProfilePictureUrl);
			}
		}

		public int Price { get; set; }

		public virtual List<Player> Players { get; set; }
		public virtual List<LifelineState> Lifelines { get; set; }
		public virtual MatchState State { get; set; }	

		public virtual string StadiumName { get; set; }

		public virtual DateTime StartedOn { get; set; }

		public virtual DateTime? CompletedOn { get; set; }

		public virtual Guid? ForfeitedBy { get; set; }

		public virtual List<Question> Questions { get; set; }

		public virtual List<Move> Moves { get; set; }

		public virtual bool Canceled { get; set; }

		public bool IsRanked { get; set; }

		public Guid HomeMissionA {get; set;}

        public Guid HomeMissionB { get; set; }

        public Guid HomeMissionC { get; set; }

        public Guid AwayMissionA { get; set; }

        public Guid AwayMissionB { get; set; }

        public Guid AwayMissionC { get; set; }

        /// <summary>
        /// Once set, SetRandomStartPossession restores this player instead of drawing again, so
        /// repeated calls give the same kickoff.
        /// </summary>
        public Guid StartingPlayer { get; set; }
        
        /// <summary>
        /// Replaces any existing list with the home squad followed by the away squad; the two sides
        /// are told apart later only by Player.UserId.
        /// </summary>
        public void AddPlayers(User home, User away) {
			this.Players = new List<Player>();
			this.Players.AddRange(home.Squad);
			this.Players.AddRange(away.Squad);
		}

		/// <summary>
		/// Draws a coin flip: a value above 0.5 picks the home side and anything else, including
		/// exactly 0.5, picks the away side; the result is recorded in StartingPlayer.
		/// </summary>
		public void SetRandomStartPossession(PlayerType type) {

			if (StartingPlayer != Guid.Empty) {
				State.InPossession = StartingPlayer;
				return;
			}

			double rand = new Random().NextDouble();

			if (rand > 0.5) {
				SetRandomPossessionFromType(HomePlayers, type);
			} else {
				SetRandomPossessionFromType(AwayPlayers, type);
			}
			StartingPlayer = State.InPossession;
		}

		/// <summary>
		/// Scales answered questions onto a 96-minute match and truncates, e.g. 6 moves of 12
		/// questions gives 6 / 12 * 96 = 48.
		/// </summary>
		public int MinutesPlayed {
			get {
				if (this.Moves != null && this.Moves.Count > 0) {
					return (int)((float)this.Moves.Count / (float)this.Questions.Count * 96);
				}
				return 0;
			}
		}

		public IEnumerable<Player> HomePlayers {
			get {
				return Players.Where(x => x.UserId == this.HomeId);
			}
		}

		public IEnumerable<Player> AwayPlayers {
			get {
				return Players.Where(x => x.UserId == this.AwayId);
			}
		}

		public int HomeGoals {
			get {
				return this.HomeGoalMoves.Count;
			}
		}

		/// <summary>
		/// A home goal is a home shot answered right by the shooter, unless the opponent used the
		/// block lifeline on that same question. For example, a correct shot on question Q is
		/// cancelled if Lifelines holds a block entry for Q by the OpponentAnswer user.
		/// </summary>
		public List<Move> HomeGoalMoves {
			get {
				if (this.Moves == null) {
					return new List<Move>();
				}

				return this.Moves.FindAll(x => x.UserId == this.HomeId && x.MoveType == MoveType.Shot && x.AnsweredRight(x.UserId) &&
					// test for Bench Warmer:
					!this.Lifelines.Exists(y => y.UsedOnQuestion == x.QuestionId && y.UserId == x.OpponentAnswer.UserId && y.LifelineId == GameConstants.LIFELINE_BLOCK_ID));
			}
		}

		public int AwayGoals {
			get {
				return this.AwayGoalMoves.Count;
			}
		}

		public List<Move> AwayGoalMoves {
			get {
				if (this.Moves == null) {
					return new List<Move>();
				}

				return this.Moves.FindAll(x => x.UserId == this.AwayId && x.MoveType == MoveType.Shot && x.AnsweredRight(x.UserId) &&
					// test for Bench Warmer:
					!this.Lifelines.Exists(y => y.UsedOnQuestion == x.QuestionId && y.UserId == x.OpponentAnswer.UserId && y.LifelineId == GameConstants.LIFELINE_BLOCK_ID));
			}
		}

		/// <summary>
		/// Same goal rule as HomeGoalMoves, narrowed to one move id; false when the id is absent or
		/// Moves is null.
		/// </summary>
		public bool IsMoveHomeGoal(Guid moveId) {

			if (this.Moves == null) {
				return false;
			}

			return this.Moves.Exists(x => x.Id == moveId && x.UserId == this.HomeId && x.MoveType == MoveType.Shot && x.AnsweredRight(x.UserId) &&
				// test for Bench Warmer:
				!this.Lifelines.Exists(y => y.UsedOnQuestion == x.QuestionId && y.UserId == x.OpponentAnswer.UserId && y.LifelineId == GameConstants.LIFELINE_BLOCK_ID));
		}

		public bool IsMoveAwayGoal(Guid moveId) {

			if (this.Moves == null) {
				return false;
			}

			return this.Moves.Exists(x => x.Id == moveId && x.UserId == this.AwayId && x.MoveType == MoveType.Shot && x.AnsweredRight(x.UserId) &&
				// test for Bench Warmer:
				!this.Lifelines.Exists(y => y.UsedOnQuestion == x.QuestionId && y.UserId == x.OpponentAnswer.UserId && y.LifelineId == GameConstants.LIFELINE_BLOCK_ID));
		}

		

		/// <summary>
		/// Applies the goal rule to either side, without checking which user made the move.
		/// </summary>
		public bool IsMoveGoal(Guid moveId) {
			if (this.Moves == null) {
				return false;
			}

			return this.Moves.Exists(x => x.Id == moveId && x.MoveType == MoveType.Shot && x.AnsweredRight(x.UserId) &&
				// test for Bench Warmer:
				!this.Lifelines.Exists(y => y.UsedOnQuestion == x.QuestionId && y.UserId == x.OpponentAnswer.UserId && y.LifelineId == GameConstants.LIFELINE_BLOCK_ID));
		}

		/// <summary>
		/// Returns null when the possession id matches no player; SingleOrDefault throws if two
		/// players share that id.
		/// </summary>
		public Player InPossession {
			get {
				return this.Players.SingleOrDefault(x => x.Id == this.State.InPossession);
			}
		}
		
		/// <summary>
		/// Orders by SubmittedOn converted to UTC; null when Moves is null or empty.
		/// </summary>
		public Move LatestMove {
			get {
				return this.Moves != null ? this.Moves.OrderBy(x => x.SubmittedOn.ToUniversalTime()).LastOrDefault() : null;
			}
		}

		/// <summary>
		/// Moves are one per question, so the move count is the index of the next unanswered
		/// question; once all are answered it keeps returning the last one. Questions must not be
		/// empty.
		/// </summary>
		public Question NextQuestion {
			get {
				if (this.Moves.Count < this.Questions.Count) {
					return this.Questions[this.Moves.Count];
				} else {
					return this.Questions[this.Questions.Count - 1];
				}
			}
		}

		/// <summary>
		/// MinutesPlayed reaches 96 once the move count equals the question count, or the match
		/// ends early on a forfeit.
		/// </summary>
		public bool IsFinished {
			get {
				return this.MinutesPlayed >= 96 || this.ForfeitedBy != null;
			}
		}

		public Move CreateMove(Guid userId, Guid fromPlayerStateId, double precision) {
			return new Move(this, userId, fromPlayerStateId, precision);
		}

		/// <summary>
		/// A second move for the same match and question is ignored silently. Otherwise the move is
		/// stamped and appended, then either possession is worked out and written back to
		/// FinalPlayerId, or a preset FinalPlayerId is applied directly.
		/// </summary>
		public void SubmitMove(Move move) {
			if (this.Moves == null) {
				this.Moves = new List<Move>();
			}

			if (!this.Moves.Any(x => x.MatchId == move.MatchId && x.QuestionId == move.QuestionId)) {
				var sourcePlayer = this.Players.SingleOrDefault(x => x.Id == move.SourcePlayerId);

				move.SubmittedOn = DateTime.UtcNow;
				this.Moves.Add(move);

				if (move.FinalPlayerId == null) {
					FindNewPossession(move); 
					move.FinalPlayerId = InPossession.Id;
				} else {
					this.SetPossession(move.FinalPlayerId.Value);
				}
			}
		}

		public void SetPossession(Guid playerStateId) {
			this.State.InPossession = playerStateId;
		}

		/// <summary>
		/// Keeps starters whose Position value lies in the five values from the PlayerType's number
		/// upward and below Sub1, shuffles them with random Guids and takes the first; with no
		/// match, reading Id on null throws.
		/// </summary>
		private void SetRandomPossessionFromType(IEnumerable<Player> players, PlayerType type) {
			this.State.InPossession = players
				.Where(x => (int)x.Position >= (int)type && (int)x.Position < (int)type + 5 && x.Position < Position.Sub1)
				.OrderBy(x => Guid.NewGuid())
				.FirstOrDefault().Id;
		}

		/// <summary>
		/// Four outcomes: a correct shot gives the ball to TargetPlayerId, which must then be set;
		/// a shot the opponent answered right sends it to the opposing side, in the band opposite
		/// the target player's type; a shot nobody answered right keeps it on the shooter's side in
		/// the shooter's band; a pass always hands it to the opposing side's goalkeeper band.
		/// </summary>
		private void FindNewPossession(Move move) {
			var sourcePlayer = this.Players.SingleOrDefault(x => x.Id == move.SourcePlayerId);
			var targetPlayers = move.UserId == this.HomeId ? this.HomePlayers : this.AwayPlayers;

			if (move.MoveType == MoveType.Shot) {
				// Correct answer, shot is GOAL
				if (move.AnsweredRight(move.UserId)) {
					targetPlayers = move.UserId == this.HomeId ? this.HomePlayers : this.AwayPlayers;
					this.SetPossession(move.TargetPlayerId.Value);
				}
				// Incorrect answer, shot is MISS
				else if (move.AnsweredRight(move.OpponentAnswer.UserId)) {
					targetPlayers = move.UserId == this.HomeId ? this.AwayPlayers : this.HomePlayers;
					var opponentPlayer = this.Players.SingleOrDefault(x => x.Id == move.TargetPlayerId);
					this.SetRandomPossessionFromType(targetPlayers, FindOppositePlayerType(opponentPlayer.Type));
				}
				// NO answer, shot is MISS
				else {
					targetPlayers = move.UserId == this.HomeId ? this.HomePlayers : this.AwayPlayers;
					this.SetRandomPossessionFromType(targetPlayers, sourcePlayer.Type);
				}
			} 
			// Pass Move
			else {
				targetPlayers = move.UserId == this.HomeId ? this.AwayPlayers : this.HomePlayers;
				this.SetRandomPossessionFromType(targetPlayers, PlayerType.Goalkeeper);
			}
		}

		/// <summary>
		/// Goalkeeper and Defender map to Striker, Midfielder maps to itself, and every other type
		/// maps to Defender.
		/// </summary>
		public PlayerType FindOppositePlayerType(PlayerType otherType) {
			if (otherType == PlayerType.Goalkeeper) {
				return PlayerType.Striker;
			} else if (otherType == PlayerType.Defender) {
				return PlayerType.Striker;
			} else if (otherType == PlayerType.Midfielder) {
				return PlayerType.Midfielder;
			}
			return PlayerType.Defender;
		}

		/// <summary>
		/// Ids not found among Players are skipped; matching players have their Position changed in
		/// place.
		/// </summary>
		public void SubmitLineup(Dictionary<Guid, Position> lineup) {
			foreach (var ps_id in lineup.Keys) {
				if (this.Players.FirstOrDefault(x => x.Id == ps_id) != null) {
					this.Players.FirstOrDefault(x => x.Id == ps_id).Position = lineup[ps_id];
				}
			}
		}

		/// <summary>
		/// Any forfeit drops the 600 match bonus and scales result bonuses by moves made over 12.
		/// isVictory is true only when this user is the forfeiter, and then every result bonus is
		/// skipped. Example, no forfeit and home wins 2-0: 600 + 900 + 300 = 1800, plus the
		/// per-move amounts.
		/// </summary>
		public long CalculateWinnings(Guid user) {
			float winnings = 0;
			bool giveUp = this.ForfeitedBy != null;
			bool isVictory = this.ForfeitedBy != null ? (this.ForfeitedBy.Value == user) : false;

			bool isHome = this.HomeId == user;

			int matchBonus = 600;
			int victoryBonus = 900;
			int drawBonus = 450;
			int noGoalsBonus = 300;
			int rightAnswerBonus = 90;
			int answerSpeedMin = 2;
			int answerSpeedMax = 30;

			if (!giveUp) {
				winnings += matchBonus;
			}

			if (!isVictory) {
				if ((isHome && this.HomeGoals > this.AwayGoals) || (!isHome && this.HomeGoals < this.AwayGoals)) {
					// Forfeit scaling example: after 6 moves a win earns 900 * 6 / 12 = 450.
					winnings += (!giveUp ? victoryBonus : (victoryBonus * ((float)this.Moves.Count / 12)));
				}
			}

			if (!isVictory && this.HomeGoals == this.AwayGoals) {
				winnings += (!giveUp ? drawBonus : (drawBonus * ((float)this.Moves.Count / 12)));
			}
			if (!isVictory) {
				if ((isHome ? this.AwayGoals : this.HomeGoals) == 0) {
					winnings += (!giveUp ? noGoalsBonus : (noGoalsBonus * ((float)this.Moves.Count / 12)));
				}
			}

			foreach (var move in this.Moves) {

				// RIGHT ANSWERS
				if (move.AnsweredRight(user)) {

					winnings += rightAnswerBonus;
				}

				// multiplier = 31 - 14 / (9 * TimeUsed), clamped to 2..30. TimeUsed 1 gives 29.44;
				// TimeUsed 0.05 gives about -0.1, raised to 2; large values approach 31 and are
				// cut to 30. Zero gives negative infinity, which becomes 2.
				if (move.Answer != null) {
					// ANSWER SPEED
					
					float multiplier = (-14f / (9 * move.Answer.TimeUsed)) + 31;
					
					if (multiplier < answerSpeedMin) {
						multiplier = answerSpeedMin;
					} if (multiplier > answerSpeedMax) {
						multiplier = answerSpeedMax;
					}

					winnings += multiplier;
				}
			}
			
			// The float total is truncated to int before being widened to long.
			return (int)winnings;
		}
	}

	/// <summary>
	/// Plain settable properties; this class has no logic of its own.
	/// </summary>
	public class MatchMission {
		public MatchMission() {

		}

		public Guid Id { get; set; }
		public string Title { get; set; }
		public string Description { get; set; }
		public int CashMultiplier { get; set; }
		public int CashBonus { get; set; }
		public bool Active { get; set; }
		public bool Archived { get; set; }
		public int Probability { get; set; }
		public string AvailableLanguages { get; set; }
		public int Group { get; set; }
		public string Icon { get; set; }
	}
}
