namespace Evolution.Ranking
{
    /// <summary>
    /// part of the count/federalstate family. This one just
    /// adds userid to it
    /// </summary>
    public class GetRegionalStatsRequest
    {
        /// <summary>
        /// backing field the QuestionCount
        /// </summary>
        private int _amount;

        /// <summary>
        /// backing field for federalstate
        /// </summary>
        private string _federalstate;

        /// <summary>
        /// Fields are set only through this constructor. The public getters are what Json.NET
        /// serializes, producing the keys Amount and FederalState. The backing fields are private
        /// and are not sent.
        /// </summary>
        public GetRegionalStatsRequest(int amount, string federalState)
        {
            this.Amount = amount;
            this.FederalState = federalState;
        }

        /// <summary>
        /// The number of questions the match should contain. Needed
        /// by the database to put the version together.
        /// </summary>
        public int Amount
        {
            get
            {
                return this._amount;
            }
            // The private setter keeps the value fixed after construction. It is not needed for
            // sending, only for reading the JSON back into this type.
            private set
            {
                this._amount = value;
            }
        }

        /// <summary>
        /// The federal state this match is started in
        /// </summary>
        public string FederalState
        {
            get
            {
                return this._federalstate;
            }
            private set
            {
                this._federalstate = value;
            }
        }
    }
}
