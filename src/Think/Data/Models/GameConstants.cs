/*
 * Holds shared fixed values for the game client: a remote asset root, a request header name, match
 * timing and matchmaking limits, lifeline and language identifiers, default avatar customization
 * asset paths, push payload keys and mini-game limits. Every member is static, so callers read
 * values straight off the class with no instance. The const members are compiled into the code
 * that uses them. The static fields and the Guid properties are read at run time.
 */
using System;

namespace Think.Data.Models {
	public class GameConstants  {
		// Constants
		public const string REMOTE_BLOB_ROOT = "https://gameassets.example/";
		public const string CLIENT_VERSION_REQUEST_HEADER_NAME = "ClientAppVersion";

		public const int 	SCREEN_SLEEP_TIMEOUT = 180;
		
		public const int 	MOVES_PER_MATCH = 12;
		public const float 	MINUTES_PER_MOVE = 8.0f;
		/// <summary>
		/// Written as a literal that equals MOVES_PER_MATCH times MINUTES_PER_MOVE (12 × 8 = 96),
		/// so changing either of those does not update it.
		/// </summary>
		public const float 	MINUTES_PER_MATCH = 96.0f;

		public const int 	MATCHMAKING_TIMEOUT = 5;
		public const int 	MATCHMAKING_TIMEOUT_MATCH_CREATION = 10;
		
		public const float 	MOVE_SAVED_PRECISION = -5;
		public const float 	MOVE_FAILED_PRECISION = -3;
		public const float  MOVE_MAX_ANSWER_TIME = 20.0f;


		public const int NOTIFICATIONITEMS_TO_GET_PER_BATCH = 20;

		public const int CHANGE_PLAYER_ONCE = 50;



		// LIFELINES
		public const float LIFELINE_PAUSE_TIME = 2f;
		public const int LIFELINE_MAX_PER_PLAYER = 3;

		// Timeouts
		public const float LOADING_LANGUAGES_WWW_TIMEOUT = 10f;
		public const float CHECK_VERSION_WWW_TIMEOUT = 10f;
		public const float CHECK_GOOGLE_WWW_TIMEOUT = 10f;
		public const int CHECK_GOOGLE_WWW_TIMEOUT_RETRY = 3;


		// Language ids
		public static Guid LanguageId_ENGLISH {
			// Each Guid property parses a fixed string on every read. Guid is a value type, so
			// every read compares equal, but these cannot serve as const values such as switch
			// case labels.
			get {
				return new Guid("14f241af-384a-4463-bb8b-745fb1c79fd2");
			}
		}

		public static Guid LanguageId_DANISH {
			get {
				return new Guid("746fb67f-2467-483a-807b-2e01e74ff98b");
			}
		}

		// Lifeline ids
		public static Guid LIFELINE_TACKLE_ID {
			// Guid equality compares values, so a Guid loaded from data matches one of these
			// properties whenever the underlying strings agree.
			get {
				return new Guid("73d1321d-1d50-4c80-b856-35442c023a75");
			}
		}

		public static Guid LIFELINE_HARD_HIT_ID {
			get {
				return new Guid("7ad1f9d8-5f3d-4fa8-9f4a-957d3494eeb0");
			}
		}
		
		public static Guid LIFELINE_FIFTY_FIFTY_ID {
			get {
				return new Guid("8e538cfc-08b5-4910-97c9-465ec807047b");
			}
		}
		
		public static Guid LIFELINE_BLOCK_ID {
			get {
				return new Guid("d3bafc8d-f3a1-4941-b4c5-98bbfeb72fac");
			}
		}
		
		public static Guid LIFELINE_PLUS_FIVE_ID {
			get {
				return new Guid("9c8bf59b-1123-4e7e-a58c-3f3917f4e094");
			}
		}
		
		public static Guid LIFELINE_PLUS_THREE_ID {
			get {
				return new Guid("f77ca926-f37e-4ceb-a905-6e314c994051");
			}
		}
		
		public static Guid LIFELINE_PLUS_FOUR_ID {
			get {
				return new Guid("0849ace5-aab5-4eab-9c33-53efdec26355");
			}
		}
		
		public static Guid LIFELINE_POWER_SHOT_ID {
			get {
				return new Guid("f89bbfe0-f424-4d58-b16b-f0671d035db9");
			}
		}
		
		public static Guid LIFELINE_DOUBLE_UP_ID {
			get {
				return new Guid("622f9d37-8509-4467-9827-87c7bf1a6806");
			}
		}
		
		public static Guid LIFELINE_FAIR_START_ID {
			get {
				return new Guid("457ac278-c220-4679-8b23-21f27634aad8");
			}
		}
		
		public static Guid LIFELINE_REMOVE_ONE_ID {
			get {
				return new Guid("5befec4f-e523-4f64-838a-d25b872d912b");
			}
		}
		
		public static Guid LIFELINE_MIRROR_ID {
			get {
				return new Guid("b89469e2-5b99-4f27-a40f-48bf9e355443");
			}
		}
		
		public static Guid LIFELINE_FADE_ID {
			get {
				return new Guid("bf951eaa-31af-4503-8e35-0f0e6a1994df");
			}
		}
		
		public static Guid LIFELINE_MISSING_CHARACTERS_ID {
			get {
				return new Guid("647e75c9-72a8-40ef-a399-c09ff1d67c60");
			}
		}
		
		public static Guid LIFELINE_DARKNESS_ID {
			get {
				return new Guid("8ac3fc14-9767-4db9-8e38-d1f9e88de454");
			}
		}

		/// <summary>
		/// These are public static fields, not const or readonly, so any code can reassign these
		/// defaults at run time. The two postfixes are the suffixes used on asset names.
		/// </summary>
		public static string CUSTOMIZATION_POSTFIX_PREFAB = "_prefab";
		public static string CUSTOMIZATION_POSTFIX_TEXTURE = "_texture";

		/// <summary>
		/// The default path is CUSTOMIZATION_HAIRSTYLE_DEFAULT_BUNDLE, a slash,
		/// CUSTOMIZATION_HAIRSTYLE_DEFAULT_NAME, then CUSTOMIZATION_POSTFIX_PREFAB; the name on its
		/// own leaves the postfix off.
		/// </summary>
		public static string CUSTOMIZATION_HAIRSTYLE_DEFAULT = "hairstyle_bundle1/hairstyle_25bcc96a-c8f3-481f-a1d8-f8babb82437d_prefab";
		public static string CUSTOMIZATION_HAIRSTYLE_DEFAULT_NAME = "hairstyle_25bcc96a-c8f3-481f-a1d8-f8babb82437d";
		public static string CUSTOMIZATION_HAIRSTYLE_DEFAULT_BUNDLE = "hairstyle_bundle1";

		/// <summary>
		/// A bare id, with no bundle path or postfix like the other defaults.
		/// </summary>
		public static string CUSTOMIZATION_SKINCOLOR_DEFAULT_ID = "458262f3-e05c-4459-9afb-3e4655762833";
		
		
		/// <summary>
		/// Shirt and shorts paths are the bundle, a slash, then the _NAME value; unlike the
		/// hairstyle name, these names already end in the texture postfix.
		/// </summary>
		public static string CUSTOMIZATION_SHIRT_HOME_DEFAULT = "shirt_bundle2/shirt_3522e828-e912-49ac-aee4-540a64e0730b_texture";
		public static string CUSTOMIZATION_SHIRT_AWAY_DEFAULT = "shirt_bundle2/shirt_9cafbde8-5c10-4af7-abdb-b86a6acca2fa_texture";
		public static string CUSTOMIZATION_SHIRT_HOME_DEFAULT_NAME = "shirt_3522e828-e912-49ac-aee4-540a64e0730b_texture";
		public static string CUSTOMIZATION_SHIRT_AWAY_DEFAULT_NAME = "shirt_9cafbde8-5c10-4af7-abdb-b86a6acca2fa_texture";

		public static string CUSTOMIZATION_SHORTS_HOME_DEFAULT = "shorts_bundle1/shorts_533eca79-a737-43b0-98c9-87e6679f65d4_texture";
		public static string CUSTOMIZATION_SHORTS_AWAY_DEFAULT = "shorts_bundle1/shorts_80b29659-c756-4c7b-ba4c-577474034083_texture";
		public static string CUSTOMIZATION_SHORTS_HOME_DEFAULT_NAME = "shorts_533eca79-a737-43b0-98c9-87e6679f65d4_texture";
		public static string CUSTOMIZATION_SHORTS_AWAY_DEFAULT_NAME = "shorts_80b29659-c756-4c7b-ba4c-577474034083_texture";

		/// <summary>
		/// 12 * 60 = 720 minutes.
		/// </summary>
		public const int 	MATCH_MISSION_REFILL_MINUTES = 12 * 60;
		public const int 	MATCH_MISSION_SHUFFLE_COST = 500;


		public const float MINIGAME_MAXSCORE = 100000.0f;

		public const string DEFAULT_USER_FIRST_NAME = "Guest";
		public const string DEFAULT_USER_LAST_NAME = "Player";

		/// <summary>
		/// Verbatim string, so backslashes reach the regex as written; "[1-2-3,abc]" matches with
		/// group 1 "1-2-3" and group 2 "abc".
		/// </summary>
		public const string QUESTION_DATETIME_FORMATTING_REGEX = @"\[(\d+\-\d+\-\d+),([a-zA-Z]+)\]";


		public const string PUSH_DATA_OBJECT_KEY = "dataObject";
		public const string PUSH_DATA_OBJECT_TYPE_KEY = "dataObjectType";
		public const string PUSH_DATA_TRACKINGID_KEY = "trackingID";
		public const string PUSH_DATA_MESSAGEID_KEY = "messageID";

		public const string PUSH_SIMPLE_TRACKING_STRING_TYPE = "PushTrackString";
		public const string PUSH_POKE_MINIGAME_STRING_TYPE = "PushPokeMinigame";
		public const string PUSH_NOTIFICATION_ITEM = "PushNotificationItem";
		public const string PUSH_DATA_KEY = "THINK_DATA";



		/// <summary>
		/// Static fields rather than const, so their values can be changed at run time.
		/// </summary>
		public static int NEWS_GAME_MAX_LIVES = 5;
		public static int NEWS_GAME_MINUTES_BETWEEN_LIVES = 30;
	}
}
