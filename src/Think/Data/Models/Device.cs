/*
 * One device registered to a user, with its platform, identifiers, push id and sandbox flag.
 */
using System;

namespace Think.Data.Models
{
	public class Device
	{
		public Device()
		{}

		public Guid UserId { get; set; }

		public string Platform { get; set; }

		public string UUID { get; set; }

		public string DeviceId { get; set; }

		public string PushId { get; set; }

		public bool IsSandbox { get; set; }

	}
}
