/*
 * Concrete ServiceLocator whose Instance other components query through GetService.
 */
using Evolution;
using Evolution.Multiplayer;
using Evolution.Webservice;

namespace Evolution
{
    public class ServiceContainer : Evolution.Common.ServiceLocator<ServiceContainer>
    {
    }
}
