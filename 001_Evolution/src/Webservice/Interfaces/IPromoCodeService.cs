/*
 * Redeems a promo code, passing the server response to an optional callback.
 */
using System;
using Evolution.Webservice.RestModels;

namespace Evolution.Webservice.Interfaces
{
	public interface IPromoCodeService  
	{
		void UseCode(string code, Action<GetPromoCodeResponse> callback = null);
	}
}
