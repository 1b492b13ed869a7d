/*
 * Error report record tying a message and stack trace to device, user, app version and submission
 * time. The ErrorType enum is stored as the int ErrorTypeInt, which Type casts in both directions.
 */
using System;

namespace Think.Data.Models
{
	public class Error
	{
		public Error()
		{}

		public Guid UnityId { get; set; }

		public DateTime SubmittedOn { get; set; }

		public string DeviceOS { get; set; }
		public string DeviceId { get; set; }

		public string Message { get; set; }
		public string StackTrace { get; set; }

		public Guid UserId { get; set; }

		public ErrorType Type {
			get { return (ErrorType)ErrorTypeInt; }
			set { ErrorTypeInt = (int)value; }
		}
		public int ErrorTypeInt { get; set; }

		public string AppVersion { get; set; }
	}
}
