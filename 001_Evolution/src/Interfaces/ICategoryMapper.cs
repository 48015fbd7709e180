/*
 * Maps an in-app purchase identifier to category numbers or a single category name.
 */
namespace Evolution.Interfaces
{
	public interface ICategoryMapper
	{
		int[] GetCategoriesFromIdentifer(IAP.IAPIdentifier identifier);
		string GetCategoryFromIdentifier(IAP.IAPIdentifier region);
	}
}
