/*
 * A service locator for webservices that passes itself as ServiceLocator's type argument and adds
 * no members.
 */
using Evolution.Common;

namespace Evolution.Webservice
{
    public class WebserviceLocator : ServiceLocator<WebserviceLocator>
    {

    }
}
