using System;
using System.Collections.Generic;
using System.Linq;

namespace SharpKom.Server.UserArea
{
    /// <summary>
    /// Fast lookups in the lists of a user area's sharpkom block. A snapshot, never changed:
    /// make a new one when the user area changes; any thread may read it.
    /// </summary>
    public class UserAreaCache
    {
        private readonly IList<uint> friends;
        private readonly HashSet<uint> friendSet;
        private readonly HashSet<uint> morons;
        private readonly HashSet<uint> filterSenders;
        private readonly HashSet<uint> filterRecipients;

        /// <summary>The lists of userArea; all empty if it is null.</summary>
        public UserAreaCache(UserArea userArea)
        {
            var block = (userArea ?? new UserArea()).SharpKomBlock;
            friends = Array.AsReadOnly(ToNumbers(block.kom_friends__OrDefault()).Distinct().ToArray());
            friendSet = new HashSet<uint>(friends);
            morons = new HashSet<uint>(ToNumbers(block.kom_morons__OrDefault()));
            filterSenders = new HashSet<uint>(ToNumbers(block.kom_ignore_message_senders__OrDefault()));
            filterRecipients = new HashSet<uint>(ToNumbers(block.kom_ignore_message_recipients__OrDefault()));
        }

        private static IEnumerable<uint> ToNumbers(List<int> numbers)
        {
            return numbers.Where(n => n > 0).Select(n => (uint)n);
        }

        /// <summary>The friends (kom-friends) in the order of the user area, each once.</summary>
        public IEnumerable<uint> AllFriends
        {
            get { return friends; }
        }

        public bool IsFriend(uint persNo)
        {
            return friendSet.Contains(persNo);
        }

        public bool IsMoron(uint persNo)
        {
            return morons.Contains(persNo);
        }

        /// <summary>Whether texts by this author are filtered (kom-ignore-message-senders).</summary>
        public bool IsFilterSender(uint persNo)
        {
            return filterSenders.Contains(persNo);
        }

        /// <summary>Whether texts to this conference are filtered (kom-ignore-message-recipients).</summary>
        public bool IsFilterRecipient(uint confNo)
        {
            return filterRecipients.Contains(confNo);
        }
    }
}
