/*
 * Server-level command, not bound to any text, that opens the friends viewer through the server
 * view and gives its menu entry a user icon.
 */
using System.Drawing;

using SharpKom.Types;

namespace SharpKom.Commands
{
    class ShowFriendsCommand : BaseServerCommand
    {
        protected override void Execute(GUI.ServerView serverview)
        {
            serverview.ShowFriendsViewer();
        }

        public override Image MenuImage
        {
            get { return Properties.Resources.User_16; }
        }
    }
}
