using System;

namespace Think.Data.Models
{
    /// <summary>
    /// A change of the user's virtual cash. The display texts are filled in on the client by
    /// TransactionVirtualDataHandler from the type.
    /// </summary>
    public class TransactionVirtual
    {
        public TransactionVirtual()
        {
        }

        public Guid Id { get; set; }
        public TransactionTypeVirtual TransactionType { get; set; }
        public string DisplayHeader { get; set; }
        public string DisplayContent { get; set; }
    }
}
