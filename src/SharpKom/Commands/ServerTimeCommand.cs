/*
 * Server command that asks the server view for the server time.
 */
namespace SharpKom.Commands
{
	class ServerTimeCommand : BaseServerCommand
	{
		protected override void Execute(GUI.ServerView serverview)
		{
			serverview.GetServerTime();
		}

		/// <summary>
		/// Returning false keeps this command off the status bar.
		/// </summary>
		public override bool ShowInStatusbar
		{
			get
			{
				return false;
			}
		}
	}
}
