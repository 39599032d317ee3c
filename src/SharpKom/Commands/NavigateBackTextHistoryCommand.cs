/*
 * A server command that hands stepping back through the text history to the server view, and shows
 * the undo edit image in menus.
 */
using SharpKom.Server;
using SharpKom.GUI;

namespace SharpKom.Commands {
    class NavigateBackTextHistoryCommand : BaseServerCommand {

        protected override void Execute( ServerView serverview ) {
            serverview.NavigateBackTextHistory();
        }

        public override System.Drawing.Image MenuImage {
            get {
                return SharpKom.Properties.Resources.Edit_UndoHS;
            }
        }
    }
}
