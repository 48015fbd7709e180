/*
 * Request body for buying a regional bundle. The constructor reads ICategoryMapper from
 * ServiceContainer and stores the int category ids it returns for the purchase identifier.
 */
using Evolution;
using Evolution.IAP;
using Evolution.Interfaces;
using System;

namespace QuizCore.Webservice.RestModels
{
	[Serializable]
	public class BuyRegionalBundlePackRequest
	{
		public BuyRegionalBundlePackRequest(int userId, IAPIdentifier identifier)
		{
			UserId = userId;
			Identifiers = ServiceContainer.Instance.GetService<ICategoryMapper>()
				.GetCategoriesFromIdentifer(identifier);
		}
		public int UserId { get; private set; }
		public int[] Identifiers { get; private set; }
    }
}
