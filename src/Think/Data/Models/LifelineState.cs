/*
 * Tracks one lifeline a user holds in a match. The constructors assign a fresh Id and the receipt
 * time, and Use records the question and time it was spent on. IsUsed reports this through
 * UsedOnQuestion, and Update copies every field except Id from another instance.
 */
using System;
using Newtonsoft.Json;

namespace Think.Data.Models {
	public class LifelineState {
		public LifelineState() {
			
		}

		public LifelineState(Guid lifelineId, Guid matchId, Guid userId, DateTime receivedOn) {
			if (Id == Guid.Empty) {
				Id = Guid.NewGuid();
			}
			this.LifelineId = lifelineId;
			this.MatchId = matchId;
			this.UserId = userId;
			this.ReceivedOn = receivedOn;
			// -1 marks UsedAfter as not yet set; UsedOnQuestion stays Guid.Empty, so IsUsed is
			// false.
			this.UsedAfter = -1;
		}

		public LifelineState(Guid lifelineId, Guid matchId, Guid userId, Guid usedOnQuestion, DateTime receivedOn, float usedAfter) {
			if (Id == Guid.Empty) {
				Id = Guid.NewGuid();
			}
			this.LifelineId = lifelineId;
			this.MatchId = matchId;
			this.UserId = userId;
			this.UsedOnQuestion = usedOnQuestion;
			this.ReceivedOn = receivedOn;
			this.UsedAfter = usedAfter;
		}



		public Guid Id { get; set; }
		public Guid MatchId { get; set; }
		public Guid LifelineId { get; set; }
		public Guid UserId { get; set; }

		public Guid UsedOnQuestion { get; set; }
		public float UsedAfter { get; set; }

		public DateTime ReceivedOn { get; set; }



		/// <summary>
		/// Does not check IsUsed first, so a second call overwrites the earlier question and time.
		/// </summary>
		public void Use(Guid questionId, float usedAfter) {
			UsedOnQuestion = questionId;
			UsedAfter = usedAfter;
		}

		public void Update(LifelineState updateWithObj) {
			LifelineId = updateWithObj.LifelineId;
			MatchId = updateWithObj.MatchId;
			UserId = updateWithObj.UserId;
			UsedOnQuestion = updateWithObj.UsedOnQuestion;
			ReceivedOn = updateWithObj.ReceivedOn;
			UsedAfter = updateWithObj.UsedAfter;
		}

		



		// Helpers:
		public bool IsUsed {
			get{
				// Passing Guid.Empty as the question id to Use leaves the lifeline counted as
				// unused.
				return true && UsedOnQuestion != Guid.Empty;
			}
		}
	}


}
