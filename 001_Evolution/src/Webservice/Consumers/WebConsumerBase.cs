/*
 * Holds the webservice manager that derived consumers such as ChatService send requests through.
 */
using Evolution.Webservice;

namespace Evolution.Webservice.Consumers
{
    public abstract class WebConsumerBase
    {
        protected IWebserviceManager _manager;

        protected WebConsumerBase(IWebserviceManager manager)
        {
            _manager = manager;
        }
    }
}
