using System;
using SharpKom.Asyncs;
using SharpKom.Requests;

namespace SharpKom.Server
{
    // The logged-in person's user area: read at login and again when the server says it changed.
    public partial class Server
    {
        volatile UserArea.UserArea currentUserArea = new UserArea.UserArea();
        volatile UserArea.UserAreaCache currentUserAreaCache = new UserArea.UserAreaCache(null);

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
            if ((uint)message.pers_no != MyNumber)
                return;
            var request = new get_text_1 { text = message.new_user_area };
            request.Complete += delegate
            {
                if (request.error.isError && (uint)message.new_user_area != 0)
                    return;
                SetUserArea(request.error.isError ? "" : (string)request.response);
                EventHandler<EventArgs<UserArea.UserArea>> handler = UserAreaUpdated;
                if (handler != null)
                    handler(this, new EventArgs<UserArea.UserArea>(currentUserArea));
            };
            Send(request);
        }

        /// <summary>At login: a fresh cache, my user area and my memberships.</summary>
        void StartCache()
        {
            var c = new Cache.Cache(ServerProtocolVersion);
            cache = c;
            CurrentConferenceNo = 0;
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
