/*
 * A conference command whose Execute ignores its server view and conference number and does
 * nothing, and which reports false for menu, minibuffer and shortcut use.
 */
using SharpKom.Server;
using SharpKom.GUI;

namespace SharpKom.Commands {
    class GetFAQCommand : BaseConferenceCommand {

        protected override void Execute(ServerView serverview, uint confNo) {
        }

        public override bool IsMenuCommand {
            get {
                return false;
            }
        }

        public override bool IsMinibufferCommand {
            get {
                return false;
            }
        }

        public override bool IsShortcutCommand {
            get {
                return false;
            }
        }
    }
}
