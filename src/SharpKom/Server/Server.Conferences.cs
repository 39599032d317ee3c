using System;
using System.Collections.Generic;
using System.Linq;
using SharpKom.Requests;
using SharpKom.Types;
using MemberConference = SharpKom.Cache.Cache.MemberConference;

namespace SharpKom.Server
{
    /// <summary>
    /// My memberships and the reading order. At login the memberships are read (get-membership with
    /// read ranges); then, for each active one, the unread local numbers are mapped to texts
    /// (local-to-global), and UnreadChanged is raised as each conference is done. New texts, new
    /// recipients and deleted texts (asynchronous messages) keep the counts up to date.
    /// The reading order in the current conference (NextUnreadText): first the unread comments and
    /// footnotes of the texts read (MarkAsRead), depth first, footnotes before comments; then the
    /// unread text with the lowest local number. Texts put aside (SuspendText) are skipped until
    /// UnsuspendAll. Everything here may be called from any thread and never waits for the server.
    /// </summary>
    public partial class Server
    {
        /// <summary>Any conference or person (never null; the name is "[n]" until a reply has told it).</summary>
        public Cache.Cache MemberConferences
        {
            get { return cache; }
        }

        /// <summary>The current conference (change-conference), 0 for none.</summary>
        public uint CurrentConferenceNo { get; private set; }

        /// <summary>Unread counts or the reading order changed. On the reader thread, or on the thread that changed them.</summary>
        public event EventHandler UnreadChanged;

        /// <summary>Whether the unread texts of every membership have been mapped since the login.</summary>
        public bool UnreadLoaded
        {
            get
            {
                lock (cache.Sync)
                    return cache.Loading == 0;
            }
        }

        /// <summary>My active memberships with texts left to read (not put aside), highest priority first, then by position.</summary>
        public IList<MemberConference> UnreadConferences
        {
            get
            {
                Cache.Cache c = cache;
                lock (c.Sync)
                    return c.Memberships.Where(m => !m.IsPassive && m.UnreadCount > 0)
                        .OrderByDescending(m => m.Priority).ThenBy(m => m.Where).ToList();
            }
        }

        /// <summary>The first of UnreadConferences that is not the current conference, 0 if none.</summary>
        public uint NextUnreadConference()
        {
            MemberConference next = UnreadConferences.FirstOrDefault(m => m.ConfNo != CurrentConferenceNo);
            return next == null ? 0 : next.ConfNo;
        }

        /// <summary>Makes the conference current (change-conference); CurrentConferenceNo changes before <paramref name="onComplete"/> runs on the reader thread.</summary>
        public void ChangeConference(uint confNo, Request.OnComplete onComplete)
        {
            var request = new change_conference_1 { conference = confNo };
            if (onComplete != null)
                request.Complete += onComplete;
            Send(request);
        }

        /// <summary>
        /// The next text to read: the top unread comment or footnote of the texts read, else the
        /// lowest unread text of the current conference, skipping texts put aside; 0 when the
        /// conference is done (go to NextUnreadConference). Asking twice gives the same text.
        /// </summary>
        public uint NextUnreadText()
        {
            Cache.Cache c = cache;
            lock (c.Sync)
            {
                List<uint> stack = c.CommentStack;
                while (stack.Count > 0)
                {
                    uint textNo = stack[stack.Count - 1];
                    if (c.IsUnread(textNo) && !c.Suspended.Contains(textNo))
                        return textNo;
                    stack.RemoveAt(stack.Count - 1);
                }
                MemberConference conf = c[CurrentConferenceNo];
                return conf.Unread.Values.FirstOrDefault(t => !c.Suspended.Contains(t));
            }
        }

        /// <summary>
        /// Marks the text read (mark-as-read in each recipient I am a member of), here at once if its
        /// status is cached, and puts its comments and footnotes first in the reading order.
        /// </summary>
        public void MarkAsRead(uint textNo)
        {
            Cache.Cache c = cache;
            Fetch(c, textNo, false, text =>
            {
                var requests = new List<Request>();
                lock (c.Sync)
                {
                    c.Suspended.Remove(textNo);
                    c.CommentStack.Remove(textNo);
                    foreach (MemberConference conf in c.Memberships)
                        conf.RemoveUnread(textNo);
                    if (text.TextStat != null)
                    {
                        foreach (var recipient in Recipients(text.TextStat).Where(r => c[r.Key].IsMember))
                            requests.Add(new mark_as_read_1 { conference = recipient.Key, text = new INT32[] { recipient.Value } });
                        var links = text.TextStat.misc_info.Select(m => m.Item).OfType<Misc_Info_1.IReferencingText_in>().ToList();
                        var children = links.OfType<Misc_Info_1.footnoted_in>().Concat<Misc_Info_1.IReferencingText_in>(links.OfType<Misc_Info_1.commented_in>());
                        foreach (uint child in children.Select(l => (uint)l.Item).Reverse())
                        {
                            c.CommentStack.Remove(child);
                            c.CommentStack.Add(child);
                        }
                    }
                }
                requests.ForEach(Send);
                RaiseUnreadChanged();
            });
        }

        /// <summary>Marks the text unread (mark-as-unread in each recipient I am a member of), here at once if its status is cached.</summary>
        public void MarkAsUnread(uint textNo)
        {
            Cache.Cache c = cache;
            Fetch(c, textNo, false, text =>
            {
                if (text.TextStat == null)
                    return;
                var requests = new List<Request>();
                lock (c.Sync)
                {
                    foreach (var recipient in Recipients(text.TextStat).Where(r => c[r.Key].IsMember))
                    {
                        requests.Add(new mark_as_unread_11 { conference = recipient.Key, text = recipient.Value });
                        if (!c[recipient.Key].IsPassive)
                            c[recipient.Key].AddUnread(recipient.Value, textNo);
                    }
                }
                requests.ForEach(Send);
                RaiseUnreadChanged();
            });
        }

        /// <summary>
        /// Leaves only the last <paramref name="count"/> texts of the conference unread (set-unread; 0
        /// marks all read), then reads the membership again: UnreadChanged follows when it is mapped.
        /// </summary>
        public void SetUnread(uint confNo, uint count, Request.OnComplete onComplete)
        {
            Cache.Cache c = cache;
            var request = new set_unread_1 { conf_no = confNo, no_of_unread = count };
            request.Complete += delegate
            {
                if (!request.error.isError)
                    ReloadMembership(c, confNo);
            };
            if (onComplete != null)
                request.Complete += onComplete;
            Send(request);
        }

        /// <summary>Puts the text aside: the reading order skips it and it does not count; it stays unread on the server.</summary>
        public void SuspendText(uint textNo)
        {
            lock (cache.Sync)
                cache.Suspended.Add(textNo);
            SuspendedChanged(new[] { textNo });
        }

        /// <summary>Brings back every text put aside.</summary>
        public void UnsuspendAll()
        {
            uint[] texts;
            lock (cache.Sync)
            {
                texts = cache.Suspended.ToArray();
                cache.Suspended.Clear();
            }
            SuspendedChanged(texts);
        }

        public bool IsTextSuspended(uint textNo)
        {
            return cache.IsSuspended(textNo);
        }

        void SuspendedChanged(IEnumerable<uint> texts)
        {
            foreach (uint textNo in texts)
            {
                Cache.Text text = cache.Texts.Peek(textNo);
                if (text != null)
                    RaiseTextUpdated(text);
            }
            RaiseUnreadChanged();
        }

        void RaiseUnreadChanged()
        {
            EventHandler handler = UnreadChanged;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        /// <summary>At login, on the caller's thread: my memberships; their unread texts are mapped on the reader thread.</summary>
        void LoadMemberships(Cache.Cache c)
        {
            var memberships = Call(new get_membership_11 { person = MyNumber, first = 0, no_of_confs = 32767, want_read_ranges = true, max_ranges = 0 }).response;
            lock (c.Sync)
                c.Loading++;
            foreach (Membership_11 membership in memberships.Where(m => m.conference != 0))
                SetMembership(c, membership);
            LoadDone(c, null, 0);
        }

        void ReloadMembership(Cache.Cache c, uint confNo)
        {
            var request = new query_read_texts_11 { person = MyNumber, conference = confNo, want_read_ranges = true, max_ranges = 0 };
            request.Complete += delegate
            {
                if (!request.error.isError)
                    SetMembership(c, request.response);
                else if (request.error.ErrorCodeAsEnum == Request.Error.Lyskom_Error_Codes.NOT_MEMBER)
                    DropMembership(c, confNo);
            };
            Send(request);
        }

        void DropMembership(Cache.Cache c, uint confNo)
        {
            lock (c.Sync)
            {
                MemberConference conf = c[confNo];
                conf.Membership = null;
                conf.ClearUnread();
                conf.Generation++;
            }
            RaiseUnreadChanged();
        }

        /// <summary>Takes a membership and maps its unread texts anew: the highest local number (get-uconf-stat), then local-to-global over the unread ranges.</summary>
        void SetMembership(Cache.Cache c, Membership_11 membership)
        {
            MemberConference conf = c[membership.conference];
            int generation;
            lock (c.Sync)
            {
                conf.Membership = membership;
                conf.ClearUnread();
                conf.Loaded = conf.IsPassive;
                generation = ++conf.Generation;
                if (conf.Loaded)
                    return;
                c.Loading++;
            }
            var uconf = new get_uconf_stat_8 { conference = conf.ConfNo };
            uconf.Info.FlushCache = true;
            uconf.Complete += delegate
            {
                if (uconf.error.isError)
                    LoadDone(c, conf, generation);
                else
                    MapUnread(c, conf, generation, 1, uconf.response.highest_local_no);
            };
            Send(uconf);
        }

        void MapUnread(Cache.Cache c, MemberConference conf, int generation, uint from, uint highest)
        {
            Read_Range_11[] read = conf.Membership == null ? new Read_Range_11[0] : conf.Membership.read_ranges.ToArray();
            foreach (Read_Range_11 range in read)
                if ((uint)range.first_read <= from && from <= (uint)range.last_read)
                    from = (uint)range.last_read + 1;
            if (from > highest || conf.Generation != generation)
            {
                LoadDone(c, conf, generation);
                return;
            }
            var request = new local_to_global_10 { conf_no = conf.ConfNo, first_local_no = from, no_of_existing_texts = 255 };
            request.Complete += delegate
            {
                Text_Mapping_10 map = request.response;
                if (request.error.isError)
                {
                    LoadDone(c, conf, generation);
                    return;
                }
                lock (c.Sync)
                {
                    if (conf.Generation == generation)
                        foreach (var pair in Pairs(map).Where(p => p.Value != 0 && p.Key <= highest && !read.Any(r => (uint)r.first_read <= p.Key && p.Key <= (uint)r.last_read)))
                            conf.AddUnread(pair.Key, pair.Value);
                }
                if (map.more_texts_exists && (uint)map.range_end > from)
                    MapUnread(c, conf, generation, map.range_end, highest);
                else
                    LoadDone(c, conf, generation);
            };
            Send(request);
        }

        static IEnumerable<KeyValuePair<uint, uint>> Pairs(Text_Mapping_10 map)
        {
            var sparse = map.block.Item as Local_To_Global_Block_10.sparse_block;
            if (sparse != null)
                return sparse.Item.Select(p => new KeyValuePair<uint, uint>(p.local_number, p.global_number));
            Text_List_10 dense = ((Local_To_Global_Block_10.dense_block)map.block.Item).Item;
            return dense.texts.Select((t, i) => new KeyValuePair<uint, uint>((uint)dense.first_local_no + (uint)i, t));
        }

        void LoadDone(Cache.Cache c, MemberConference conf, int generation)
        {
            lock (c.Sync)
            {
                c.Loading--;
                if (conf != null && conf.Generation == generation)
                    conf.Loaded = true;
            }
            RaiseUnreadChanged();
        }
    }
}
