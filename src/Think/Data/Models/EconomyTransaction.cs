/*
 * One economy transaction, an amount with its description.
 */
namespace Think.Data.Models
{
	public class EconomyTransaction
	{
		public EconomyTransaction()
		{}

		public long Amount { get; set; }
		public string Description { get; set; }
	}
}
