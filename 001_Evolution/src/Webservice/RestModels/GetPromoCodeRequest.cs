/*
 * Promo code request for a receiver, and a reply holding a numeric result and unlocked product
 * ids.
 */
namespace Evolution.Webservice.RestModels {
    public class GetPromoCodeRequest
    {
        public int ReceiverId;
        public string Code;
    }
    
    public class GetPromoCodeResponse {
        public int PromoCodeResponse;
        public string[] UnlockedProductIds;
    }
}
