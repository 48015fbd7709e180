/// <summary>
/// Popup type with no members of its own; all of its behaviour comes from GenericPopup.
/// </summary>
public class RegionStatsSelectorPopupViewController : GenericPopup
{
}
