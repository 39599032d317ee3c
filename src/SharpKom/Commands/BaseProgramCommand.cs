/*
 * Adapts the shared command entry point for commands that need only the main form: the server view
 * and number are dropped, and nothing runs when the main form is null.
 */
namespace SharpKom.Commands {
    public abstract class BaseProgramCommand : BaseCommand {

        public sealed override void Execute(SharpKom.GUI.MainForm mainForm, SharpKom.GUI.ServerView serverview, uint? intParam) {
            if (mainForm != null) {
                Execute(mainForm);
            }
        }
        protected abstract void Execute(SharpKom.GUI.MainForm mainForm);
    }
}
