/*
 * Country record holding its Guid id, display name and flag code.
 */
using System;

namespace Think.Data.Models
{
	public class Country
	{
		public Country()
		{}

		public Guid Id { get; set; }
		public string Name { get; set; }
		public string FlagCode { get; set; }
	}
}
