/*
 * Passes the selected conference number to the server view's rename action.
 */
namespace SharpKom.Commands
{
	class ChangeNameCommand : BaseConferenceCommand
	{
		protected override void Execute(GUI.ServerView serverview, uint confNo)
		{
			serverview.ChangeName(confNo);
		}
	}
}
