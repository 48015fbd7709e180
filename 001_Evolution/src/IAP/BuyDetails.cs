namespace Evolution.IAP
{
    /// <summary>
    /// Encapsules buy information for Verification Service
    /// </summary>
    public struct BuyDetails
    {
        /// <summary>
        /// The user who initiated the buy process.
        /// </summary>
        public int BuyerId;
        /// <summary>
        /// The player that receives the bought money or goods.
        /// </summary>
        public int RecipientId;

        /// <summary>
        /// The Id of the bought resource.
        /// </summary>
        public string ProductId;
    }
}
