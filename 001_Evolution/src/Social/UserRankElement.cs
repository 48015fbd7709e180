/*
 * Declares a User subtype that adds no members of its own.
 */
using Evolution;

namespace Evolution.Social
{
    public class UserRankElement: User
    {
    }
}
