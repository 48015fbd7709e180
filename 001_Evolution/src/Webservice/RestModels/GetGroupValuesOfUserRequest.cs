/*
 * Request body pairing a user id with a group name, both set through the constructor.
 */
namespace Evolution.Webservice.RestModels
{
    internal class GetGroupValuesOfUserRequest
    {
        public int UserId;
        public string Group;
        public GetGroupValuesOfUserRequest(int userId, string group)
        {
            UserId = userId;
            Group = group;
        }
    }
}
