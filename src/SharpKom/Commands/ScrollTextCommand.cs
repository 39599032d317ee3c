/*
 * A server command that forwards to the server view's space handling and shows a right-arrow image
 * in menus. It reports false both for minibuffer use and for display in the status bar.
 */
using SharpKom.Server;
using System.Security.Cryptography;
using System.Drawing;
using System.Windows.Forms;
using SharpKom.GUI;

namespace SharpKom.Commands {
    class ScrollTextCommand : BaseServerCommand {

        protected override void Execute(ServerView serverview) {
            serverview.ProcessSpace();
        }

        public override Image MenuImage {
            get {
                return SharpKom.Properties.Resources.RightArrowHS;
            }
        }

        public override bool IsMinibufferCommand {
            get {
                return false;
            }
        }

        public override bool ShowInStatusbar {
            get {
                return false;
            }
        }
    }
}
