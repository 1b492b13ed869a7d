using System.Collections.Generic;

namespace Think.Data.Models {
	public class Lineup : GuidEntity {
		public Lineup() {

		}

		public virtual List<Position> Positions { get; set; }

		// A beautiful name for the lineup
		public virtual string Name { get; set; }


		/// <summary>
		/// True when every given position is in Positions, compared with ==; an empty list gives
		/// true.
		/// </summary>
		public bool ContainsAllPositions(List<Position> otherPositions) {
			bool containsAll = true;

			// Loop over the positions
			foreach(Position p in otherPositions) {
				// If we don't contain the position we should return false
				if (!this.Positions.Exists(x => x == p)) {
					containsAll = false;
				}
			}

			return containsAll;
		}
	}
}
