using SharpKom.Requests;

namespace SharpKom.GUI
{
    /// <summary>Conferences: the conference info window, creating a conference and changing a name.</summary>
    public partial class ServerView
    {
        /// <summary>Opens the info window of the conference or person; not for 0 (no current conference).</summary>
        public ConfInfoForm ShowConfInfo(uint confNo)
        {
            if (confNo == 0)
            {
                SetStatus(LanguageManager.GetString("Status_NoConference"));
                return null;
            }
            var form = new ConfInfoForm(this, confNo);
            form.Show(mainForm);
            return form;
        }

        /// <summary>Asks for a new name of the conference or person and changes it on the server.</summary>
        public void ChangeName(uint confNo)
        {
            if (confNo == 0)
            {
                SetStatus(LanguageManager.GetString("Status_NoConference"));
                return;
            }
            string name = server.MemberConferences[confNo].Name;
            new StringInput(LanguageManager.GetString("StringInput_ChangeConfName_Title"),
                string.Format(LanguageManager.GetString("StringInput_ChangeConfName_Description"), name, confNo), name, newName =>
                {
                    var request = new change_name_1 { conference = confNo, new_name = newName };
                    request.Complete += StatusHandler(string.Format(LanguageManager.GetString("Status_NameChanged"), name, newName)).OnComplete;
                    request.Complete += delegate { RunOnUI(RefreshConferences); };
                    server.Send(request);
                }).Show(this);
        }

        /// <summary>Asks for a name, creates a conference with it on the server and opens its info window (when its name is known).</summary>
        public void CreateConference()
        {
            new StringInput(LanguageManager.GetString("CreateConference_Title"), LanguageManager.GetString("CreateConference_Description"), "", name =>
            {
                var request = new create_conf_10 { name = name };
                request.Complete += StatusHandler(string.Format(LanguageManager.GetString("Status_ConferenceCreated"), name)).OnComplete;
                request.Complete += delegate
                {
                    if (request.error.isError)
                        return;
                    var stat = new get_uconf_stat_8 { conference = request.response };
                    stat.Complete += delegate { RunOnUI(() => ShowConfInfo(request.response)); };
                    server.Send(stat);
                };
                server.Send(request);
            }).Show(this);
        }
    }
}
