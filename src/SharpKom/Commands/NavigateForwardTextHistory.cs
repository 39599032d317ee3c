using System.Drawing;
using SharpKom.Properties;

namespace SharpKom.Commands
{
   #region Commands
   
   //Navigate Forward Text History command
   internal class NavigateForwardTextHistoryCommand : BaseServerCommand
   {
      #region Overrides of BaseServerCommand


      protected override void Execute(GUI.ServerView serverview)
      {
          serverview.NavigateForwardTextHistory();
      }
      #endregion

       public override System.Drawing.Image MenuImage
       {
           get
           {
               return Resources.Edit_RedoHS;
           }
       }
   }


 #endregion
}
