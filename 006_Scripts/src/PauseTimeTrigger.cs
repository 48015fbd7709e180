/// <summary>
/// Sets the question controller's pause flag to PauseTime and pauses or resumes its ticking sound
/// to match.
/// </summary>
public class PauseTimeTrigger : Command
{
    public bool PauseTime;
    public QuestionViewController QuestionViewController;

    public override void Execute()
    {
        QuestionViewController.PauseTime = PauseTime;
        QuestionViewController.PauseTickingSound(PauseTime);
    }
}
