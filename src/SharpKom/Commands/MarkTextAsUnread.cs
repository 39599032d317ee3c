namespace SharpKom.Commands
{
   #region Commands
   
   //Mark Text As Unread command
   internal class MarkTextAsUnreadCommand : BaseTextCommand
   {
      #region Overrides of BaseTextCommand


      protected override void Execute(GUI.ServerView serverview,uint textNo)
      {
          serverview.MarkTextAsUnread(textNo);
      }
      #endregion

       public override bool IsMenuCommand
       {
           get
           {
               return false;
           }
       }
   }


 #endregion
}
