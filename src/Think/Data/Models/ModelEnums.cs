/*
 * Declares integer-backed enumerations used by the data models. Most count up implicitly from
 * zero; where values are explicit they leave gaps or encode structure, as in the positions.
 */
namespace Think.Data.Models
{
    public enum ClientState
	{
		/// <summary>
		/// Waiting through Finished take implicit values 0 to 8, so Bot at 10 leaves 9 unused and
		/// None sits apart at 99.
		/// </summary>
		Waiting,
		Ready,
		Moving,
		Answering,
		Choosing,
		Reconnecting,
		Forfeited,
		Halftime,
		Finished,
		Bot = 10,
		None = 99
	}
	public enum ErrorType
	{
		Exception = 1,
		Critical = 2,
		Network = 3,
		Performance = 4,
		Custom = 5
	}
	public enum FriendState
	{
		/// <summary>
		/// By value the states run INCOMING 0, FRIENDS 1, SENT 2, STRANGER 3, BLOCK 4, FOLLOWER 5,
		/// FOLLOWING 6.
		/// </summary>
		BLOCK = 4,
		FRIENDS = 1,
		INCOMING = 0,
		SENT = 2,
		STRANGER = 3,
		FOLLOWER = 5,
		FOLLOWING = 6
	}
	public enum Gender
	{
		Female = 0,
		Male = 1
	}
	public enum GoogleConnectionState
	{
		NoConnection,
		Working,
		Connected
	}
	[System.Flags]
	public enum ImageSetting
	{
		/// <summary>
		/// Each member is a single bit (1, 2, 4, 8), so settings combine with |; IsProfileImage |
		/// DontCacheOnClient is 6.
		/// </summary>
		None = 1 << 0,
		DontCacheOnClient = 1 << 1,
		IsProfileImage = 1 << 2,
		IsCarouselImage = 1 << 3
	}
	public enum MiniGameTypes
	{
		OVERorUNDER = 1,
		TRUEorFALSE = 2,
		ELIMINATION = 3,
		NAMESEARCH = 4,
		TALRINO = 5,
		EVRIRA = 6,
		WHOAMI = 7,
		PROPASSES = 8,
		BRADELIO = 9,
		DAILYMATCH = 10,
		CHOICEMIX = 11,
		CLUB = 12,
		VELRAVEL = 13,
		COMPETITION = 14,
		QUICKIE = 15
	}
	public enum MoveType
	{
		Pass = 0,
		Shot = 1,
	}
	/// <summary>
	/// PlayerType enum.
	/// </summary>
	public enum PlayerType
	{
		Goalkeeper = 0,
		Defender = 10,
		Midfielder = 20,
		Striker = 30
	}
    /// <summary>
    /// Position enum.
    /// </summary>
    public enum Position
	{
		Goalkeeper = 0,
		/// <summary>
		/// The tens digit of each Position matches its PlayerType, e.g. CentreBack 12 and Defender
		/// 10; substitutes use 41 to 47.
		/// </summary>
		LeftBack = 11,
		CentreBack = 12,
		RightBack = 13,
		LeftMidfielder = 21,
		CentralMidfielder = 22,
		RightMidfielder = 23,
		LeftForward = 31,
		CentreForward = 32,
		RightForward = 33,
		Sub1 = 41,
		Sub2 = 42,
		Sub3 = 43,
		Sub4 = 44,
		Sub5 = 45,
		Sub6 = 46,
		Sub7 = 47,
	}
	public enum QuizContentType
	{
		None,
		Custom,
		MatchPreview,
		Team,
		Competition
	}
	public enum QuizType
	{
		None,
		Online,
		OneMinuteScore,
		NameHunter,
		Quickie
	}
	public enum SearchResultType
	{
		String,
		Tag,
		User
	}
	public enum StatisticsType
	{
		GENERAL,
		USER,
		CATEGORY
	}
	public enum ThinkPushDataType
	{
		Null,
		/// <summary>
		/// Value 1 is skipped after Null, which takes 0.
		/// </summary>
		OnlineMatchRequest = 2,
		Device = 3,
		CategoryId = 4,
		PushNotificationItem = 5,
		MiniGameId = 6,
	}
	public enum TransactionTypeVirtual
	{
		UNKNOWN,
		IAP,
		IAPFAILED,
		MATCHENTRY,
		MATCHWINNINGS,
		CHALLENGE,
		FREECASH,
		CUSTOMIZATION,
		/// <summary>
		/// This equals the implicit next value, so MATCHMISSIONSHUFFLE is 9.
		/// </summary>
		MATCHREFUND = 8,
		MATCHMISSIONSHUFFLE
	}
	public enum VersionObjectType
	{
		Request,
		UpdateMerge,
		UpdateOverride,
		UpToDate
	}
	public enum ActivityType { Login, Match }
}
