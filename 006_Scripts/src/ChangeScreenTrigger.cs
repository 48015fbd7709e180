/*
 * Command that switches the ScreenManager to Screen, passing DontPushOnStack along with the
 * change.
 */
using Assets.Scripts.Types;

public class ChangeScreenTrigger : Command
{
    public bool DontPushOnStack;
    public UIScreen Screen;

	#region implemented abstract members of Command

	public override void Execute()
	{
		MonoSingleton<ScreenManager>.Instance.ChangeScreen(Screen, DontPushOnStack);
	}

	#endregion
}
