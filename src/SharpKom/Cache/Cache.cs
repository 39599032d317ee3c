using System.Collections.Generic;
using System.Linq;
using SharpKom.Types;

namespace SharpKom.Cache
{
    /// <summary>
    /// What one login knows: texts, conferences (names, my memberships and what is unread in
    /// them), the texts put aside and the comments waiting to be read. Server.MemberConferences
    /// and Server.CachePeek are this object; the server fills it from the replies and the
    /// asynchronous messages. Any thread may read it.
    /// </summary>
    public class Cache
    {
        /// <summary>Guards all the state below and in the member conferences.</summary>
        internal readonly object Sync = new object();
        internal readonly TextCollection Texts;
        internal readonly HashSet<uint> Suspended = new HashSet<uint>();
        /// <summary>Comments and footnotes to read before going on in the conference; the last is read first.</summary>
        internal readonly List<uint> CommentStack = new List<uint>();
        /// <summary>Memberships whose unread texts are being mapped (and 1 while the login reads them).</summary>
        internal int Loading;
        readonly Dictionary<uint, MemberConference> conferences = new Dictionary<uint, MemberConference>();

        internal Cache(int protocolVersion)
        {
            ProtocolVersion = protocolVersion;
            Texts = new TextCollection(this);
        }

        internal int ProtocolVersion { get; private set; }

        /// <summary>The conference (or person), never null: an unknown one is named "[n]" and is no membership.</summary>
        public MemberConference this[uint confNo]
        {
            get
            {
                lock (Sync)
                {
                    MemberConference conf;
                    if (!conferences.TryGetValue(confNo, out conf))
                        conferences[confNo] = conf = new MemberConference(this, confNo);
                    return conf;
                }
            }
        }

        /// <summary>The cached status of the text, or null when it is not cached.</summary>
        public Text_Stat_10 TextStatus(uint textNo)
        {
            Text text = Texts.Peek(textNo);
            return text == null ? null : text.TextStat;
        }

        /// <summary>My memberships (under Sync).</summary>
        internal IEnumerable<MemberConference> Memberships
        {
            get { return conferences.Values.Where(c => c.Membership != null); }
        }

        internal bool IsSuspended(uint textNo)
        {
            lock (Sync)
                return Suspended.Contains(textNo);
        }

        /// <summary>Whether the text is unread in a conference whose unread texts I follow (under Sync).</summary>
        internal bool IsUnread(uint textNo)
        {
            return Memberships.Any(c => c.UnreadByGlobal.ContainsKey(textNo));
        }

        /// <summary>
        /// A conference or person as the client knows it: its name (from any reply that carried it)
        /// and, when I am a member, my membership and my unread texts in it.
        /// </summary>
        public class MemberConference
        {
            readonly Cache cache;
            volatile string name;

            // Under Sync: local number to global number of the unread texts, and back.
            internal readonly SortedDictionary<uint, uint> Unread = new SortedDictionary<uint, uint>();
            internal readonly Dictionary<uint, uint> UnreadByGlobal = new Dictionary<uint, uint>();
            internal Membership_11 Membership;
            internal UConference_8 UConf;
            internal Conference_10 Conf;
            internal int Generation;
            internal bool Loaded;

            internal MemberConference(Cache cache, uint confNo)
            {
                this.cache = cache;
                ConfNo = confNo;
            }

            public uint ConfNo { get; private set; }

            /// <summary>The name, or exactly "[n]" while it is unknown.</summary>
            public string Name
            {
                get { return name ?? "[" + ConfNo + "]"; }
                internal set { name = value; }
            }

            /// <summary>Whether the name is known.</summary>
            public bool IsInCache
            {
                get { return name != null; }
            }

            public bool IsMember
            {
                get { return Membership != null; }
            }

            /// <summary>A passive membership: its texts are not offered for reading.</summary>
            public bool IsPassive
            {
                get
                {
                    Membership_11 m = Membership;
                    return m != null && m.type != null && m.type.passive;
                }
            }

            public uint Priority
            {
                get
                {
                    Membership_11 m = Membership;
                    return m == null ? 0u : (byte)m.priority;
                }
            }

            /// <summary>The position in my membership list.</summary>
            public uint Where
            {
                get
                {
                    Membership_11 m = Membership;
                    return m == null ? 0u : (uint)m.position;
                }
            }

            public Membership_Type_10 MemberShipType
            {
                get
                {
                    Membership_11 m = Membership;
                    return m == null || m.type == null ? new Membership_Type_10() : m.type;
                }
            }

            public uint AddedBy
            {
                get
                {
                    Membership_11 m = Membership;
                    return m == null ? 0u : (uint)m.added_by;
                }
            }

            /// <summary>Whether my unread texts here have all been mapped (Server.UnreadChanged tells when).</summary>
            public bool UnreadLoaded
            {
                get
                {
                    lock (cache.Sync)
                        return Loaded;
                }
            }

            /// <summary>The unread texts here that are not put aside.</summary>
            public int UnreadCount
            {
                get
                {
                    lock (cache.Sync)
                        return Unread.Count - cache.Suspended.Count(UnreadByGlobal.ContainsKey);
                }
            }

            /// <summary>The unread texts here (global numbers, by local number), those put aside too.</summary>
            public uint[] UnreadTexts
            {
                get
                {
                    lock (cache.Sync)
                        return Unread.Values.ToArray();
                }
            }

            /// <summary>False while the text (a global number) is among my unread texts here.</summary>
            public bool IsTextRead(uint textNo)
            {
                lock (cache.Sync)
                    return !UnreadByGlobal.ContainsKey(textNo);
            }

            internal void AddUnread(uint localNo, uint textNo)
            {
                Unread[localNo] = textNo;
                UnreadByGlobal[textNo] = localNo;
            }

            internal bool RemoveUnread(uint textNo)
            {
                uint localNo;
                if (!UnreadByGlobal.TryGetValue(textNo, out localNo))
                    return false;
                UnreadByGlobal.Remove(textNo);
                Unread.Remove(localNo);
                return true;
            }

            internal void ClearUnread()
            {
                Unread.Clear();
                UnreadByGlobal.Clear();
            }
        }
    }
}
