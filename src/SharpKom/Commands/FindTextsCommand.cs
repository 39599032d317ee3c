/*
 * Server command that opens text search in the server view and shows a search icon in menus.
 */
using System.Drawing;

namespace SharpKom.Commands
{
	class FindTextsCommand : BaseServerCommand
	{
		protected override void Execute(GUI.ServerView serverview)
		{
			serverview.FindTexts();
		}

		public override Image MenuImage
		{
			get
			{
				return Properties.Resources.search;
			}
		}
	}
}
