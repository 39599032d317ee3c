/*
 * Reusable completion callback for a Request. On error it shows a warning box on the parent
 * control's UI thread; on success it raises StatusChanged with the stored message.
 */
using System;
using System.Windows.Forms;
using SharpKom.Server;
using SharpKom.Requests;

namespace SharpKom.GUI {
    public class StandardCompletionHandler {
        public event ServerView.OnStatusChanged StatusChanged;

        private String successMessage;
        private Control parent;

        public StandardCompletionHandler(String successMessage, Control parent) {
            this.successMessage = successMessage;
            this.parent = parent;
        }

        public void OnComplete(Request req) {
            // The handler unsubscribes itself, so a request triggers it at most once.
            req.Complete -= new Request.OnComplete(OnComplete);

            if (req.error.isError) {
                String description = Errors.ErrorMessage(req.error);

                // Invoke marshals the message box to the parent's thread and blocks the caller
                // until the box is dismissed.
                parent.Invoke(new MessageBoxShow(MessageBox.Show), new object[] { description, Server.Server.client_name, MessageBoxButtons.OK, MessageBoxIcon.Warning });
            }
            else
            {
                if (StatusChanged != null)
                    StatusChanged(successMessage);
            }
        }

        delegate DialogResult MessageBoxShow(string m, string t, MessageBoxButtons b, MessageBoxIcon i);
    }
}
