/*
 * Declares purchase operations for regional packs, bundle packs and products bought for friends,
 * plus retrieval of gifts, each reporting back through a callback.
 */
using Evolution.IAP;
using System;
using System.Collections.Generic;
namespace QuizCore.Webservice.Interfaces
{
    public interface IInAppPurchasesService
    {
        /// <summary>
        /// The bool callback defaults to null, so implementations must handle callers that pass
        /// none.
        /// </summary>
        void BuyRegionalPack(int recipientId, IAPIdentifier region, Action<bool> callback = null);
        void BuyRegionalBundlePack(int recipientId, IAPIdentifier id, Action<bool> callback = null);
        void BuyProductForFriend(BuyDetails details, Action<bool> callback = null);
        void GetGifts(Action<List<InAppGift>> callback);
    }
}
