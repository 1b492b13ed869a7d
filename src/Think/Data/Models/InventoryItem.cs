/*
 * Links a user to an item by ItemId with an Amount, under a separate Id of its own.
 */
using System;
using Newtonsoft.Json;

namespace Think.Data.Models {
	public class InventoryItem  {
		public InventoryItem() {

		}

		public Guid UserId { get; set; }
		public Guid Id { get; set; }

		public Guid ItemId { get; set; }
		public int Amount { get; set; }
	}
}
