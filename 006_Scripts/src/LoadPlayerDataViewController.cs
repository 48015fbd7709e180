/*
 * Counts the asynchronous startup loads as jobs, fills an Image with the share of finished jobs,
 * and switches to the main menu once none are left. The loads are the friend list, two
 * player-prefs groups and the inventory. OnViewDidAppear calls AddJob before each request, and
 * each callback calls FinishedJob. The initialising flag stays true until every request has been
 * started. That way a callback that answers at once cannot bring the counter to zero and fire the
 * screen change early.
 */
using Assets.Scripts.Types;
using Evolution;
using Evolution.Common;
using Evolution.Webservice;
using Evolution.Social;
using QuizCore.CharacterCreator;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof (Image))]
public class LoadPlayerDataViewController : MonoBehaviour, Evolution.Interfaces.IViewController
{
	/// <summary>
	/// Jobs started but not yet finished; it only goes back down through FinishedJob.
	/// </summary>
	public int CurrentJobs;
	public float Progress;
	public int TotalJobs;
	private bool initialising = true;

	private void UpdateProgress()
	{
		if (TotalJobs == 0)
		{
			Progress = 0;
			return;
		}
		// Progress is the share of jobs done, for example 4 jobs with 3 still open gives 1 - 3/4 =
		// 0.25.
		Progress = 1 - ((float) CurrentJobs / TotalJobs);
	}

	public void AddJob()
	{
		TotalJobs++;
		CurrentJobs++;

		UpdateProgress();
	}

	public void FinishedJob()
	{
		CurrentJobs--;
		UpdateProgress();
	}

	private void Update()
	{
		// After OnViewDidAppear has started every request, a zero counter means each callback has
		// reported back.
		if (!initialising)
		{
			if (CurrentJobs == 0)
			{
				ScreenManager.Instance.ChangeScreen(UIScreen.MainMenu);
			}
		}

		GetComponent<Image>().fillAmount = Progress;
	}

	public void OnViewDidAppear()
	{
		Debug.Log("loading player data");

		//we will need to wait until all the inits are done
		var mFriendManager = ServiceLocator<ServiceContainer>.Instance.GetService<Evolution.Interfaces.IFriendManager>();

		AddJob();
		mFriendManager.GetFriends(users => { FinishedJob(); });

		var mPlayerPrefs = ServiceLocator<ServiceContainer>.Instance.GetService<Evolution.Interfaces.IPlayerPrefs>();

		AddJob();
		mPlayerPrefs.GetAll("PLAYERPREFS", FinishedJob);

		AddJob();
		mPlayerPrefs.GetAll("IAP", FinishedJob);

        var inventoryManager = ServiceLocator<ServiceContainer>.Instance.GetService<IInventoryManager>();
        Evolution.EVODebug.GaltaRio.Logger.Info("[LoadPlayerDataViewController] Loading inventory from web...");
        
        AddJob();
	    inventoryManager.GetInventory(x =>
	    {
	        Evolution.EVODebug.GaltaRio.Logger.Info("[LoadPlayerDataViewController] ... done loading inventory from web.");
            
            FinishedJob();
	    });

	    try
	    {
		    // The notification registration is not counted as a job, and a failure here is only
		    // logged, so loading goes on regardless.
		    if (ServiceLocator<ServiceContainer>.Instance.HasService<Evolution.Notifications.INotificationManager>())
		    {
			    ServiceLocator<ServiceContainer>.Instance.GetService<Evolution.Notifications.INotificationManager>().RegisterForRemoteNotification();
		    }
		    else
		    {
			    Debug.LogWarning("NotifcationService not found");
		    }
	    }
	    catch (System.Exception e)
	    {
		    Debug.Log("Caught exception whil registering for remote notifications" + e);
	    }
		

		// The stored flag 1 sends the premium upgrade; setting it to 2 after the answer keeps
		// later loads from sending it again. This request is not counted as a job, so the menu may
		// open before it answers.
		if (PlayerPrefs.GetInt("BOUGHT_PREMIUM", -1) == 1)
		{
			var mAuth = WebserviceLocator.Instance.GetService<Evolution.Webservice.Interfaces.IUserAuthorization>();
			mAuth.UpgradeToPremium(mAuth.User.UserId, x => {
				PlayerPrefs.SetInt("BOUGHT_PREMIUM", 2);
				PlayerPrefs.Save();
			});
		}
		initialising = false;
	}

	public void OnViewDidDisappear()
	{
	}
}
