/*
 * Text command that sets a mark on the given text through the server view and shows a pin icon in
 * menus.
 */
using System.Drawing;

namespace SharpKom.Commands
{
	public class SetTextMarkCommand : BaseTextCommand
	{
		protected override void Execute(GUI.ServerView serverview, uint textNo)
		{
			serverview.SetTextMark(textNo);
		}

		public override Image MenuImage
		{
            get { return Properties.Resources.pin_16; }
		}
	}
}
