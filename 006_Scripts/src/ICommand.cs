/*
 * Anything that can be run by calling Execute, with no arguments and no result.
 */
namespace Evolution.Interfaces
{
    public interface ICommand
    {
        void Execute();
    }
}
