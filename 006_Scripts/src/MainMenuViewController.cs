/*
 * Main menu screen that starts a new game by switching to the play screen and quits the
 * application when Escape is pressed.
 */
using Assets.Scripts.Types;
using UnityEngine;


	public class MainMenuViewController : MonoBehaviour
	{
		public string Test = "PlayerName 3000";

		private void Start()
		{
			Test = " Changed Text to this";
		}

		public void PlayNewGame()
		{
			ScreenManager.Instance.ChangeScreen(UIScreen.PlayGame);
		}

		private void Update()
		{
			if (Input.GetKeyDown(KeyCode.Escape))
			{
				Application.Quit();
			}
		}
	}
