/*
 * Lets an object react to a click through one parameterless callback.
 */
namespace Evolution.Interfaces
{
    public interface IClickable
    {
        void OnClick();
    }
}
