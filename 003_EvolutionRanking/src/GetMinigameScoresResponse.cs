using System;

namespace Evolution.Ranking
{
    /// <summary>
    /// Response containing all minigame scores of a user
    /// </summary>
    [Serializable]
    public class GetMinigameScoresResponse
    {
        /// <summary>
        /// The scores of the user, one for each game
        /// </summary>
        public MinigameScore[] Scores;
    }

    /// <summary>
    /// A score achieved in a specific minigame
    /// </summary>
    [Serializable]
    public class MinigameScore
    {
        /// <summary>
        /// The game the score has been achieved in
        /// </summary>
        public string Game;

        /// <summary>
        /// The achieved score
        /// </summary>
        public int Score;
    }

    /// <summary>
    /// An entry of the highscore list of a minigame
    /// </summary>
    [Serializable]
    public class MiniGameHighscore : MinigameScore
    {
        /// <summary>
        /// The name of the player
        /// </summary>
        public string Name;

        /// <summary>
        /// The inventory of the player as json
        /// </summary>
        public string InventoryJson;

        /// <summary>
        /// The rank of this entry in the highscore list
        /// </summary>
        public int Rank;
    }
}
