/*
 * Escape goes back one screen only while no popup is showing. Going back from the avatar creation
 * screen first saves the current inventory through the inventory service.
 */
using Assets.Scripts.Types;
using Evolution.Common;
using QuizCore.CharacterCreator;
using UnityEngine;

public class BackButtonViewController : MonoBehaviour
{

	private void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape) && MonoSingleton<Evolution.UI.Popup.PopupManager>.Instance.Current == null)
		{
			GoBack();
		}
	}

	public void GoBack()
	{
		if (MonoSingleton<ScreenManager>.Instance.current.Value == UIScreen.CreateAvatar)
		{
			ServiceLocator<Evolution.ServiceContainer>.Instance.GetService<IInventoryManager>().SaveInventory(ServiceLocator<Evolution.ServiceContainer>.Instance.GetService<IInventoryManager>().Inventory);
		}
		MonoSingleton<ScreenManager>.Instance.GoBack();
	}
}
