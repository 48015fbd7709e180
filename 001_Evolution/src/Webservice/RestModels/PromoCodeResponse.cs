/*
 * Promo code outcomes: -1 invalid, 0 redeemed, 1 already used.
 */
namespace Evolution.Webservice.RestModels  
{
	public enum PromoCodeResponse  
	{
		InvalidCode = -1,
		Success = 0,
		PromoCodeAlreadyUsed = 1,
		Invalid = InvalidCode,
		Redeemed = Success,
	}
}
