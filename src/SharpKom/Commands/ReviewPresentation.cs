namespace SharpKom.Commands
{
#region Commands
   
//Review Presentation command
   internal class ReviewPresentationCommand : BaseServerCommand 
   {
      #region Overrides of BaseServerCommand


      protected override void Execute(GUI.ServerView serverview)
      {
         serverview.ReviewPresentation(serverview.Server.CurrentConferenceNo);
      }
      #endregion
   }

   
#endregion
}
