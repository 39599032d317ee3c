namespace SharpKom.Commands
{
    /// <summary>Shows or hides the text info panel for the text.</summary>
    internal class TextInfoToggleCommand : BaseTextCommand
    {
        protected override void Execute(GUI.ServerView serverview, uint textNo)
        {
            serverview.ToggleTextInfo(textNo);
        }
    }
}
