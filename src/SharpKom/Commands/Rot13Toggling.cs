/*
 * Text command that toggles rot13 display of one text in the server view.
 */
namespace SharpKom.Commands {
    class Rot13ToggleCommand : BaseTextCommand {
        protected override void Execute(SharpKom.GUI.ServerView serverview, uint textNo) {
            serverview.ToggleRot13(textNo);
        }
    }
}
