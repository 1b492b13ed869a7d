/*
 * Runs a computer opponent for the away side of a match. Init sets the bot's accuracy from stored
 * answer statistics and subscribes to drag and question-highlight events, and DisableBot undoes
 * both. Bot_SubmitReadyFor is the entry point: after a short delay on the match clock,
 * CR_MatchStateUpdated raises a MatchState built here, and BotMatchStateUpdated reacts to the
 * resulting client state by starting BotMove or handing out lifelines. BotAnswer starts when the
 * question animation ends and passes the chosen answer to CR_ActuallyAnswer. Coroutine handles and
 * the _usedLifeline flags are the state these methods share.
 */
using System;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using Think.Data.Models;
using Random = System.Random;

/// <summary>
/// All bot actions run as coroutines on this singleton, so the StopAllCoroutines calls in
/// DisableBot, Bot_ForfeitMatch and the Finished/Forfeited branch cancel every pending move, answer
/// and lifeline in one step.
/// </summary>
public class MatchBot : Singleton<MatchBot> {

	public static event Action<Match> MatchFinished; 

	/// <summary>
	/// Static events through which the bot hands its actions to listeners; those raised here use ?.
	/// so nothing happens when nobody is subscribed.
	/// </summary>
	public static event Action<float[]> OpponentPlayerDrag;
	public static event Action<string> OpponentPlayerDragSelection;
	public static event Action<string> OpponentPlayerDragDeselection;
	public static event Action<Move> MoveCreated;
	public static event Action<Answer> AnswerSubmitted;
	public static event Action<LifelineState> ReceivedLifeline;
	public static event Action<LifelineState> UseLifeline;
	public static event Action<MatchState> ClientStateSubmitted;
	public static event Action<string[]> MatchForfeitedByUser;

	public static event Action<List<Player>> LineupSubmitted;
	public static event Action<MatchState> MatchStateUpdated;

	public static event Action<Guid> TeamBoosted;

	/// <summary>
	/// A fresh behaviour is created on every call, but the difficulty is recomputed only for a new
	/// match id, so calling Init again for the same match keeps the earlier percentages. Each call
	/// adds the three handlers again, so every Init needs a matching DisableBot.
	/// </summary>
	public void Init(Guid matchId) {
		behaviour = new MatchBotBehaviour();

		if(_matchId != matchId) {
			// Only if we're in a new match, adjust difficulty
			AdjustDifficulty();
		}

		// Assigned after the comparison above, so that comparison sees the previous match's id.
		_matchId = matchId;
		if(MatchManager.CurrentMatch != null) {
			// The bot always plays the away side; _botId is the fallback owner id used when
			// CurrentMatch is gone at answer time.
			_botId = MatchManager.CurrentMatch.AwayId;
		} else {
			_botId = Guid.Empty;
			Singleton<ErrorManager>.Instance.SubmitSimpleError("MatchBot:Init() CurrentMatch is null, _botid is set to Guid.Empty", false);
		}

		// Re-raises the opponent drag notifications from PlayerDrag as this class's string-based
		// events.
		PlayerDrag.OpponentPlayerDragSelect += OnBotPlayerDragSelect;
		PlayerDrag.OpponentPlayerDragDeselect += OnBotPlayerDragDeselect;
		MatchHighlight2.AnimQuestionDone += OnHighlight_answerReady;
	}

	/// <summary>
	/// Must run before the bot object is reused, or the static event subscriptions from Init stay
	/// in place.
	/// </summary>
	public void DisableBot() {
		StopAllCoroutines();
		PlayerDrag.OpponentPlayerDragSelect -= OnBotPlayerDragSelect;
		PlayerDrag.OpponentPlayerDragDeselect -= OnBotPlayerDragDeselect;
		MatchHighlight2.AnimQuestionDone -= OnHighlight_answerReady;
	}
	
	private void OnBotPlayerDragSelect(Guid playerStateId) {
		OpponentPlayerDragSelection?.Invoke(playerStateId.ToString());
	}

	private void OnBotPlayerDragDeselect() {
		// A deselection has no player, so Guid.Empty is sent as the id string.
		OpponentPlayerDragDeselection?.Invoke(Guid.Empty.ToString());
	}






	public PrecisionBarUI PrecisionMeter;
	/// <summary>
	/// Set by CheckForNewLifeline and cleared at the end of CR_ReceiveLifeline; while it is set, a
	/// request for Moving is held in CR_WaitForBotChoosing.
	/// </summary>
	private bool BotReceivingLifeline;



	private Guid _matchId = Guid.Empty;
	private Guid _botId = Guid.Empty;

	/// <summary>
	/// Defaults that stay in effect until AdjustDifficulty runs for a match.
	/// </summary>
	private float _answerPercentage = 0.5f;
	private float _missPercentage = 0.15f;
	
	/// <summary>
	/// Matches the bot to the player's own record: category stats win, then global stats, then
	/// fixed defaults. Example: 40 answered, 30 correct, 50 seen in the category gives
	/// _answerPercentage 0.75 and _missPercentage (50-40)/50 = 0.2. With no category data and a
	/// global rate of 0.6, the answer rate is 0.6-0.2 = 0.4, never below 0.25. Mathf.Max(0, …)
	/// turns negative stored counts into zero.
	/// </summary>
	private void AdjustDifficulty() {
		string categoryStr = MatchManager.CurrentMatch.CategoryId.ToString();
		int questionsAnswered = Mathf.Max(0, StorageManager.Load<int>($"questionsAnswered{categoryStr}"));
		int questionsCorrect = Mathf.Max(0, StorageManager.Load<int>($"questionsCorrect{categoryStr}"));
		int questionsHad = Mathf.Max(0, StorageManager.Load<int>($"questionsHad{categoryStr}"));
		
		int questionsAnsweredGlobal = Mathf.Max(0, StorageManager.Load<int>($"questionsAnswered"));
		int questionsCorrectGlobal = Mathf.Max(0, StorageManager.Load<int>($"questionsCorrect"));
		int questionsHadGlobal = Mathf.Max(0, StorageManager.Load<int>($"questionsHad"));

		if (questionsAnswered > 0) {
			_answerPercentage = (questionsCorrect / (float)questionsAnswered);
		}
		else if (questionsAnsweredGlobal > 0) {
			// See if we have a global account we can use
			_answerPercentage = Mathf.Max((questionsCorrectGlobal / (float) questionsAnsweredGlobal) - 0.2f, 0.25f);
		}
		else {
			_answerPercentage = 0.25f;
		}

		if(questionsHad > 0) {
			_missPercentage = (questionsHad - questionsAnswered) / (float)questionsHad;
		}
		else if(questionsHadGlobal > 0) {
			// See if we have a global account we can use
			_missPercentage = (questionsHadGlobal - questionsAnsweredGlobal) / (float)questionsHadGlobal;
		}
		else {
			_missPercentage = 0.15f;
		}
		
		// Integer arithmetic with a divisor of at least 1, so zero answered logs 0% instead of
		// dividing by zero; 30 of 40 logs 75%.
		DebugManager.Log($"MATCHBOT ADJUSTED ---------- correct percentage: {_answerPercentage}, miss percentage: {_missPercentage} (from your average accuracy of {((questionsCorrect * 100 / Math.Max(1, questionsAnswered)).ToString()) }%)");
	}

	/// <summary>
	/// Runs after every state the bot raises. The pending answer, lifeline and move coroutines are
	/// stopped first, so none of them outlives a state change before the switch starts whatever the
	/// new state needs.
	/// </summary>
	private void BotMatchStateUpdated() {
		if(cr_botanswering != null) {
			StopCoroutine(cr_botanswering);
		}
		if(cr_botuselifeline != null) {
			StopCoroutine(cr_botuselifeline);
		}
		if(cr_botmove != null) {
			StopCoroutine(cr_botmove);
		}

		switch (MatchManager.MyClientState) {
			case ClientState.Moving:
				// The reason for doing this here (and not in Mtach) is because
				// you don't receive an event confirming that YOU submitted
				// (because you didn't give server callback)
				Singleton<MatchManager>.Instance.MoveToBeSubmitted = null;
				// The bot moves only when the turn is not the local player's.
				if (!MatchManager.IsMyTurn) {
					if(cr_botmove != null) {
						StopCoroutine(cr_botmove);
					}
					cr_botmove = BotMove();
					StartCoroutine(cr_botmove);
				}
				break;
			case ClientState.Answering:
				break;
			case ClientState.Choosing:
				// Choosing is the point where a lifeline may be awarded after a move.
				CheckForNewLifeline();
				break;
			case ClientState.Ready:
				break;
			case ClientState.Reconnecting:
				break;
			case ClientState.Waiting:
				break;
			case ClientState.Forfeited:
			case ClientState.Finished:
				// Ends every bot coroutine, including any answer or move already under way.
				StopAllCoroutines();
				break;
		}
	}

	/// <summary>
	/// Handles kept so each kind of bot action can be stopped and restarted without touching the
	/// others.
	/// </summary>
	private IEnumerator cr_botanswering;
	private IEnumerator cr_botuselifeline;
	private IEnumerator cr_botmove;

	/// <summary>
	/// Triggered when the question animation finishes; a running answer loop is stopped first so
	/// only one answer is pending per question.
	/// </summary>
	private void OnHighlight_answerReady() {
		if(cr_botanswering != null) {
			StopCoroutine(cr_botanswering);
		}
		cr_botanswering = BotAnswer();
		StartCoroutine(cr_botanswering);
	}

	private MatchBotBehaviour behaviour;

	/// <summary>
	/// Flags raised when a lifeline affects the bot's answer. BotAnswer clears all of them at its
	/// start and consumes each one at most once inside its loop.
	/// </summary>
	private bool _usedLifelinePressure;
	private bool _usedLifelineHardHit;
	private bool _usedLifelineFiftyFifty;
	private bool _usedLifelineTackle;
	private bool _usedLifelineMirror;
	private bool _usedLifelineDarkness;
	private bool _usedLifelineFade;
	private bool _usedLifelineRemoveOne;

	/// <summary>
	/// Called when the home client is ready for newState. A request matching the current HomeState,
	/// or arriving after Finished, is ignored. Moving has four cases: the first move waits 0.5 s;
	/// once 12 or more moves exist the match is submitted and Finished follows; a lifeline being
	/// handed to the bot delays Moving until it arrives; otherwise 0.2 s. Answering and Choosing
	/// follow after 0.2 s, and other states are ignored.
	/// </summary>
	public void Bot_SubmitReadyFor(ClientState newState) {
		DebugManager.Log("BOT ::: SubmitReadyFor:" + newState.ToString());

		if(MatchManager.CurrentMatch.State.HomeState != newState) {
			if(MatchManager.MyClientState == ClientState.Finished) {
				DebugManager.Log("Match is over, no one gets to be ready for anything.");
				return;
			}
			if(newState == ClientState.Moving) {
				if(MatchManager.CurrentMatch.Moves.Count == 0) {
					StartCoroutine(CR_MatchStateUpdated(newState, 0.5f));
				}
				else if(MatchManager.CurrentMatch.Moves.Count >= 12) {
					// The match is submitted at once, and the Finished state is raised 0.2 s
					// later.
					Singleton<MatchManager>.Instance.SubmitMatchAgainstBot();
					StartCoroutine(CR_MatchStateUpdated(ClientState.Finished, 0.2f));
				}
				else if(BotReceivingLifeline) {
					StartCoroutine(CR_WaitForBotChoosing());
				}
				else {
					StartCoroutine(CR_MatchStateUpdated(newState, 0.2f));
				}
			}
			else if(newState == ClientState.Answering) {
				StartCoroutine(CR_MatchStateUpdated(ClientState.Answering, 0.2f));
			}
			else if(newState == ClientState.Choosing) {
				StartCoroutine(CR_MatchStateUpdated(ClientState.Choosing, 0.2f));
			}
		}
	}

	private void CheckForNewLifeline() {
		// LifelineHelper decides from the latest move and the move count who gets a lifeline;
		// Guid.Empty means nobody, and only the away side is handled here.
		Guid playerId = LifelineHelper.NewLifelineReceiver(MatchManager.CurrentMatch.LatestMove, MatchManager.CurrentMatch.Moves.Count);
		if(playerId == Guid.Empty) {
			return;
		}
		else if(playerId == MatchManager.CurrentMatch.AwayId) {
			bool gotLife = LifelineHelper.GetNewLifeline(MatchManager.CurrentMatch.AwayId);
			// Raised before the coroutine starts, so a Moving request during the 2 s delay is held
			// until the lifeline has been delivered.
			BotReceivingLifeline = true;
			StartCoroutine(CR_ReceiveLifeline(2f, gotLife));
		}
	}

	/// <summary>
	/// Polls every frame until the bot's lifeline has been delivered, then schedules the Moving
	/// state as usual.
	/// </summary>
	private IEnumerator CR_WaitForBotChoosing() {
		while(BotReceivingLifeline) {
			yield return null;
		}
		StartCoroutine(CR_MatchStateUpdated(ClientState.Moving, 0.2f));
		yield return null;
	}

	public void Bot_CreateMove() {}
	public void Bot_SubmitAnswer() {}

	public void Bot_ReceivedLifeline(LifelineState state) {
	}

	public void Bot_ReceiveLifeline(Guid lifelineId) {
		// Builds a lifeline state for the local user with the given lifeline id and announces it
		// immediately, with no delay.
		LifelineState state = new LifelineState(lifelineId, MatchManager.CurrentMatch.Id, UserManager.MyUserId, DateTime.UtcNow);

		ReceivedLifeline?.Invoke(state);
	}

	public void Bot_UseLifeline(Guid lifelineStateId, Guid questionId) {
		// Resolves the lifeline state id to its lifeline definition; only Hard Hit and Tackle set
		// a flag here, and BotAnswer turns them into a lower roll and more answer time.
		Lifeline l = Singleton<LifelineManager>.Instance.GetLifeline(MatchManager.CurrentMatch.Lifelines.FirstOrDefault(x => x.Id == lifelineStateId).LifelineId);
		if(l.Id == GameConstants.LIFELINE_HARD_HIT_ID) {
			_usedLifelineHardHit = true;
		}
		if(l.Id == GameConstants.LIFELINE_TACKLE_ID) {
			_usedLifelineTackle = true;
		}
	}


	/// <summary>
	/// The forfeit is recorded against the home player. StopAllCoroutines runs before the new
	/// coroutine is started, so the Forfeited state still arrives 0.2 s after the match has been
	/// submitted.
	/// </summary>
	public void Bot_ForfeitMatch() {
		DebugManager.Log("MatchBot:Bot_ForfeitMatch() match forfeited through MatchBot");
		StopAllCoroutines();
		MatchManager.CurrentMatch.ForfeitedBy = MatchManager.CurrentMatch.HomeId;
		MatchManager.CurrentMatch.CompletedOn = DateTime.UtcNow;
		StartCoroutine(CR_MatchStateUpdated(ClientState.Forfeited, 0.2f));
		Singleton<MatchManager>.Instance.SubmitMatchAgainstBot();
	}

	/// <summary>
	/// Waits on MatchTime.deltaTime, so the delay follows the match clock. The state is built from
	/// scratch with the away side marked Bot and the move count and possession copied from the
	/// current state.
	/// </summary>
	private IEnumerator CR_MatchStateUpdated(ClientState newstate, float time) {
		float timer = 0;
		while(timer < time) {
			timer += MatchTime.deltaTime;
			yield return null;
		}

		MatchState state = new MatchState(MatchManager.CurrentMatch.Id, MatchManager.CurrentMatch.HomeId, MatchManager.CurrentMatch.AwayId);
		state.AwayState = ClientState.Bot;
		state.HomeState = newstate;
		state.MovesCompleted = MatchManager.CurrentMatch.State.MovesCompleted;
		state.InPossession = MatchManager.CurrentMatch.State.InPossession;

		MatchStateUpdated?.Invoke(state);
		// Dispatches on MatchManager.MyClientState, so it runs after subscribers have seen the new
		// state.
		BotMatchStateUpdated();

		yield return null;
	}

	/// <summary>
	/// Without a lifeline the state still goes out, with Guid.Empty as its lifeline id. The flag is
	/// cleared only after the event, so CR_WaitForBotChoosing resumes after delivery.
	/// </summary>
	private IEnumerator CR_ReceiveLifeline(float delay, bool gotLifeline) {
		float timer = 0;
		while(timer < delay) {
			timer += MatchTime.deltaTime;
			yield return null;
		}

		LifelineState state = new LifelineState(Guid.Empty, MatchManager.CurrentMatch.Id, MatchManager.CurrentMatch.AwayId, DateTime.UtcNow);

		if(gotLifeline) {
			Lifeline l = Singleton<LifelineManager>.Instance.GetLifelineRandomForUser(MatchManager.CurrentMatch.AwayId);
			state.LifelineId = l.Id;
		}

		ReceivedLifeline?.Invoke(state);
		BotReceivingLifeline = false;

		yield return null;
	}

	/// <summary>
	/// Waits for the court, pauses 1.5–2.5 s, builds the move, rolls precision and a target, then
	/// drives the drag visualisation. After the aim time it waits up to 2 s for the precision meter
	/// to show the chosen value and then raises MoveCreated.
	/// </summary>
	private IEnumerator BotMove() {
		while(!Singleton<GameCourtManager>.Instance.IsInitialized) {
			yield return null;
		}

		float aimAddition = 1.5f + UnityEngine.Random.value * 1.0f;

		// WaitForSeconds follows Unity's scaled time, not MatchTime. Example: a random value of
		// 0.4 gives a 1.9 s pause.
		yield return new WaitForSeconds(aimAddition);
		
		if(MatchManager.CurrentMatch == null) {
			Singleton<ErrorManager>.Instance.SubmitSimpleError($"MatchBot:BotMove() CurrentMatch is null - stopping coroutine", false);
			yield break;
		}

		if(MatchManager.CurrentMatch.State.InPossession == Guid.Empty) {
			Singleton<ErrorManager>.Instance.SubmitSimpleError($"MatchBot:BotMove() InPossession is Guid.Empty", false);
		}

		// Set up the move here, but submit when value is in visualization
		float precisionRoll = UnityEngine.Random.value;
		// The initial precision is RoundToInt(roll*5), a value from 0 to 5. It is replaced below
		// when someone is in possession.
		Move botMove = MatchManager.CurrentMatch.CreateMove(MatchManager.CurrentMatch.AwayId, MatchManager.CurrentMatch.State.InPossession, Mathf.RoundToInt(precisionRoll * 5));

		float aimTime = behaviour.GetAimTime(aimAddition);
		Player target = behaviour.GetTarget();
		if(target != null) {
			botMove.TargetPlayerId = target.Id;
		}
		else {
			botMove.TargetPlayerId = null;
		}
		// Resolves the target id to the away player; null when the move has no target.
		Player __targetPlayer = botMove.TargetPlayerId != null ? MatchManager.CurrentMatch.AwayPlayers.Where(x => x.Id == botMove.TargetPlayerId.Value).FirstOrDefault() : null;
		
		double difficulty = 1;
		if(MatchManager.CurrentMatch.InPossession != null) {
			// Difficulty depends on the holder's position and the target's position (null with no
			// target), and it scales both the precision roll and the failure and save chances.
			difficulty = PlayerAttributeRules.DifficultyInt(MatchManager.CurrentMatch.InPossession.Position, __targetPlayer?.Position);					
			float roll = behaviour.GetPrecision(precisionRoll, (float) difficulty);
			botMove.Precision = (int)(roll * 5f);
		}
		
		// Example: a roll of 0.85 gives (int)(0.85*5) = 4, which is lowered to 3.
		if(botMove.Precision == 4) {
			botMove.Precision = 3;
		}

		// Bump precision up or down at random/given chance
		if(UnityEngine.Random.value < Singleton<RuleManager>.Instance.GetPercentageBotTimeoutPrecision()) {
			aimTime = MatchView.PossessionTimeLeft;
		}
		else if(IsPrecisionFailed(UnityEngine.Random.value, (float)difficulty)) {
			botMove.Precision = (int)PrecisionType.Failure;
		}
		else if(__targetPlayer == null && IsPrecisionSaved(UnityEngine.Random.value, (float)difficulty)) {
			botMove.Precision = (int)PrecisionType.Saved;
		}
		
		try {
			// Testing overrides are applied last, so they beat every roll above.
			if(Singleton<MatchTesting>.Instance.DoForcePrecision) {
				botMove.Precision = Singleton<MatchTesting>.Instance.ForcePrecision;
			}
			if(Singleton<MatchTesting>.Instance.DoForceAimTarget) {
				Think.Data.Models.Position targetpos = Singleton<MatchTesting>.Instance.ForcedAimTarget;
				// Sub1 as the forced target means no target at all.
				if(targetpos == Think.Data.Models.Position.Sub1) {
					botMove.TargetPlayerId = null;
				}
				else {
					botMove.TargetPlayerId = MatchManager.CurrentMatch.AwayPlayers.Where(x => x.Position == targetpos).FirstOrDefault().Id;
				}
			}
			if(Singleton<MatchTesting>.Instance.FastAiming) {
				aimTime = 2f;
			}
			
			Singleton<GameCourtManager>.Instance.MyPlayerDrag.StartBotDrag(botMove, aimTime);
		}
		catch (Exception e) {
			// When the visualisation cannot start, the move is still raised after the aim time.
			Singleton<ErrorManager>.Instance.SubmitSimpleError($"MatchBot:BotMove() Couldn't StartBotDrag, creating move without visualizing. {e.Message} {e.StackTrace}");
		}

		// The aim time is counted on the match clock.
		float aimTimeCounter = MatchTime.time + aimTime;
		while (MatchTime.time < aimTimeCounter) {
			yield return null;
		}

		float maxWait = 2f;
		// Make it look like the precision bar
		while(maxWait > 0 && botMove != null && (PrecisionMeter.enabled && PrecisionMeter.GetPrecisionValue(false) != botMove.Precision)) {
			maxWait -= Time.deltaTime;
			yield return null;
		}
		
		if(PrecisionMeter.enabled) {
			PrecisionMeter.GetPrecisionValue(true);
		}
		else {
			Singleton<ErrorManager>.Instance.SubmitSimpleError($"MatchBot:BotMove() precisionmeter is not enabled", false);
		}

		if(botMove != null) {
			// The minute is stamped only at submission, after all the waiting above.
			botMove.Minute = MatchTimerBarUI.GetCurrentMinute();
			MoveCreated?.Invoke(botMove);
		}
		else {
			Singleton<ErrorManager>.Instance.SubmitSimpleError($"MatchBot:BotMove() botMove is null - cannot submit a null move", false);
		}

		yield return null;
	}
	
	// The following two functions determine if BotMove will fail precision check or get saved forcefully.
	
	private bool IsPrecisionFailed(float roll, float difficulty) {
		// At difficulty 1 the threshold is the base percentage; otherwise it grows in a straight
		// line. Example: base 0.1, coefficient 0.5, difficulty 3 gives 0.1 + 0.1*2*0.5 = 0.2, so
		// rolls below 0.2 fail. Difficulties below 1 lower the threshold.
		float precfailedpct = Singleton<RuleManager>.Instance.GetPercentageBotPrecisionFailed();
		float precfailedcoef = (float)Singleton<RuleManager>.Instance.BotPrecisionFailed_Coefficient;
		if(difficulty == 1) {
			return roll < precfailedpct;
		}
		else {
			return roll < precfailedpct +  (precfailedpct * (difficulty - 1) * precfailedcoef);
		}
	}
	
	/// <summary>
	/// Same formula as IsPrecisionFailed with the save settings; BotMove uses it only for moves
	/// with no target.
	/// </summary>
	private bool IsPrecisionSaved(float roll, float difficulty) {
		float precsavedpct = Singleton<RuleManager>.Instance.GetPercentageBotPrecisionSaved();
		float precsavedcoef = (float)Singleton<RuleManager>.Instance.BotPrecisionSaved_Coefficient;
		if(difficulty == 1) {
			return roll < precsavedpct;
		}
		else {
			return roll < precsavedpct +  (precsavedpct * (difficulty - 1) * precsavedcoef);
		}
	}

	/// <summary>
	/// Shared with BotUseLifeline, which stops waiting once this reaches zero.
	/// </summary>
	private float answerTime;
	private IEnumerator cr_actuallyanswer;
	/// <summary>
	/// Rolls a value from 1 to 100, sets the answer delay, and may schedule a lifeline. It counts
	/// the delay down while applying lifeline effects, waits out the opponent delay, then submits
	/// either the behaviour's chosen answer or NoAnswer.
	/// </summary>
	private IEnumerator BotAnswer() {

		bool isTimeout = false;

		int answerRoll = new Random().Next(1, 101);

		// Cleared so lifeline effects from an earlier question cannot carry over.
		_usedLifelineHardHit = false;
		_usedLifelineFiftyFifty = false;
		_usedLifelinePressure = false;
		_usedLifelineTackle = false;
		_usedLifelineMirror = false;
		_usedLifelineDarkness = false;
		_usedLifelineFade = false;
		_usedLifelineRemoveOne = false;
		// Default delay used when the match is missing and the behaviour is not consulted.
		answerTime = 8;

		bool botStorageIsNull = false;
		bool matchIsNull = false;
		bool testingIsNull = false;

		if(MatchManager.CurrentMatch == null) {
			Singleton<ErrorManager>.Instance.SubmitSimpleError($"MatchBot:BotAnswer() nullref when setting answerTime, CurrentMatch is null");
			matchIsNull = true;
		}
		if(BotStorageManager.Instance == null) {
			Singleton<ErrorManager>.Instance.SubmitSimpleError($"MatchBot:BotAnswer() nullref when setting answerTime, BotStorageManager.Instance is null");
			botStorageIsNull = true;
		}
		if(MatchTesting.Instance == null) {
			Singleton<ErrorManager>.Instance.SubmitSimpleError($"MatchBot:BotAnswer() nullref when testing for DoForceBotUseLifeline, MatchTesting.Instance is null");
			testingIsNull = true;
		}

		if(!matchIsNull) {
			answerTime = behaviour.GetAnswerTime(!botStorageIsNull);
			
			if(!testingIsNull && Singleton<MatchTesting>.Instance.DoForceBotUseLifeline) {
				if(cr_botuselifeline != null) {
					StopCoroutine(cr_botuselifeline);
				}
				cr_botuselifeline = BotUseLifeline(Singleton<MatchTesting>.Instance.BotUseLifelineAfterSeconds);
				StartCoroutine(cr_botuselifeline);
			}
			else if(UnityEngine.Random.value < 0.8f) {
				if(MatchManager.OppLifelines.Count(x => x.UsedOnQuestion == Guid.Empty) > 0) {
					if(cr_botuselifeline != null) {
						StopCoroutine(cr_botuselifeline);
					}
					cr_botuselifeline = BotUseLifeline(Mathf.Max(answerTime * UnityEngine.Random.value, 1));
					StartCoroutine(cr_botuselifeline);
				}
			}
		}
		
		bool recorded_answer = false;
		// In the tutorial the bot waits until the player has answered and then uses a fixed 2 s
		// delay.
		if(MatchView.IsTutorialMatch) {
			answerTime = 2;
			while(!QuestionOverlay._haveAnswered) {
				yield return null;
			}
		}
		else if(Singleton<MatchTesting>.Instance.AnswerSameTime) {
			answerTime = 0;
		}
		else if(Singleton<MatchTesting>.Instance.DoAnswerAfterSeconds) {
			answerTime = Singleton<MatchTesting>.Instance.AnswerAfterSeconds;
		}
		
		// Counts down until the delay runs out, the player answers with Love, or the opponent's
		// time is used up. Each lifeline effect is applied once: Tackle adds 3 s (capped by time
		// left), Pressure −40 roll, Hard Hit −20, Fifty-Fifty +50, Mirror +8 s and −40, Darkness
		// +2 s, Fade +1.5 s, Remove One +25. The time increases from Mirror, Darkness and Fade
		// stop 0.5 s short of GetOppDelay.
		while (answerTime > 0 && QuestionOverlay.MyAnswer != (int)AnswerChoice.Love && QuestionOverlay.OppTimeLeft > 0) {
			
			if(_usedLifelineTackle) {
				_usedLifelineTackle = false;
				answerTime = Mathf.Clamp(answerTime + 3, 0, QuestionOverlay.OppTimeLeft);
			}
			if(_usedLifelinePressure) {
				_usedLifelinePressure = false;
				answerRoll -= 40;
			}
			if(_usedLifelineHardHit) {
				_usedLifelineHardHit = false;
				answerRoll -= 20;
			}
			if(_usedLifelineFiftyFifty) {
				_usedLifelineFiftyFifty = false;
				answerRoll += 50;
			}
			if(_usedLifelineMirror) {
				_usedLifelineMirror = false;
				answerTime = Mathf.Min(answerTime + 8, QuestionOverlay.GetOppDelay - 0.5f);
				answerRoll -= 40;
			}
			if(_usedLifelineDarkness) {
				_usedLifelineDarkness = false;
				answerTime = Mathf.Min(answerTime + 2, QuestionOverlay.GetOppDelay - 0.5f);
			}
			if(_usedLifelineFade) {
				_usedLifelineFade = false;
				answerTime = Mathf.Min(answerTime + 1.5f, QuestionOverlay.GetOppDelay - 0.5f);
			}
			if(_usedLifelineRemoveOne) {
				_usedLifelineRemoveOne = false;
				answerRoll += 25;
			}

			// No countdown while the question is still being read.
			if(QuestionOverlay.ReadDelay <= 0) {
				answerTime -= MatchTime.deltaTime;
			}

			// Once the player has answered, at most 5 s remain. Example: 7.2 s left becomes 5 s,
			// and this happens only once.
			if(!recorded_answer && QuestionOverlay._haveAnswered) {
				answerTime = Mathf.Clamp(answerTime, 0, 5);
				recorded_answer = true;
			}
			
			yield return null;
		}

		// Polls every 0.3 s until the opponent delay is over.
		while(QuestionOverlay.GetOppDelay > 0 && QuestionOverlay.OppTimeLeft > 0 && QuestionOverlay.MyAnswer != (int)AnswerChoice.Love) {
			yield return new WaitForSeconds(0.3f);
		}

		// The roll, adjusted by lifelines, is compared against _answerPercentage, and the player's
		// current choice is passed along.
		int _a = behaviour.GetFinalAnswer(answerRoll, _answerPercentage, new List<int> { QuestionOverlay.MyAnswer });
		
		bool answeredWithNoErrors = false;

		bool isMoveNull = false;
		bool isMatchNull = false;
		if(Singleton<MatchManager>.Instance.MoveToBeSubmitted == null && MatchManager.CurrentMatch == null) {
			Singleton<ErrorManager>.Instance.SubmitSimpleError($"MatchBot:BotAnswer() getting ready to actually answer, both MoveToBeSubmitted and CurrentMatch are null - they should never be! (matchbot is stuck)");
			isMoveNull = true;
			isMatchNull = true;
		}
		else {
			if(Singleton<MatchManager>.Instance.MoveToBeSubmitted == null) {
				Singleton<ErrorManager>.Instance.SubmitSimpleError($"MatchBot:BotAnswer() getting ready to actually answer, MoveToBeSubmitted is null - it should never be! (matchbot is stuck)");
				isMoveNull = true;
			}
			if(MatchManager.CurrentMatch == null) {
				Singleton<ErrorManager>.Instance.SubmitSimpleError($"MatchBot:BotAnswer() getting ready to actually answer, CurrentMatch is null - it should never be! (matchbot is stuck)");
				isMatchNull = true;
			}
		}

		if(!isMoveNull && !isMatchNull) {
			// A real answer goes out only when the delay is nearly over (at most 0.3 s) and the
			// opponent delay has ended; otherwise the bot waits and sends NoAnswer.
			if(answerTime <= 0.3f && QuestionOverlay.GetOppDelay <= 0) {
				// Genereate a totaltimecounter since we want the bot to answer based on an adjusted amount of time
				float answertotaltimecounter = (int)((20f - QuestionOverlay.OppTimeLeft) * 1000);
				if(QuestionOverlay.MyAnswer == 1 && _a == 1 && UnityEngine.Random.value > 0.5f) {
					answertotaltimecounter -= UnityEngine.Random.value * 30 + 10;
				}
				
				DebugManager.Log($"MatchBot: Submitting answer {_a}(for question {Singleton<MatchManager>.Instance.MoveToBeSubmitted.QuestionId})");
				Answer answer = new Answer(MatchManager.CurrentMatch.AwayId, Singleton<MatchManager>.Instance.MoveToBeSubmitted.Id,
							Singleton<MatchManager>.Instance.MoveToBeSubmitted.QuestionId, (int) answertotaltimecounter, _a);

				if(isTimeout) {
					answer.Choice = (int)AnswerChoice.NoAnswer;
				}
				
				ActuallyAnswer(answer);
				answeredWithNoErrors = true;
			}
			else {
				DebugManager.Log($"MatchBot: Submitting answer 8 (for question {Singleton<MatchManager>.Instance.MoveToBeSubmitted.QuestionId})");
				if(QuestionOverlay.MyAnswer != (int)AnswerChoice.Love) {
					if(QuestionOverlay.GetOppDelay > 0 || answerTime > 0) {
						DebugManager.Log("MatchBot: Waiting for OppDelay or answertime to run out before answering...");
					}
				}
				while(QuestionOverlay.MyAnswer != (int)AnswerChoice.Love && (QuestionOverlay.GetOppDelay > 0 || answerTime > 0)) {
					answerTime -= MatchTime.deltaTime;
					yield return null;
				}
				DebugManager.Log("MatchBot: Submitting answer 8 now.");

				if(MatchManager.CurrentMatch == null) {
					Singleton<ErrorManager>.Instance.SubmitSimpleError($"MatchBot:BotAnswer() getting ready to actually answer, CurrentMatch is null after waiting for answertime");
				}
				else if(Singleton<MatchManager>.Instance.MoveToBeSubmitted == null) {
					Singleton<ErrorManager>.Instance.SubmitSimpleError($"MatchBot:BotAnswer() getting ready to actually answer, MoveToBeSubmitted is null after waiting for answertime");
				}
				else {
					Answer answer = new Answer(MatchManager.CurrentMatch.AwayId, Singleton<MatchManager>.Instance.MoveToBeSubmitted.Id,
						Singleton<MatchManager>.Instance.MoveToBeSubmitted.QuestionId, (int)((20f - QuestionOverlay.OppTimeLeft) * 1000), (int)AnswerChoice.NoAnswer);
					ActuallyAnswer(answer);
					answeredWithNoErrors = true;
				}
			}

			// If something went wrong, we always have to submit an answer.
			if(!answeredWithNoErrors) {
				Answer answer = new Answer(MatchManager.CurrentMatch != null ? MatchManager.CurrentMatch.AwayId : _botId, Singleton<MatchManager>.Instance.MoveToBeSubmitted != null ? Singleton<MatchManager>.Instance.MoveToBeSubmitted.Id : Guid.Empty,
					Singleton<MatchManager>.Instance.MoveToBeSubmitted != null ? Singleton<MatchManager>.Instance.MoveToBeSubmitted.QuestionId : Guid.Empty, (int)((20f - QuestionOverlay.OppTimeLeft) * 1000), (int)AnswerChoice.NoAnswer);
				ActuallyAnswer(answer);
			}
		}

		yield return null;
	}
	
	/// <summary>
	/// Restarts the submission coroutine so only one answer is in flight.
	/// </summary>
	private void ActuallyAnswer(Answer answer) {
		if(cr_actuallyanswer != null) {
			StopCoroutine(cr_actuallyanswer);
		}
		cr_actuallyanswer = CR_ActuallyAnswer(answer);
		StartCoroutine(cr_actuallyanswer);
	}

	/// <summary>
	/// When the answer, match or move is missing, the fallback in SubmitAnswer_nullref is sent
	/// instead. Under AnswerSameTime the bot waits for the player's answer and then 0.15 s. If both
	/// chose 1, the bot's TimeUsed becomes 15–45 below the player's recorded time.
	/// </summary>
	private IEnumerator CR_ActuallyAnswer(Answer answer) {
		
		bool succeeded = true;
		if(answer == null) {
			Singleton<ErrorManager>.Instance.SubmitSimpleError($"MatchBot:CR_ActuallyAnswer() answer input is null");
			succeeded = false;
		}
		if(MatchManager.CurrentMatch == null) {
			Singleton<ErrorManager>.Instance.SubmitSimpleError($"MatchBot:CR_ActuallyAnswer() MatchManager.CurrentMatch is null - not answering!");
			succeeded = false;
		}
		if(Singleton<MatchManager>.Instance.MoveToBeSubmitted == null) {
			Singleton<ErrorManager>.Instance.SubmitSimpleError($"MatchBot:CR_ActuallyAnswer() MatchManager.Instance.MoveToBeSubmitted is null - not answering!");
			succeeded = false;
		}

		if(succeeded) {
			if(MatchTesting.Instance == null) {
				Singleton<ErrorManager>.Instance.SubmitSimpleError($"MatchBot:CR_ActuallyAnswer() MatchTesting.Instance is null");
			}
			bool answeratthesametime = MatchTesting.Instance != null && Singleton<MatchTesting>.Instance.AnswerSameTime;

			Think.Data.Models.Move moveToBeSubmitted = Singleton<MatchManager>.Instance.MoveToBeSubmitted;
			
			while(!QuestionOverlay._haveAnswered && answeratthesametime) {
				yield return null;
			}
			
			if (QuestionOverlay._haveAnswered && answeratthesametime) {
				while(!QuestionOverlay._haveAnswered) {
					yield return null;
				}
				yield return new WaitForSeconds(0.15f);
				if(QuestionOverlay.MyAnswer == 1 && answer.Choice == 1) {

					bool isme = UserManager.MyUserId == moveToBeSubmitted.UserId;
					// The player's recorded answer sits in Answer or OpponentAnswer depending on
					// which user owns the move.
					Answer userAnswer = (UserManager.MyUserId == moveToBeSubmitted.UserId ? moveToBeSubmitted.Answer : moveToBeSubmitted.OpponentAnswer);
					if(UserManager.MyUserId == Guid.Empty) {
						Singleton<ErrorManager>.Instance.SubmitSimpleError($"MatchBot:CR_ActuallyAnswer() UserManager.MyUserId is Guid.Empty");
						answer.TimeUsed += 42;
					}
					else if(userAnswer == null) {
						Singleton<ErrorManager>.Instance.SubmitSimpleError($"MatchBot:CR_ActuallyAnswer() userAnswer is null " + (isme ? "(.Answer)" : "(.OpponentAnswer)"));
						answer.TimeUsed += 42;
					}
					else {
						answer.TimeUsed = userAnswer.TimeUsed - (int) ((UnityEngine.Random.value * 30f) + 15f);
					}
				}
			}
			// A forced test answer replaces the choice just before the event, after every timing
			// change.
			if(MatchTesting.Instance != null && Singleton<MatchTesting>.Instance.ForceAnswer != -1) {
				answer.Choice = Singleton<MatchTesting>.Instance.ForceAnswer;
			}
			AnswerSubmitted?.Invoke(answer);
		}
		else {
			SubmitAnswer_nullref();
		}
	}
	
	private void SubmitAnswer_nullref() {
		// Sends YourTurn as the choice with _botId, but only while both the match and the move
		// still exist; otherwise nothing is sent.
		if(MatchManager.CurrentMatch != null && Singleton<MatchManager>.Instance.MoveToBeSubmitted != null) {
			Answer answer = new Answer(_botId, Singleton<MatchManager>.Instance.MoveToBeSubmitted.Id, Singleton<MatchManager>.Instance.MoveToBeSubmitted.QuestionId, (int)((20f - QuestionOverlay.OppTimeLeft) * 1000), (int)AnswerChoice.YourTurn);
			AnswerSubmitted?.Invoke(answer);
		}
	}
	
	private IEnumerator BotUseLifeline(float useInHowLong) {
		// Stops waiting early when the answer time reaches zero, so the lifeline is never used
		// after the bot's answer.
		while(answerTime > 0 && useInHowLong > 0) {
			useInHowLong -= MatchTime.deltaTime;		
			yield return null;
		}

		bool fatalError = false;
		
		if(MatchView.CurrentMatch == null) {
			Singleton<ErrorManager>.Instance.SubmitSimpleError($"MatchBot:BotUseLifeline() currentmatch is null");
			fatalError = true;
		}
		if(MatchManager.OppLifelines == null) {
			Singleton<ErrorManager>.Instance.SubmitSimpleError($"MatchBot:BotUseLifeline() OppLifelines is null");
			fatalError = true;
		}
		if(MatchView.MoveToBeSubmitted == null) {
			Singleton<ErrorManager>.Instance.SubmitSimpleError($"MatchBot:BotUseLifeline() MoveToBeSubmitted is null");
			fatalError = true;
		}
		
		if(fatalError) {
			yield break;
		}
		
		// Picks a random unused lifeline by ordering on fresh Guids; null when none is left.
		LifelineState theOneToUse = MatchManager.OppLifelines.Where(x => x.UsedOnQuestion == Guid.Empty).OrderBy(x => Guid.NewGuid()).FirstOrDefault();
		
		// LifelineHelper decides from both sides' answer states whether this lifeline may be used
		// right now.
		if(theOneToUse != null && LifelineHelper.IsLifelineUsable(MatchManager.CurrentMatch.AwayId, MatchManager.CurrentMatch.HomeId, theOneToUse, QuestionOverlay._opponentHasAnswered, QuestionOverlay._haveAnswered)) {
			if(theOneToUse.LifelineId == GameConstants.LIFELINE_FIFTY_FIFTY_ID) {
				// Raises the flag that BotAnswer turns into +50 on its answer roll.
				_usedLifelineFiftyFifty = true;
			}
			// Marks the lifeline as used on this question and records the time elapsed,
			// TotalTimeMax minus time left.
			theOneToUse.Use(Singleton<MatchManager>.Instance.MoveToBeSubmitted.QuestionId, (QuestionOverlay.TotalTimeMax - QuestionOverlay.OppTimeLeft));
			UseLifeline?.Invoke(theOneToUse);
		}
	}
}
