/*
 * Feedback question definition: rating and comment prompts, header, labels for both ends of the
 * rating scale, flags for which inputs it offers and whether it is active, plus the collected
 * answers.
 */
using System;
using System.Collections.Generic;

namespace Think.Data.Models
{
	public class FeedbackQuestion
	{
		public FeedbackQuestion()
		{}

		public Guid Id { get; set; }
		public string RatingQuestion { get; set; }
		public string CommentQuestion { get; set; }
		public bool HasRating { get; set; }
		public bool HasCommenting { get; set; }
		public string Header { get; set; }
		public string RateFrom { get; set; }
		public string RateTo { get; set; }
		public bool Active { get; set; }
		public List<Feedback> Answers { get; set; }
	}
}
