/*
 * Text command that toggles the server view's visual diff for one text number.
 */
namespace SharpKom.Commands {
    class DiffToggleCommand : BaseTextCommand {
        protected override void Execute(SharpKom.GUI.ServerView serverview, uint textNo) {
            serverview.ToggleVisualTextDiff(textNo);
        }
    }
}
