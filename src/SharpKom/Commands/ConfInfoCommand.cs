namespace SharpKom.Commands
{
    /// <summary>Opens the info window of the conference (the current one, or the one of the context menu).</summary>
    class ConfInfoCommand : BaseConferenceCommand
    {
        /// <summary>
        /// Only the conference number reaches this command; the view opens the window.
        /// </summary>
        protected override void Execute(GUI.ServerView serverview, uint confNo)
        {
            serverview.ShowConfInfo(confNo);
        }
    }
}
