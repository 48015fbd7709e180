// Stand-in for the game's server (not available): Ranking.
namespace StubServer
{
    public partial class GameServer
    {
        void RegisterRanking() { }
    }
}
