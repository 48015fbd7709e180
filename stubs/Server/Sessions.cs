// Stand-in for the game's server (not available): Sessions.
namespace StubServer
{
    public partial class GameServer
    {
        void RegisterSessions() { }
    }
}
