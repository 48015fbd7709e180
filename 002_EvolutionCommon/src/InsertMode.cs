/*
 * Two insertion modes; TopItems is an alias with First's value.
 */
namespace Evolution.Common
{
	public enum InsertMode
	{
		Normal,
		First,
		TopItems = First,
	}
}
