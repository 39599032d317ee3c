namespace SharpKom.Commands
{
    /// <summary>Switches the server view between the classic text view and the thread tree view.</summary>
    class ToggleTreeViewCommand : BaseServerCommand
    {
        protected override void Execute(GUI.ServerView serverview)
        {
            serverview.ToggleTreeView();
        }
    }
}
