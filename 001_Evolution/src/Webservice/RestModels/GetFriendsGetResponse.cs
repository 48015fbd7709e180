/*
 * Reply holding the friend list as an array of User objects.
 */
using Evolution.Social;
namespace Evolution.Webservice.RestModels
{
    public class GetFriendsGetResponse
    {
        public User[] Friends;
    }
}
