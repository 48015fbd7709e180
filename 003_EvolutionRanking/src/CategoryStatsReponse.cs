namespace Evolution.Ranking
{
    /// <summary>
    /// Plain field model with no constructor. Json.NET fills MaxCorrect and TotalCorrect by
    /// matching field names, so renaming a field breaks the mapping.
    /// </summary>
    public class CategoryStatsReponse
    {
        /// <summary>
        /// the max of correctly answered questions in the category
        /// by a user. example: if the user played 3 matches in that
        /// category and across the matches there majority of answers lies
        /// on the 'correct' one, then this number should be 3. If there
        /// game in between where the answers were 'wrong', then this
        /// number will always be smaller but never 0
        /// </summary>
        public int MaxCorrect;

        /// <summary>
        /// The total of correctly answered questions in the category
        /// by a specific user
        /// </summary>
        public int TotalCorrect;
    }
}
