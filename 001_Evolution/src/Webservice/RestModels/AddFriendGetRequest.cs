/*
 * Request body naming the user id of a friend to add.
 */
namespace Evolution.Webservice.RestModels
{
    internal class AddFriendGetRequest
    {
        public int FriendId;
    }
}
