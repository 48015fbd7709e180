using System.Linq;
using Evolution.Ranking;
using Evolution.Ranking.RestModel;
using Evolution.Social;
using Evolution.Webservice;
using Evolution.Webservice.Enums;
using Evolution.Webservice.RestModels;
using QuizCore.Game;
using QuizCore.Webservice.Consumers;
using QuizCore.Webservice.RestModels;
using Xunit;

namespace Tests
{
    public class RankingServiceTests : ServerTest
    {
        /// <summary>Anna (Munich), Carl (Berlin, on Manager), Bernd (Nuremberg); Bernd forfeits a match against Anna, so by Elo: Anna, Carl, Bernd. Returns Bernd's manager.</summary>
        private WebserviceManager ThreePlayers()
        {
            var anna = NewManager();
            var bernd = NewManager();
            Register(anna, "Anna", "80331");
            Register(Manager, "Carl", "10115");
            Register(bernd, "Bernd", "90402");
            var sessions = new GameSessionService(bernd);
            Assert.Equal(ChallengeUserResponseCode.OK, Wait<ChallengeUserResponseCode>(cb => sessions.ChallengeUser(anna.UserId, cb)));
            var id = Wait<GameSessionResponse[]>(cb => new GameSessionService(anna).GetAllGameSessions(cb))[0].SessionId;
            Wait<GameSession>(cb => new GameSessionService(anna).ReplyChallenge(id, true, cb, "en"));
            Wait(cb => sessions.ForfeitSession(id, cb));
            return bernd;
        }

        [Fact]
        public void WorldAndStateListsAreOrderedByEloWithTheCallersRank()
        {
            var bernd = new RankingService(ThreePlayers());
            Assert.Equal(new[] { "Anna", "Carl", "Bernd" }, Wait<UserRankElement[]>(cb => bernd.GetWorldRankingList(10, cb)).Select(u => u.Name));
            Assert.Equal(3, Wait<GetUserRankResponse>(cb => bernd.GetWorldRank(cb)).MyRank);
            var state = Wait<GetRankingStateListResponse>(cb => bernd.GetStateRankingList(10, "90402", cb));
            Assert.Equal(new[] { "Anna", "Bernd" }, state.Users.Select(u => u.Name));
            Assert.Equal((2, "Bayern"), (state.MyRank, state.FederalState));
        }

        [Fact]
        public void MiniGameScoreIsSentAndReadBackInTheHighScores()
        {
            var other = NewManager();
            Register(other, "Bernd");
            Register(Manager, "Anna");
            var anna = new RankingService(Manager);
            Assert.Equal(1, Wait<int>(cb => anna.UpdateMinigameScore(40, "Darts", cb)));
            Assert.Equal(1, Wait<int>(cb => new RankingService(other).UpdateMinigameScore(70, "Darts", cb)));
            var list = Wait<MiniGameHighscore[]>(cb => anna.GetMinigameRankingList("Darts", cb));
            Assert.Equal(new[] { ("Bernd", 70), ("Anna", 40) }, list.Select(h => (h.Name, h.Score)));
            Assert.Equal(40, Assert.Single(Wait<GetMinigameScoresResponse>(cb => anna.GetMinigameScores(cb)).Scores).Score);
        }

        [Fact]
        public void MapStatisticsOfARegionHoldItsPlayersAndCities()
        {
            ThreePlayers();
            var stats = Wait<GetRegionalMapStatsResponse>(cb => new RankingService(Manager).GetRegionalMapStats("Bayern", 10, cb));
            Assert.Equal(new[] { "Anna", "Bernd" }, stats.BestPlayers.BestPlayers.Select(p => p.Name));
            Assert.Equal("Carl", stats.BestPlayers.MyInfo.Name);
            Assert.Equal(new[] { "München", "Nürnberg" }, stats.BestCities.TopCities.Select(c => c.City));
            Assert.Equal((1, 1), (stats.MostMatches["München"].Total, stats.MostMatches["Nürnberg"].Lost));
        }

        [Fact]
        public void EmptyArrayForADictionaryIsReadAsAnEmptyDictionary()
        {
            Register(Manager, "Anna");
            Server.EmptyDictionariesAsArrays = true;
            var stats = Wait<GetRegionalStatsResponse>(cb => new RankingService(Manager).GetRegionalStats("Bremen", 5, cb));
            Assert.Empty(stats.TopDistricts);
            Assert.Empty(stats.CategoryStats);
            Assert.Empty(stats.TopPlayers);
        }
    }
}
