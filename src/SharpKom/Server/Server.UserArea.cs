using System;
using System.Collections.Generic;
using System.Linq;
using SharpKom.Asyncs;
using SharpKom.Requests;
using SharpKom.Types;

namespace SharpKom.Server
{
    // The logged-in person's user area: read at login and again when the server says it changed.
    public partial class Server
    {
        volatile UserArea.UserArea currentUserArea = new UserArea.UserArea();
        volatile UserArea.UserAreaCache currentUserAreaCache = new UserArea.UserAreaCache(null);
        uint savedUserAreaTextNo;
        HashSet<uint> autoReviewed = new HashSet<uint>();

        /// <summary>My user area (its text read as ISO-8859-1); empty when I have none. Never null.</summary>
        public UserArea.UserArea CurrentUserArea
        {
            get { return currentUserArea; }
        }

        /// <summary>The friends, morons and filters of CurrentUserArea.</summary>
        public UserArea.UserAreaCache CurrentUserAreaCache
        {
            get { return currentUserAreaCache; }
        }

        /// <summary>CurrentUserArea changed (async-new-user-area), on the reader thread.</summary>
        public event EventHandler<EventArgs<UserArea.UserArea>> UserAreaUpdated;

        /// <summary>At login, on the caller's thread.</summary>
        void LoadUserArea()
        {
            uint textNo = Call(new get_person_stat_1 { pers_no = MyNumber }).response.user_area;
            string text = "";
            if (textNo != 0)
            {
                try
                {
                    text = Call(new get_text_1 { text = textNo }).response;
                }
                catch (LysKomException e)
                {
                    SharpKomLog.Log("The user area " + textNo + " could not be read: " + e.Message);
                }
            }
            SetUserArea(text);
        }

        void SetUserArea(string text)
        {
            var userArea = new UserArea.UserArea(text);
            currentUserAreaCache = new UserArea.UserAreaCache(userArea);
            currentUserArea = userArea;
        }

        void OnNewUserArea(async_new_user_area_11 message)
        {
            if ((uint)message.pers_no != MyNumber || (uint)message.new_user_area == savedUserAreaTextNo)
                return;
            var request = new get_text_1 { text = message.new_user_area };
            request.Complete += delegate
            {
                if (request.error.isError && (uint)message.new_user_area != 0)
                    return;
                SetUserArea(request.error.isError ? "" : (string)request.response);
                RaiseUserAreaUpdated();
            };
            Send(request);
        }

        void RaiseUserAreaUpdated()
        {
            RaiseEach(UserAreaUpdated, one => one(this, new EventArgs<UserArea.UserArea>(currentUserArea)), "UserAreaUpdated");
        }

        /// <summary>
        /// Stores the user area on the server: a new text of content type x-kom/user-area with no
        /// recipients (create-text), made my user area (set-user-area); then it is CurrentUserArea and
        /// UserAreaUpdated is raised. <paramref name="onComplete"/> (may be null) gets the call that
        /// failed or the last one, on the reader thread.
        /// </summary>
        public void SaveUserArea(UserArea.UserArea userArea, Request.OnComplete onComplete)
        {
            string text = userArea.ToText();
            var aux = new[] { new Aux_Item_Input_10 { TagAsEnum = Aux_Item_Tags.content_type, data = "x-kom/user-area", flags = new Aux_Item_Flags_10() } };
            var create = new create_text_10 { text = text, misc_info = new Misc_Info_1[0], aux_items = aux };
            create.Complete += delegate
            {
                if (create.error.isError)
                {
                    onComplete?.Invoke(create);
                    return;
                }
                savedUserAreaTextNo = create.response;
                var set = new set_user_area_2 { pers_no = MyNumber, user_area = create.response };
                set.Complete += delegate
                {
                    if (!set.error.isError)
                    {
                        SetUserArea(text);
                        RaiseUserAreaUpdated();
                    }
                    onComplete?.Invoke(set);
                };
                Send(set);
            };
            Send(create);
        }

        /// <summary>
        /// NextUnreadText with skip-texts-by-morons: while the next text is by a moron it is marked read
        /// unseen. Calls back with the text (0 when the conference is done): at once when the setting
        /// is off or the status is cached, else on the reader thread.
        /// </summary>
        public void NextUnreadText(Action<uint> callback)
        {
            uint textNo = NextUnreadText();
            if (textNo == 0 || !CurrentUserArea.SharpKomBlock.skip_texts_by_morons__OrDefault(false))
            {
                callback(textNo);
                return;
            }
            Fetch(cache, textNo, false, text =>
            {
                if (text.TextStat == null || !CurrentUserAreaCache.IsMoron(text.TextStat.author))
                {
                    callback(textNo);
                    return;
                }
                MarkAsRead(textNo);
                NextUnreadText(callback);
            });
        }

        /// <summary>
        /// With nothing left to read: the lowest marked text (get-marks) whose mark type is among the
        /// auto-review-mark-types and that has not been shown so since the login, 0 if none. Calls
        /// back at once when no type is chosen, else on the reader thread.
        /// </summary>
        public void NextAutoReviewText(Action<uint> callback)
        {
            List<int> types = CurrentUserArea.SharpKomBlock.auto_review_mark_types__OrDefault();
            if (types.Count == 0)
            {
                callback(0);
                return;
            }
            var request = new get_marks_1();
            request.Complete += delegate
            {
                HashSet<uint> reviewed = autoReviewed;
                uint textNo;
                lock (reviewed)
                {
                    textNo = request.error.isError ? 0 : request.response.Where(m => types.Contains((byte)m.type) && !reviewed.Contains(m.text_no))
                        .Select(m => (uint)m.text_no).DefaultIfEmpty(0u).Min();
                    reviewed.Add(textNo);
                }
                callback(textNo);
            };
            Send(request);
        }

        /// <summary>At login: a fresh cache, my user area and my memberships.</summary>
        void StartCache()
        {
            var c = new Cache.Cache(ServerProtocolVersion);
            cache = c;
            CurrentConferenceNo = 0;
            autoReviewed = new HashSet<uint>();
            LoadUserArea();
            LoadMemberships(c);
        }

        void SubscribeCacheAsyncs()
        {
            AsyncHandler.async_new_text_10 += OnNewText;
            AsyncHandler.async_deleted_text_10 += OnDeletedText;
            AsyncHandler.async_new_recipient_10 += OnNewRecipient;
            AsyncHandler.async_sub_recipient_10 += OnSubRecipient;
            AsyncHandler.async_new_user_area_11 += OnNewUserArea;
            AsyncHandler.async_new_motd_11 += m => ForgetConference(cache, m.conf_no);
        }
    }
}
