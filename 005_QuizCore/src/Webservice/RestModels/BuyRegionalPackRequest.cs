/*
 * Request body for buying one regional pack. The identifier is mapped through ICategoryMapper to a
 * category, and CategoryIdToString turns that category into the int Region.
 */
using Evolution;
using Evolution.IAP;
using Evolution.Interfaces;

namespace QuizCore.Webservice.RestModels
{
	class BuyRegionalPackRequest
	{
		public int Region;
		public int UserId;

		public BuyRegionalPackRequest(int userId, IAPIdentifier region)
		{
            UserId = userId;
			var id = CategoryIdToString.GetIdFromString(ServiceContainer.Instance.GetService<ICategoryMapper>().GetCategoryFromIdentifier(region));
			Region = id;
		}
	}
}
