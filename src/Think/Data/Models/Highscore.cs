/*
 * Stores a user's mini-game scores as serializable strings and numbers, with JsonIgnore-marked
 * views that parse them. The weekly views reparse MiniGameWeeklyString on each read. The score
 * dictionary is cached and is written back to MiniGameHighscores only by its setter or by
 * PrepareHighscoreDict.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using System.Text;

namespace Think.Data.Models {
	public class Highscore {
		public Guid UserId { get; set; }

		public DateTime LastUpdated { get; set; }

		public string MiniGameWeeklyString { get; set; }

		public int MiniGameWeeklyBest { get; set; }



		public string MiniGameHighscores { get; set; }
		public Guid MiniGameId { get; set; }
		public int Score { get; set; }

		
		[JsonIgnore]
		public int[] MiniGameWeekly {
			get {
				// Any count other than exactly seven entries yields all zeros, and an entry that
				// fails to parse stays 0.
				string[] MiniGameWeekly = MiniGameWeeklyString.Split(';');
				int[] MiniGameWeeklyToReturn = new int[7];
				if (MiniGameWeekly != null && MiniGameWeekly.Length == 7) {
					for (int i = 0; i < MiniGameWeeklyToReturn.Length; i++) {
						int.TryParse(MiniGameWeekly[i], out MiniGameWeeklyToReturn[i]);
					}
				}

				return MiniGameWeeklyToReturn;
			}
			set {
				// Arrays not of length 7 are ignored; [1,2,3,4,5,6,7] becomes "1;2;3;4;5;6;7".
				if (value != null && value.Length == 7) {
					MiniGameWeeklyString = string.Empty;
					for (int i = 0; i < 7; i++) {
						MiniGameWeeklyString = MiniGameWeeklyString + value[i].ToString() + (i != 6 ? ";" : string.Empty);
					}
				}
			}
		}

		[JsonIgnore]
		public int TodaysBest {
			get {
				// Slot 6 counts as today only when LastUpdated is the current UTC date.
				return LastUpdated.Date == DateTime.UtcNow.Date ? MiniGameWeekly[6] : 0;
			}
		}




		[JsonIgnore]
		public int MiniGameWeeklySum {
			get {
				int sum = 0;
				// Slots below diff, the days since LastUpdated, drop out: two days ago sums slots
				// 2 to 6, and seven or more days sums nothing.
				int diff = (int)(DateTime.UtcNow.Date - LastUpdated.Date).Days;
				int count = MiniGameWeekly.Length - 1;
				
				if (diff < 0) {
					count += diff;
					diff = 0;
				}
				
				for (int i = MiniGameWeekly.Length - 1; i >= diff; i--) {
					sum += MiniGameWeekly[i];
				}
				return sum;
			}
		}


		//Won't serialize
		[JsonIgnore]
		Dictionary<Guid, int> internalHighscoreDict;
		[JsonIgnore]
		public Dictionary<Guid, int> MiniGameScoreDict { 
			get {
				//If its the first time? then instantiate it
				if (internalHighscoreDict == null) {
					internalHighscoreDict = new Dictionary<Guid, int>();	
				}
				//If the length of the dict is shorter than the amount of ids then parse
				if (MiniGameHighscores != null && MiniGameHighscores.Length > 0 && MiniGameHighscores.Split(';').Length/2 > internalHighscoreDict.Keys.Count()) {
					string[] allIdsAndScores = MiniGameHighscores.Split(';');
					for (int i = 0; i < allIdsAndScores.Length; i++) {
						//Add it if we haven't
						if (i % 2 == 0 && i < allIdsAndScores.Length-1) {
							if (!internalHighscoreDict.ContainsKey(new Guid(allIdsAndScores[i])))
								internalHighscoreDict.Add(new Guid(allIdsAndScores[i]), int.Parse(allIdsAndScores[i+1]));
						}
					}
				}
				return internalHighscoreDict; 
			} set {
				//If its new and set? Set it and prepare the string
				if (value != internalHighscoreDict) {
					internalHighscoreDict = value;
					PrepareHighscoreDict();
				}
			}
		}

		/// <summary>
		/// Writes the id;score pairs joined by semicolons. The cache must already exist, so the
		/// getter or setter has to run first.
		/// </summary>
		public void PrepareHighscoreDict() {
			StringBuilder internalMiniGameHighscoresString = new StringBuilder();
						foreach (Guid id in internalHighscoreDict.Keys) {
							internalMiniGameHighscoresString.Append(string.Format(@"{0};{1};", id.ToString(), internalHighscoreDict[id].ToString()));
						}
						MiniGameHighscores = internalMiniGameHighscoresString.Length > 0 ? internalMiniGameHighscoresString.ToString().Substring(0, internalMiniGameHighscoresString.Length - 1) : string.Empty;
		}
	}
}
