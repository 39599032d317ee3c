/*
 * On construction, starts an asynchronous chain that finds each text the current text comments on.
 * For each one whose author matches the current text's author, it fetches the complete text and
 * passes it to the callback. The callback may therefore fire zero, one or several times, once per
 * matching comment_to entry.
 */
using System.Windows.Forms;
using SharpKom.Cache;
using SharpKom.Server;
using SharpKom.GUI;
using SharpKom.Types;

namespace SharpKom.GUI {
    class DiffChecker {
        Server.Server server;
        SharpKom.Cache.Text currentText;
        SharpKom.Cache.TextCollection.OnTextUpdated callbackIfDiff;

        public DiffChecker(Server.Server server, Cache.Text currentText, Cache.TextCollection.OnTextUpdated callbackIfDiff) {
            this.server = server;
            this.currentText = currentText;
            this.callbackIfDiff = callbackIfDiff;
            CheckForDiffApplicability();
        }

        private void CheckForDiffApplicability() {
            foreach (Misc_Info_1 miscInfo in currentText.Misc_Info) {
                Misc_Info_1.comment_to commentTo = miscInfo.Item as Misc_Info_1.comment_to;
                if (commentTo != null) {
                    server.GetTextStatAsync(commentTo.Item, OnCommentToTextStatComplete);
                }
            }
        }

        void OnCommentToTextStatComplete(Text text) {
            // Commented texts by other authors are dropped without calling back.
            if (currentText.Author == text.Author) {
                server.GetCompleteTextAsync(text.TextNo, callbackIfDiff);
            }
        }
    }
}
