/*
 * Text command that ignores the given text number and asks the server view to jump to the thread's
 * root text.
 */
using SharpKom.Types;
using SharpKom.Requests;
using SharpKom.Server;

namespace SharpKom.Commands
{
    class GoToRootTextCommand : BaseTextCommand
    {
        protected override void Execute(GUI.ServerView serverview, uint textNo)
        {
            serverview.NavigateTextTree(GUI.TextWalker.SearchMode.Root);
        }
    }
}
