/// <summary>
/// Enumerates three values matching Unity's Awake, Start and Update messages.
/// </summary>
public enum UpdateOn
{
    Awake,
    Start,
    Update
}
