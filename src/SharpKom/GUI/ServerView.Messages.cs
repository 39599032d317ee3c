/*
 * Subscribes the view to server announcements of messages, new texts and state changes, and
 * DropMessages removes them and sets the closing flag. A message passes the user-area filter,
 * waits for the sender and recipient names, and is then shown on the UI thread with a sound, a
 * status line and an optional history entry. A new text addressed to me by someone else gives a
 * sound and a status line. When AutoReconnect is on, a dropped connection starts one background
 * thread that tries to connect and log in again every five seconds.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using SharpKom.Asyncs;
using SharpKom.Requests;
using SharpKom.Server;
using SharpKom.Types;

namespace SharpKom.GUI
{
    /// <summary>What the server announces: messages and new letters; the offline cache; reconnecting.</summary>
    public partial class ServerView
    {
        /// <summary>
        /// Set only by DropMessages; the reconnect loop checks it, so closing the view stops
        /// further attempts.
        /// </summary>
        private bool closing;
        /// <summary>
        /// Either 0 or 1, swapped atomically, so at most one reconnect thread runs at a time.
        /// </summary>
        private int reconnecting;

        private void InitializeMessages()
        {
            server.AsyncHandler.async_send_message_1 += OnMessage;
            server.AsyncHandler.async_new_text_10 += OnNewText;
            server.StateChanged += OnStateChanged;
        }

        private void DropMessages()
        {
            closing = true;
            server.AsyncHandler.async_send_message_1 -= OnMessage;
            server.AsyncHandler.async_new_text_10 -= OnNewText;
            server.StateChanged -= OnStateChanged;
        }

        /// <summary>A LysKOM message: shown with its sender (once the names are known) and alerted, unless the user area filters its sender or recipient.</summary>
        private void OnMessage(async_send_message_1 message)
        {
            uint sender = message.sender, recipient = message.recipient;
            string text = message.message;
            if (server.CurrentUserAreaCache.IsFilterSender(sender) || (recipient != 0 && server.CurrentUserAreaCache.IsFilterRecipient(recipient)))
                return;
            // For a broadcast (recipient 0) the second request asks for the sender again, so no
            // stat is requested for conference 0.
            var names = new Request[] { new get_uconf_stat_8 { conference = sender }, new get_uconf_stat_8 { conference = recipient == 0 ? sender : recipient } };
            // The aggregator calls back once both requests finish; ShowMessage then reads both
            // names from the cache.
            new RequestAggregator(names, delegate { RunOnUI(() => ShowMessage(sender, recipient, text)); });
            foreach (var request in names)
                server.Send(request);
        }

        private void ShowMessage(uint sender, uint recipient, string text)
        {
            string from = server.MemberConferences[sender].Name, to = server.MemberConferences[recipient].Name;
            string title;
            SoundNotifications.Sound sound;
            // Recipient 0 is a broadcast, my own number is a personal message, and any other
            // number is a conference message, which is the only case that uses the recipient's
            // name.
            if (recipient == 0)
            {
                title = string.Format(LanguageManager.GetString("Message_Broadcast"), from);
                sound = SoundNotifications.Sound.SHARPKOM_Public_Alert;
            }
            else if (recipient == server.MyNumber)
            {
                title = string.Format(LanguageManager.GetString("Message_Personal"), from);
                sound = SoundNotifications.Sound.SHARPKOM_Personal_Alert;
            }
            else
            {
                title = string.Format(LanguageManager.GetString("Message_Group"), from, to);
                sound = SoundNotifications.Sound.SHARPKOM_Conference_Alert;
            }
            // A single timestamp serves both the window heading and the history line, so the two
            // match.
            DateTime now = DateTime.Now;
            new GenericTextDisplay(title, now.ToString("HH:mm") + " " + title).SetMessage(text);
            SoundNotifications.PlaySound(sound);
            SetStatus(title);
            if (Options.SaveInstantMessageHistory)
                File.AppendAllText(Path.Combine(Options.PreferencePath, "MessageHistory.txt"),
                    now.ToString("yyyy-MM-dd HH:mm:ss") + " " + title + Environment.NewLine + text + Environment.NewLine + Environment.NewLine);
        }

        /// <summary>A new text with me among its recipients and written by someone else is a new letter.</summary>
        private void OnNewText(async_new_text_10 message)
        {
            uint me = server.MyNumber;
            // Counts any misc-info item implementing IRecipientish whose number equals mine.
            bool toMe = message.text_stat.misc_info.Any(m => m.Item is Misc_Info_1.IRecipientish && (uint)((Misc_Info_1.IRecipientish)m.Item).Item == me);
            if (!toMe || (uint)message.text_stat.author == me)
                return;
            SoundNotifications.PlaySound(SoundNotifications.Sound.SHARPKOM_New_Letterbox_Message);
            uint author = message.text_stat.author;
            var request = new get_uconf_stat_8 { conference = author };
            // The status is set once the author's stat has arrived, so the name is read from the
            // cache.
            request.Complete += delegate { SetStatus(string.Format(LanguageManager.GetString("Status_NewLetter"), server.MemberConferences[author].Name)); };
            server.Send(request);
        }

        /// <summary>The file of this login's offline cache, under the preference folder.</summary>
        internal static string OfflineCacheFile(Server.Server server)
        {
            // Every character that is not a letter, digit or dot becomes an underscore: "my
            // host-1" becomes "my_host_1".
            string host = new string(server.ServerName.Select(c => char.IsLetterOrDigit(c) || c == '.' ? c : '_').ToArray());
            // Host, port and person number together give each login on each server its own file.
            return Path.Combine(Options.PreferencePath, "OfflineCache_" + host + "_" + server.ConnectionInfo.portNo + "_" + server.MyNumber + ".xml");
        }

        internal void SaveOfflineCache()
        {
            // Nothing is saved when the option is off or no one is logged in (MyNumber 0).
            if (!Options.UseOfflineCache || server.MyNumber == 0)
                return;
            try
            {
                server.SaveOfflineCache(OfflineCacheFile(server));
            }
            catch (IOException e)
            {
                // I/O errors are only logged, so the caller carries on.
                SharpKomLog.Log(e.ToString());
            }
        }

        /// <summary>With AutoReconnect, a connection that drops (not closed by the user) is opened and logged in again, every few seconds until it works.</summary>
        private void OnStateChanged(Connection.StateValue state)
        {
            // Exchange writes 1 and returns the old value, so a second drop while a thread is
            // already retrying gets 1 back and returns.
            if (state != Connection.StateValue.DISCONNECTED || closing || !Options.AutoReconnect || Interlocked.Exchange(ref reconnecting, 1) == 1)
                return;
            SetStatus(LanguageManager.GetString("Status_Reconnecting"));
            new Thread(delegate()
            {
                while (!closing)
                {
                    // The sleep comes before each try, so the first attempt happens five seconds
                    // after the drop.
                    Thread.Sleep(5000);
                    try
                    {
                        server.Connect();
                        server.Login();
                        // The loop ends only after both Connect and Login succeed; a
                        // LysKomException shows its message and starts another round.
                        break;
                    }
                    catch (LysKomException e)
                    {
                        SetStatus(string.Format(LanguageManager.GetString("Status_ReconnectFailed"), e.Message));
                    }
                }
                // Reset before reporting, so a later drop can start a new reconnect thread.
                Interlocked.Exchange(ref reconnecting, 0);
                if (!closing)
                    RunOnUI(delegate
                    {
                        SetStatus(string.Format(LanguageManager.GetString("Status_LoggedIn"), server.MyName, server.ServerName));
                        RefreshConferences();
                    });
            }) { IsBackground = true, Name = "Reconnect " + server.ServerName }.Start();
        }
    }
}
