/*
 * A server command that asks the server view to unsuspend all conferences in one call.
 */
using SharpKom.Server;
using SharpKom.GUI;

namespace SharpKom.Commands {
    class UnsuspendAllConferencesCommand : BaseServerCommand {

        protected override void Execute(ServerView serverview) {
            serverview.UnsuspendAllConferences();
        }
    }
}
