/*
 * Keeps one cache of text statuses, text bodies and conference data, filled from replies and
 * asynchronous messages. Fetch answers from the cache or queues the callback as a waiter, and
 * sends at most one status request and one body request per text; TextRequestDone releases the
 * waiters once those requests finish. ReplyReceived stores each reply under the cache's Sync lock
 * and hands it to ChangedByReply, which refetches the texts the call touched and drops the touched
 * conference's statuses. The async handlers do the same for changes made by others and keep the
 * unread lists up to date. Events and callbacks are raised after the lock is released.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SharpKom.Asyncs;
using SharpKom.Requests;
using SharpKom.Types;
using Text = SharpKom.Cache.Text;
using TextCollection = SharpKom.Cache.TextCollection;

namespace SharpKom.Server
{
    // The text cache: statuses and bodies fetched once and kept up to date from the replies and the
    // asynchronous messages; conference statuses kept for Send.
    public partial class Server
    {
        /// <summary>
        /// Replaced as a whole at login by StartCache. Each method reads it once into a local, so a
        /// call and the handlers it sets up keep working on one cache even if a new one takes its
        /// place meanwhile.
        /// </summary>
        volatile Cache.Cache cache = new Cache.Cache(0);

        /// <summary>
        /// A text's status or body arrived or changed (a reply, a new comment, a new recipient, the
        /// text deleted, put aside or brought back). On the reader thread, or on the thread that
        /// made the change; handlers must not wait for the UI thread.
        /// </summary>
        public event TextCollection.OnTextUpdated TextUpdated;

        /// <summary>What the cache holds: TextStatus(textNo) is the cached status or null.</summary>
        public Cache.Cache CachePeek
        {
            get { return cache; }
        }

        /// <summary>Calls back with the text once its status is there: at once, on this thread, if cached; else on the reader thread. TextStat is null if the text does not exist.</summary>
        public void GetTextStatAsync(INT32 textNo, TextCollection.OnTextUpdated callback)
        {
            Fetch(cache, textNo, false, callback);
        }

        /// <summary>Calls back with the text once its body is there (with its status, which says its charset); like GetTextStatAsync.</summary>
        public void GetTextDataAsync(INT32 textNo, TextCollection.OnTextUpdated callback)
        {
            Fetch(cache, textNo, true, callback);
        }

        /// <summary>Calls back with the text once its status and body are there; like GetTextStatAsync.</summary>
        public void GetCompleteTextAsync(INT32 textNo, TextCollection.OnTextUpdated callback)
        {
            Fetch(cache, textNo, true, callback);
        }

        /// <summary>Forgets the text's status: the next request fetches it, and a cached text is fetched again now (TextUpdated follows).</summary>
        public void FlushTextStatCache(INT32 textNo)
        {
            RefreshTextStat(cache, textNo);
        }

        /// <summary>The numbers of the texts whose status or body is cached.</summary>
        public ICollection<uint> GetAllCachedTextNumbers()
        {
            return cache.Texts.Numbers();
        }

        /// <summary>
        /// Under the lock, decides what the text lacks: a status when there is none or it is stale,
        /// and a body only when one is asked for and none is stored. If anything is missing, the
        /// callback is queued as a waiter tagged with wantBody. A request is sent only for a kind
        /// that has none in flight, so ten calls for one uncached text send one get-text-stat and
        /// queue ten waiters.
        /// </summary>
        void Fetch(Cache.Cache c, uint textNo, bool wantBody, TextCollection.OnTextUpdated callback)
        {
            Text text = c.Texts.Get(textNo);
            var send = new List<Request>();
            lock (c.Sync)
            {
                bool needStat = text.TextStat == null || text.Stale;
                bool needBody = wantBody && text.RawData == null;
                if (needStat || needBody)
                {
                    if (callback != null)
                        text.Waiters.Add(new KeyValuePair<bool, TextCollection.OnTextUpdated>(wantBody, callback));
                    // Cleared so the queued callback is not also called below. A text that has
                    // everything is called back at once on this thread.
                    callback = null;
                    if (needStat && text.StatRequest == null)
                        send.Add(text.StatRequest = new get_text_stat_10 { text_no = textNo });
                    if (needBody && text.BodyRequest == null)
                        send.Add(text.BodyRequest = new get_text_1 { text = textNo });
                }
            }
            if (callback != null)
                callback(text);
            foreach (Request request in send)
            {
                request.Info.FlushCache = true;
                // The handler captures this cache and this text entry, so the reply is matched
                // against the same entry even if the cache is replaced.
                request.Complete += delegate { TextRequestDone(c, text, request); };
                Send(request);
            }
        }

        /// <summary>After ReplyReceived has stored the reply: calls back the waiters that have all they asked for.</summary>
        void TextRequestDone(Cache.Cache c, Text text, Request request)
        {
            // Both codes mean the text is not there, and only the current status request acts on
            // them below.
            var gone = request.error.ErrorCodeAsEnum == Request.Error.Lyskom_Error_Codes.NO_SUCH_TEXT
                || request.error.ErrorCodeAsEnum == Request.Error.Lyskom_Error_Codes.TEXT_ZERO;
            List<KeyValuePair<bool, TextCollection.OnTextUpdated>> ready;
            bool deleted = false;
            lock (c.Sync)
            {
                // This check matters after RefreshTextStat, which clears StatRequest and sends a
                // newer request. The older reply must then leave StatRequest alone, so the waiters
                // wait for the newer one.
                if (text.StatRequest == request)
                {
                    text.StatRequest = null;
                    if (gone)
                    {
                        // A deletion is reported only if a status had been cached. A text never
                        // seen raises nothing, and its waiters get a null TextStat.
                        deleted = text.TextStat != null;
                        text.TextStat = null;
                        text.Stale = false;
                    }
                }
                if (text.BodyRequest == request)
                    text.BodyRequest = null;
                // A waiter is ready when no status request is in flight and, if it asked for the
                // body, no body request is in flight either. For example, a body waiter whose
                // status arrived first stays queued until get-text finishes. A failed body request
                // still releases it, with RawData null.
                ready = text.Waiters.Where(w => text.StatRequest == null && (!w.Key || text.BodyRequest == null)).ToList();
                text.Waiters.RemoveAll(ready.Contains);
            }
            if (deleted)
                RaiseTextUpdated(text);
            foreach (var waiter in ready)
            {
                try
                {
                    // Callbacks run outside the lock, and each failure is only logged, so one
                    // throwing callback does not keep the rest from running.
                    waiter.Value(text);
                }
                catch (Exception e)
                {
                    SharpKomLog.Log("A text callback failed: " + e);
                }
            }
        }

        /// <summary>Fetches the status of a cached text again (not of one the cache has never seen), with a request sent after the change.</summary>
        void RefreshTextStat(Cache.Cache c, uint textNo)
        {
            // Peek is used, not Get, so a text the cache has never seen is left alone rather than
            // created.
            Text text = c.Texts.Peek(textNo);
            if (text == null)
                return;
            lock (c.Sync)
            {
                // Marking the text stale and clearing StatRequest makes the Fetch below send a
                // fresh get-text-stat even while an older one is in flight. The older one may
                // carry the status from before the change.
                text.Stale = true;
                text.StatRequest = null;
            }
            Fetch(c, textNo, false, null);
        }

        void RaiseTextUpdated(Text text)
        {
            RaiseEach(TextUpdated, one => one(text), "TextUpdated");
        }

        /// <summary>Answers a get-text-stat, get-uconf-stat or get-conf-stat from the cache, on this thread; false if not cached.</summary>
        bool AnswerFromCache(Request request)
        {
            // Only a status that is cached and not stale answers a get-text-stat; a conference
            // request is answered from its cached UConf or Conf. Finish runs outside the lock, and
            // true is returned even if a handler throws, since the request was answered.
            Cache.Cache c = cache;
            var textStat = request as get_text_stat_10;
            var uconf = request as get_uconf_stat_8;
            var conf = request as get_conf_stat_10;
            lock (c.Sync)
            {
                Text text = textStat == null ? null : c.Texts.Peek(textStat.text_no);
                if (textStat != null && text != null && !text.Stale && text.TextStat != null)
                    textStat.response = text.TextStat;
                else if (uconf != null && c[uconf.conference].UConf != null)
                    uconf.response = c[uconf.conference].UConf;
                else if (conf != null && c[conf.conf_no].Conf != null)
                    conf.response = c[conf.conf_no].Conf;
                else
                    return false;
            }
            try
            {
                request.Finish(Request.Error.None);
            }
            catch (Exception e)
            {
                SharpKomLog.Log("A handler of " + request.GetType().Name + " failed: " + e);
            }
            return true;
        }

        /// <summary>The reader thread stores each successful reply in the cache before its Complete handlers run.</summary>
        partial void ReplyReceived(Request request)
        {
            // Each case stores what its reply says under the lock. TextUpdated is raised
            // afterwards, and only for a stored text status or whole body.
            Cache.Cache c = cache;
            Text text = null;
            lock (c.Sync)
            {
                switch (request)
                {
                    case get_text_stat_10 r:
                        text = c.Texts.Get(r.text_no);
                        text.TextStat = r.response;
                        text.Stale = false;
                        break;
                    case get_text_1 r:
                        // Only a get-text for the whole text is cached: start_char 0 and end_char
                        // at or past int.MaxValue when read as uint. A request for chars 0 to 100
                        // is left out, because its response would otherwise be taken for the full
                        // body.
                        if ((uint)r.start_char == 0 && (uint)r.end_char >= int.MaxValue)
                            (text = c.Texts.Get(r.text)).RawData = r.response;
                        break;
                    case get_uconf_stat_8 r:
                        c[r.conference].UConf = r.response;
                        c[r.conference].Name = r.response.name;
                        break;
                    case get_conf_stat_10 r:
                        c[r.conf_no].Conf = r.response;
                        c[r.conf_no].Name = r.response.name;
                        break;
                    case GetConfInfo r:
                        c[r.confNo].Name = r.response.name;
                        break;
                    case lookup_z_name_76 r:
                        foreach (Conf_Z_Info_7 info in r.response)
                            c[info.conf_no].Name = info.name;
                        break;
                    case re_z_lookup_74 r:
                        foreach (Conf_Z_Info_7 info in r.response)
                            c[info.conf_no].Name = info.name;
                        break;
                    case change_name_1 r:
                        c[r.conference].Name = r.new_name;
                        break;
                    case change_conference_1 r:
                        // The comment stack is cleared only when the conference number really
                        // changes, so re-entering the current conference keeps it.
                        if (CurrentConferenceNo != (uint)r.conference)
                            c.CommentStack.Clear();
                        CurrentConferenceNo = r.conference;
                        break;
                }
            }
            if (text != null)
                RaiseTextUpdated(text);
            ChangedByReply(c, request);
        }

        /// <summary>Forgets or fetches again what a call of mine has changed on the server.</summary>
        void ChangedByReply(Cache.Cache c, Request request)
        {
            // Maps a call to the texts whose status it changed and to at most one conference. A
            // comment or footnote change touches both texts, and a new text touches the texts it
            // comments or footnotes, because their misc-info gains an entry. Texts are refreshed
            // only if cached, since RefreshTextStat peeks. The conference's statuses are dropped,
            // so the next get-conf-stat or get-uconf-stat is not answered from the cache.
            INT32[] texts = null;
            uint conf = 0;
            switch (request)
            {
                case add_recipient_1 r: texts = new[] { r.text_no }; conf = r.conf_no; break;
                case sub_recipient_1 r: texts = new[] { r.text_no }; conf = r.conf_no; break;
                case add_comment_1 r: texts = new[] { r.text_no, r.comment_to }; break;
                case sub_comment_1 r: texts = new[] { r.text_no, r.comment_to }; break;
                case add_footnote_1 r: texts = new[] { r.text_no, r.footnote_to }; break;
                case sub_footnote_1 r: texts = new[] { r.text_no, r.footnote_to }; break;
                case mark_text_4 r: texts = new[] { r.text }; break;
                case unmark_text_6 r: texts = new[] { r.text_no }; break;
                case modify_text_info_10 r: texts = new[] { r.text }; break;
                case create_text_10 r: texts = Parents(r.misc_info).ToArray(); break;
                case create_anonymous_text_10 r: texts = Parents(r.misc_info).ToArray(); break;
                case change_name_1 r: conf = r.conference; break;
                case delete_conf_1 r: conf = r.conf; break;
                case set_presentation_1 r: conf = r.conf_no; break;
                case set_etc_motd_1 r: conf = r.conf_no; break;
                case set_supervisor_1 r: conf = r.conf_no; break;
                case set_super_conf_1 r: conf = r.conf_no; break;
                case set_garb_nice_1 r: conf = r.conf_no; break;
                case set_keep_commented_10 r: conf = r.conf_no; break;
                case modify_conf_info_10 r: conf = r.conf; break;
                case add_member_10 r:
                    conf = r.conf_no;
                    // Only my own membership is reloaded or dropped; adding or removing someone
                    // else only drops the conference's statuses.
                    if ((uint)r.pers_no == MyNumber)
                        ReloadMembership(c, conf);
                    break;
                case sub_member_1 r:
                    conf = r.conf_no;
                    if ((uint)r.pers_no == MyNumber)
                        DropMembership(c, conf);
                    break;
            }
            if (conf != 0)
                ForgetConference(c, conf);
            foreach (uint textNo in texts ?? new INT32[0])
                RefreshTextStat(c, textNo);
        }

        /// <summary>
        /// Drops both statuses of the conference but keeps its entry, so its name and membership
        /// data stay.
        /// </summary>
        void ForgetConference(Cache.Cache c, uint confNo)
        {
            lock (c.Sync)
            {
                c[confNo].UConf = null;
                c[confNo].Conf = null;
            }
        }

        /// <summary>The texts that a misc-info list comments or footnotes.</summary>
        static IEnumerable<INT32> Parents(IEnumerable<Misc_Info_1> miscInfo)
        {
            // Each item that implements IReferencingText_to carries the referenced text number in
            // Item. A null list gives none.
            return (miscInfo ?? new Misc_Info_1[0]).Select(m => m.Item).OfType<Misc_Info_1.IReferencingText_to>().Select(r => r.Item);
        }

        /// <summary>Each recipient of a text with the text's local number there.</summary>
        static List<KeyValuePair<uint, uint>> Recipients(Text_Stat_10 stat)
        {
            // A text's misc-info is a flat list in which a local_no follows the recipient entry it
            // belongs to, and conf tracks the last recipient seen. A text-referencing item resets
            // conf, so a later local_no is not given to that recipient. For example, recipient 5,
            // local_no 12, recipient 7, local_no 3 yields (5, 12) and (7, 3).
            var result = new List<KeyValuePair<uint, uint>>();
            uint conf = 0;
            foreach (Misc_Info_1 info in stat.misc_info)
            {
                var recipient = info.Item as Misc_Info_1.IRecipientish;
                var local = info.Item as Misc_Info_1.local_no;
                if (recipient != null)
                    conf = recipient.Item;
                else if (local != null && conf != 0)
                    result.Add(new KeyValuePair<uint, uint>(conf, local.Item));
                else if (info.Item is Misc_Info_1.IReferencingText)
                    conf = 0;
            }
            return result;
        }

        void OnNewText(async_new_text_10 message)
        {
            Cache.Cache c = cache;
            // Get creates the entry if needed. The message carries the status, so a new text is
            // cached without a request.
            Text text = c.Texts.Get(message.text_no);
            bool unread = false;
            lock (c.Sync)
            {
                text.TextStat = message.text_stat;
                text.Stale = false;
                foreach (var recipient in Recipients(message.text_stat))
                {
                    Cache.Cache.MemberConference conf = c[recipient.Key];
                    conf.UConf = null;
                    conf.Conf = null;
                    if (conf.IsMember && !conf.IsPassive)
                    {
                        conf.AddUnread(recipient.Value, message.text_no);
                        unread = true;
                    }
                }
            }
            RaiseTextUpdated(text);
            // The texts it comments or footnotes gain an entry in their misc-info, so their cached
            // statuses are refetched.
            foreach (uint parent in Parents(message.text_stat.misc_info))
                RefreshTextStat(c, parent);
            if (unread)
                RaiseUnreadChanged();
        }

        void OnDeletedText(async_deleted_text_10 message)
        {
            Cache.Cache c = cache;
            // Peek is used, so a deleted text the cache never held is not added.
            Text text = c.Texts.Peek(message.text_no);
            bool unread = false;
            lock (c.Sync)
            {
                foreach (var recipient in Recipients(message.text_stat))
                {
                    ForgetConference(c, recipient.Key);
                    unread |= c[recipient.Key].RemoveUnread(message.text_no);
                }
                c.Suspended.Remove(message.text_no);
                if (text != null)
                {
                    // A null, non-stale status makes the next Fetch ask the server again and makes
                    // AnswerFromCache decline it.
                    text.TextStat = null;
                    text.Stale = false;
                }
            }
            if (text != null)
                RaiseTextUpdated(text);
            foreach (uint parent in Parents(message.text_stat.misc_info))
                RefreshTextStat(c, parent);
            if (unread)
                RaiseUnreadChanged();
        }

        void OnNewRecipient(async_new_recipient_10 message)
        {
            Cache.Cache c = cache;
            uint confNo = message.conf_no;
            ForgetConference(c, confNo);
            Cache.Cache.MemberConference conf = c[confNo];
            if (!conf.IsMember || conf.IsPassive)
            {
                RefreshTextStat(c, message.text_no);
                return;
            }
            // Get adds the text to the cache, because RefreshTextStat ignores texts it has not
            // seen. The refresh then sends a fresh status request, and the Fetch below finds it in
            // flight and only queues its callback.
            c.Texts.Get(message.text_no);
            RefreshTextStat(c, message.text_no);
            Fetch(c, message.text_no, false, text =>
            {
                if (text.TextStat == null)
                    return;
                lock (c.Sync)
                    foreach (var recipient in Recipients(text.TextStat).Where(r => r.Key == confNo && conf.IsMember))
                        conf.AddUnread(recipient.Value, text.TextNo);
                RaiseUnreadChanged();
            });
        }

        void OnSubRecipient(async_sub_recipient_10 message)
        {
            Cache.Cache c = cache;
            // The text leaves this conference: its statuses are dropped, the text stops being
            // unread there, and its own status, which lists the recipients, is fetched again.
            ForgetConference(c, message.conf_no);
            bool unread;
            lock (c.Sync)
                unread = c[message.conf_no].RemoveUnread(message.text_no);
            RefreshTextStat(c, message.text_no);
            if (unread)
                RaiseUnreadChanged();
        }
    }
}
