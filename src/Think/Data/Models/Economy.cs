/*
 * Economy snapshot: cash, estimated value, last merchandise collection time, transaction list,
 * completed in-app purchase count and the latest virtual transaction.
 */
using System;
using System.Collections.Generic;

namespace Think.Data.Models
{
	public class Economy
	{
		public Economy()
		{}

		public Guid Id { get; set; }
		public long Cash { get; set; }
		public DateTime LastMerchandiseCollectOn { get; set; }
		public long EstimatedValue { get; set; }
		public	List< EconomyTransaction > Transactions { get; set; }

		public int IAPPurchasesCompleted { get; set; }

		public TransactionVirtual LatestTransaction { get; set; }
	}
}
