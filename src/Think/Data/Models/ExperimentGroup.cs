/*
 * Experiment group assignment; ExperimentDimensionValue joins GroupName, Group and the experiment
 * id with underscores, e.g. "A_B_" followed by the Guid, and returns an empty string when
 * HasExperiment is false.
 */
using System;

namespace Think.Data.Models
{
	public class ExperimentGroup
	{
		public ExperimentGroup()
		{}

		public string GroupName { get; set; }
		public Guid ExperiemtId { get; set; }
		public string Group { get; set; }
		public bool HasExperiment { get; set; }
		public DateTime ExperimentStartTime { get; set; }

		public string ExperimentDimensionValue()
		{
			if(HasExperiment) {
				return GroupName + "_" + Group + "_" + ExperiemtId.ToString();
			}

			return string.Empty ;
		}
	}
}
