/*
 * Request body naming only a group, with no user id.
 */
namespace Evolution.Webservice.RestModels {
    internal class GetGroupValuesRequest
    {
        public string Group;
    }
}
