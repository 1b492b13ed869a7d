/*
 * Defines topic-linked content: Guid topic links plus methods reporting activity, type, id,
 * Guid-keyed titles and descriptions, expiration time and icon URL.
 */
using System;
using System.Collections.Generic;

namespace Think.Data.Interfaces
{
	public interface ITopicContent
	{
		List<Guid> TopicIds { get; set; }
		Guid LinkedTopic { get; set; }

		bool ContentIsActive();
		string GetContentType();
		string GetContentId();

		Dictionary<Guid, string> GetContentTitles();
		Dictionary<Guid, string> GetContentDescriptions();
		DateTime GetContentExpirationTime();

		string GetContentIconURL();
	}
}
