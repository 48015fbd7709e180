/*
 * Exposes the read-only model of type T behind a view model.
 */
namespace Evolution.Interfaces  
{
	public interface IViewModel<T>  
	{
		T Model { get; }
	}
}
