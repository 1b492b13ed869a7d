/*
 * Declares analytics enumerations; the two tracking enums list identical members in identical
 * order, so each event name has the same implicit value in both.
 */
namespace Think.Analytics
{
	/// <summary>
	/// Implicit values: Scroller 0, Search 1, Favorites 2.
	/// </summary>
	public enum CardInteractionValues { Scroller, Search, Favorites }
	public enum LoginAndRegisterTrackingEvents
	{
		/// <summary>
		/// Values run from MatchReceived 0 to ChallengeRequestNullOrBadMatch 17.
		/// </summary>
		MatchReceived,
		AppClosed,
		AppOpened,
		ConnectionLost,
		ConnectionRegained,
		OpponentCameOnline,
		ChallengeDelivered,
		OpponentAccepted,
		RequesterCancelled,
		OpponentDeclined,
		ChallengeTimedOut,
		RereivedMatchWasNull,
		CurrentCreateRequestNull,
		SignalRRequestFaulted,
		SignalRRequestUncompleted,
		SignalRRequestException,
		SignalRRequestErrorUnknown,
		ChallengeRequestNullOrBadMatch
	}
	public enum MatchRequestTrackingEvents
	{
		MatchReceived,
		AppClosed,
		AppOpened,
		ConnectionLost,
		ConnectionRegained,
		OpponentCameOnline,
		ChallengeDelivered,
		OpponentAccepted,
		RequesterCancelled,
		OpponentDeclined,
		ChallengeTimedOut,
		RereivedMatchWasNull,
		CurrentCreateRequestNull,
		SignalRRequestFaulted,
		SignalRRequestUncompleted,
		SignalRRequestException,
		SignalRRequestErrorUnknown,
		ChallengeRequestNullOrBadMatch
	}
}
