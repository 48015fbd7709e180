/*
 * Holds a player's match tallies, parsed from strings, and derives the won, drawn and lost shares
 * of the total from them.
 */
namespace Evolution.Ranking
{
    public class ResultStats
    {
        public ResultStats(string total, string won, string lost, string drawn, string perfect)
        {
            // int.Parse throws on null, empty or non-numeric text, so each argument must be a
            // plain integer string.
            this.MatchesTotal = int.Parse(total);
            this.WonTotal = int.Parse(won);
            this.LostTotal = int.Parse(lost);
            this.DrawnTotal = int.Parse(drawn);
            this.PerfectMatchesTotal = int.Parse(perfect);
        }

        public int MatchesTotal { get; set; }

        public int WonTotal { get; set; }

        public int LostTotal { get; set; }

        public int DrawnTotal { get; set; }

        public int PerfectMatchesTotal { get; set; }

        private float GetAverage(int total, int count)
        {
            // With no matches played, every share comes out as 0 instead of dividing by zero.
            if (total == 0) return 0;
            // Yields a fraction, not a percentage: 3 won of 12 total gives 0.25.
            return count / (float)total;
        }

        public float WonPercentage
        {
            get { return this.GetAverage(this.MatchesTotal, this.WonTotal); }
        }

        public float DrawPercentage
        {
            get { return this.GetAverage(this.MatchesTotal, this.DrawnTotal); }
        }

        public float LostPercentage
        {
            get { return this.GetAverage(this.MatchesTotal, this.LostTotal); }
        }
    }
}
