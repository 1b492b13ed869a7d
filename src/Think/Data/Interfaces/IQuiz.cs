/*
 * Defines the quiz contract: a QuizType, a QuizContentType, a title and an expiration date, all
 * settable.
 */
using System;
using Think.Data.Models;

namespace Think.Data.Interfaces
{
	public interface IQuiz
	{
		QuizType QuizTypeEnum { get; set; }
		QuizContentType QuizContentTypeEnum { get; set; }
		string Title { get; set; }
		DateTime ExpirationDate { get; set; }
	}
}
