/*
 * Names four file kinds plus Unknown; aliases share their values.
 */
namespace Evolution.Common
{
	public enum FileType
	{
		Image,
		Audio,
		Video,
		Generic,
		Unknown,
		Texture = Image,
		Undefined = Unknown,
		Movie = Video,
	}
}
