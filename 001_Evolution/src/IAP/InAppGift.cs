/*
 * Serializable record of a product gift between two users, and whether it was received.
 */
using System;

namespace Evolution.IAP {
    [Serializable]
    public class InAppGift
    {
        public int SenderId;
        public int ReceiverId;
        public string From;
        public string To;
        public string Product;
        public bool Received;
    }
}
