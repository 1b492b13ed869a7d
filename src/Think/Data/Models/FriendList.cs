/*
 * Holds a list of friends, with a count read from the list on each access.
 */
using System.Collections.Generic;

namespace Think.Data.Models
{
    public class FriendList
    {
        public List<Friend> ListedFriends = new List<Friend>();

        public int ListCount { get { return ListedFriends.Count; } }
    }
}
