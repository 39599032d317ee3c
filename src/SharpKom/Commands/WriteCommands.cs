using SharpKom.GUI;

namespace SharpKom.Commands
{
    /// <summary>A new text to the conference (the current one, or the one of the context menu).</summary>
    internal class WriteTextCommand : BaseConferenceCommand
    {
        protected override void Execute(ServerView serverview, uint confNo)
        {
            serverview.CreateNewText(confNo);
        }
    }

    internal class WriteLetterCommand : BaseServerCommand
    {
        protected override void Execute(ServerView serverview)
        {
            serverview.CreateNewLetter();
        }
    }

    internal class WriteCommentCommand : BaseTextCommand
    {
        protected override void Execute(ServerView serverview, uint textNo)
        {
            serverview.CreateComment(textNo);
        }
    }

    internal class WritePrivateReplyCommand : BaseTextCommand
    {
        protected override void Execute(ServerView serverview, uint textNo)
        {
            serverview.CreatePrivateReply(textNo);
        }
    }

    internal class WriteFootnoteCommand : BaseTextCommand
    {
        protected override void Execute(ServerView serverview, uint textNo)
        {
            serverview.CreateFootnote(textNo);
        }
    }

    /// <summary>New texts break their lines at 70 characters, or not.</summary>
    internal class ToggleBreakAt70Command : BaseProgramCommand
    {
        protected override void Execute(MainForm mainForm)
        {
            Options.BreakAt70 = !Options.BreakAt70;
        }
    }

    /// <summary>The debug form that floods a conference with a tree of texts.</summary>
    internal class EvilSenderCommand : BaseServerCommand
    {
        protected override void Execute(ServerView serverview)
        {
            serverview.ShowEvilSender();
        }
    }
}
