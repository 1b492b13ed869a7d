/*
 * Base type that gives derived models a Guid Id they can override.
 */
using System;


namespace Think.Data.Models {
	public class GuidEntity {
		public GuidEntity() {

		}
		
		public virtual Guid Id { get; set; }
	}
}
