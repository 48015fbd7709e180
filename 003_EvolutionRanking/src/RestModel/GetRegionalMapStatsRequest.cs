namespace Evolution.Ranking.RestModel
{
    /// <summary>
    /// Basically a clone of GetRegionalStatsRequest, due to developer blindness
    /// </summary>
    public class GetRegionalMapStatsRequest : GetRegionalStatsRequest
    {
        /// <summary>
        /// the id of the user requesting the stats
        /// </summary>
        public int UserId
        {
            get;
            private set;
        }

        /// <summary>
        /// Constructor for getregionalmapstatsrequest object
        /// </summary>
        /// <param name="amount">The number of questions the match should contain</param>
        /// <param name="federalState">The federal state this match is started in</param>
        /// <param name="userId">The id of the user requesting the stats</param>
        public GetRegionalMapStatsRequest(int amount, string federalState, int userId) : base(amount, federalState)
        {
            // Serializing this object sends UserId together with the inherited Amount and
            // FederalState. Example: {"UserId":5,"Amount":10,"FederalState":"X"}.
            this.UserId = userId;
        }

        /// <summary>
        /// Overriden tostring, has nothing to do with anything
        /// </summary>
        /// <returns>a string containing all fields</returns>
        public override string ToString()
        {
            // Debug text only. It has no effect on what is sent to the webservice.
            return string.Format("UserId: {0} FederalState : {1} Amount: {2}", this.UserId, this.FederalState, this.Amount);
        }
    }
}
