/*
 * One user's answer to a feedback question about a category: rating, comment, version string and
 * submission time.
 */
using System;

namespace Think.Data.Models
{
	public class Feedback
	{
		public Feedback()
		{}

		public Guid Id { get; set; }
		public Guid FeedbackQuestionId { get; set; }
		public Guid UserId { get; set; }
		public Guid CategoryId { get; set; }

		public int Rating { get; set; }
		public string Comment { get; set; }

		public string Version { get; set; }

		public DateTime SubmittedOn { get; set; }
	}
}
