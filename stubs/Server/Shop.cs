// Stand-in for the game's server (not available): Shop.
namespace StubServer
{
    public partial class GameServer
    {
        void RegisterShop() { }
    }
}
