/*
 * Copies the signed-in user's name, Elo and rank into public string fields each time the component
 * is enabled, reading them from the authorization service found through WebserviceLocator.
 */
using Evolution.Webservice;
using UnityEngine;
using UnityEngine.Events;
using Evolution.Webservice.Interfaces;
using UnityEngine.UI;

namespace Evolution.UI.ViewControllers
{
    public class UserViewController : MonoBehaviour
    {
        /// <summary>
        /// Placeholder values shown until the first OnEnable overwrites them.
        /// </summary>
        public string Rank = "1";
        public string Elo = "1000";
        public string Username = "[Username]";

        private void OnEnable()
        {
            Username = WebserviceLocator.Instance.GetService<IUserAuthorization>().User.Name;          
            Elo = WebserviceLocator.Instance.GetService<IUserAuthorization>().User.Elo.ToString();
            Rank = WebserviceLocator.Instance.GetService<IUserAuthorization>().User.Rank.ToString();
        }
    }
}
