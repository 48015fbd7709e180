/// <summary>
/// Calls the inherited Invoke each time the category controller raises MiniGameChosen, and
/// unsubscribes on destroy while the controller still exists.
/// </summary>
public class MiniGamesTutorialTrigger : InstantiateGenericTutorial
{
    public SelectCategoryViewController CategoryViewController;

    protected override void Awake()
    {
        base.Awake();
        CategoryViewController.MiniGameChosen += Invoke;
    }

    private void OnDestroy()
    {
        if(CategoryViewController != null)
            CategoryViewController.MiniGameChosen -= Invoke;
    }
}
