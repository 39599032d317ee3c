using SharpKom.Requests;

namespace SharpKom.GUI
{
    /// <summary>People: who is on, the friends panel and what I am doing.</summary>
    public partial class ServerView
    {
        private FriendsViewer friendsViewer;
        private ChangeWhatAmIDoing changeWhatAmIDoing;

        /// <summary>Opens the who-is-on window for this server.</summary>
        public void ShowWhoIsOn()
        {
            new WhoIsOnForm(server, this).Show(mainForm);
        }

        /// <summary>Opens who is on as a text table.</summary>
        public void ShowWhoIsOnAsText()
        {
            new WhoIsOnCommandObject().StartWhoIsOn(server);
        }

        /// <summary>Docks the friends panel of this server (made once, then it follows the asyncs; shown before they come).</summary>
        public void ShowFriendsViewer()
        {
            bool made = friendsViewer == null || friendsViewer.IsDisposed;
            if (made)
                friendsViewer = new FriendsViewer(this);
            friendsViewer.Show(mainForm.dockPanel);
            if (made)
                friendsViewer.InitAsyncs();
        }

        /// <summary>Shows the window where the user says what he or she is doing.</summary>
        public void ShowChangeWhatAmIDoing()
        {
            if (changeWhatAmIDoing == null || changeWhatAmIDoing.IsDisposed)
                changeWhatAmIDoing = new ChangeWhatAmIDoing(this);
            changeWhatAmIDoing.Show(mainForm.dockPanel);
        }

        /// <summary>Tells the server what I am doing (change-what-i-am-doing): it shows in who is on.</summary>
        public void SetWhatImDoing(string whatAmIDoing)
        {
            var request = new change_what_i_am_doing_1 { what_am_i_doing = whatAmIDoing };
            request.Complete += StatusHandler(string.Format(LanguageManager.GetString("Status_WhatAmIDoing"), whatAmIDoing)).OnComplete;
            server.Send(request);
        }
    }
}
