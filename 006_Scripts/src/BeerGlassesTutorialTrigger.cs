/// <summary>
/// Starts the tutorial popup once the round list is populated, and unsubscribes on its first run so
/// later populations do not show it again.
/// </summary>
public class BeerGlassesTutorialTrigger : InstantiateCustomTutorialPopup
{
    public RoundListPopulator RoundListPopulator;

    protected override void Awake()
    {
        base.Awake();
        RoundListPopulator.Populated += Execute;
    }

    public override void Execute()
    {
        base.Execute();
        RoundListPopulator.Populated -= Execute;
    }
}
