using Newtonsoft.Json;
using System;

namespace Evolution.Ranking.RestModel
{
    /// <summary>
    /// Highscore RestModel. Used to receive all information needed for the ranking
    /// </summary>
    [Serializable]
    public class GetMiniGameHighscoresRequest
    {
        /// <summary>
        /// The game type that should be belong to the list of highscores. Possible values are: "Road"
        /// </summary>
        public string Game;

        /// <summary>
        /// constructor for Json serialization
        /// </summary>
        /// <param name="game">The game this score has been played in</param>
        public GetMiniGameHighscoresRequest(string game)
        {
            // There is no JsonConstructor attribute. Json.NET can still use this constructor
            // because it is the only public one, and it binds the game parameter to Game by name.
            this.Game = game;
        }
    }
}
