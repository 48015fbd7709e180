/*
 * Hooks a view controller receives when its view appears and disappears.
 */
namespace Evolution.Interfaces  
{
	public interface IViewController  
	{
        void OnViewDidAppear();
        void OnViewDidDisappear();
	}
}
