/*
 * Purchasable set of customization items with a price and an availability window; ItemIds parses
 * ItemIdListString as semicolon-separated Guids on every read.
 */
using System;
using System.Collections.Generic;

namespace Think.Data.Models
{
	public class CustomizationProduct
	{
		public CustomizationProduct()
		{}

		public string Name { get; set; }
		public Guid Id { get; set; }
		public int Price { get; set; }
		public DateTime AvailableFrom { get; set; }
		public DateTime AvailableTo { get; set; }

		/// <summary>
		/// Equal AvailableFrom and AvailableTo, such as both left at default, means always
		/// available; otherwise the current time must lie strictly between them.
		/// </summary>
		public bool AvailableNow {
			get { return AvailableFrom == AvailableTo || (AvailableFrom.Subtract(DateTime.UtcNow).TotalSeconds < 0 && DateTime.UtcNow.Subtract(AvailableTo.ToUniversalTime()).TotalSeconds < 0); }
		}

		public string ItemIdListString { get; set; }

		public List<Guid> ItemIds {
			get {
				List<Guid> ret = new List<Guid>();

				string[] IdArray = ItemIdListString.Split(';');

				for(int i = 0; i < IdArray.Length ; i++) {
					ret.Add(new Guid(IdArray[i]));
				}

				return ret;
			}
		}
	}
}
