/*
 * Holds one message from a sender to a recipient, with its text, posting time and a nullable read
 * time.
 */
using System;
namespace Think.Data.Models {
    public class Message {
        #region GetSet
        public Guid Id { get; set; }
        public Guid SenderId { get; set; }
        public Guid RecipientId { get; set; }
        public string Content { get; set; }
        public DateTime PostedOn { get; set; }
        public DateTime? ReadOn { get; set; }
        #endregion
        public Message() {
        }
    }
}
