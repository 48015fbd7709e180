/*
 * Exposes a read-only integer priority for items that implement it.
 */
namespace Evolution.Common
{
    public interface IPriorityItem
    {
        int Priority { get; }
    }
}
