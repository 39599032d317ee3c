namespace SharpKom.Commands {
    #region Commands

    //I goto conference command
    internal class GotoConferenceCommand : BaseServerCommand {
        #region Overrides of BaseServerCommand


        protected override void Execute(GUI.ServerView serverview) {
            serverview.GotoConference();
        }

        #endregion


    }

public abstract class BaseConferenceCommand : BaseCommand
{ 
   protected abstract void Execute(GUI.ServerView serverview, uint confNo);

   public sealed override void Execute(GUI.MainForm mainForm, GUI.ServerView serverview, uint? intParam)
   {
      if (serverview != null && serverview.Server != null)
      { 
          uint confNo = serverview.Server.CurrentConferenceNo;
          if (intParam.HasValue)
          {
              confNo = intParam.Value;
          }
          Execute(serverview, confNo);
      }
   }
}
    
    internal class GotoConferenceDirectCommand : BaseConferenceCommand
    {
        #region Overrides of BaseConferenceCommand

        protected override void Execute(GUI.ServerView serverview, uint confNo)
        {
            serverview.GotoConference(confNo);
        }
        public override bool IsMenuCommand
        {
            get
            {
                return false;
            }
        }
        public override bool IsMinibufferCommand
        {
            get
            {
                return false;
            }
        }

        #endregion
    }
    #endregion
}
