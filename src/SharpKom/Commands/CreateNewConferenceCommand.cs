/*
 * Server command that asks the server view to create a conference.
 */
using SharpKom.Server;

namespace SharpKom.Commands {
    class CreateNewConferenceCommand :BaseServerCommand{
        protected override void Execute(SharpKom.GUI.ServerView serverview) {
            serverview.CreateConference();
        }
    }
}
