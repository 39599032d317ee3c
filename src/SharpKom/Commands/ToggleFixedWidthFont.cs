/*
 * Program command that flips the shared UseFixedFont option each time it runs.
 */
using SharpKom.GUI;

namespace SharpKom.Commands {
    class ToggleFixedWidthFont : BaseProgramCommand {
        protected override void Execute(MainForm mainForm) {
            Options.UseFixedFont = !Options.UseFixedFont;
        }
    }
}
