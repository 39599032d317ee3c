/*
 * Three commands, each passing straight to one ServerView method; through BaseServerCommand they
 * run only when a server view is in front, and do nothing otherwise.
 */
using System.Drawing;

namespace SharpKom.Commands
{
    /// <summary>Who is on, in a window.</summary>
    class WhoIsOnCommand : BaseServerCommand
    {
        protected override void Execute(GUI.ServerView serverview)
        {
            serverview.ShowWhoIsOn();
        }

        /// <summary>
        /// Only WhoIsOnCommand supplies a menu image; the other two keep the base null and show
        /// their menu text alone.
        /// </summary>
        public override Image MenuImage
        {
            get { return Properties.Resources.Users; }
        }
    }

    /// <summary>Who is on, as a text table.</summary>
    class WhoIsOnTextCommand : BaseServerCommand
    {
        protected override void Execute(GUI.ServerView serverview)
        {
            serverview.ShowWhoIsOnAsText();
        }
    }

    class ChangeWhatAmIDoingCommand : BaseServerCommand
    {
        protected override void Execute(GUI.ServerView serverview)
        {
            serverview.ShowChangeWhatAmIDoing();
        }
    }
}
