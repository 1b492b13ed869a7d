/*
 * Stores a lifeline definition: id, key, icon, an active flag, integer probabilities for ahead,
 * even and behind, and a string version.
 */
using System;

namespace Think.Data.Models {
	public class Lifeline {
		public Lifeline() {

		}

		public Guid Id { get; set; }
		public string Key { get; set; }
		public string Icon { get; set; }
		public bool Active { get; set; }

		public int ProbabilityAhead { get; set; }
		public int ProbabilityEven { get; set; }
		public int ProbabilityBehind { get; set; }

		public string Version { get; set; }

	}
}
