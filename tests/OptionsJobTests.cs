using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Assets.Scripts.Types;
using Evolution.UI.Popup;
using Evolution.Webservice.Interfaces;
using StubServer;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class OptionsJobTests : GameTest
    {
        HashSet<string> Devices(int userId)
        {
            var user = ((IDictionary)typeof(GameServer).GetField("Users", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Server))[userId];
            return (HashSet<string>)user.GetType().GetField("Devices").GetValue(user);
        }

        [Fact]
        public void DeviceIdIsRegisteredAfterLoginAndUnregisteredFromTheSettingsAndAtLogout()
        {
            RegisterAndLogIn();
            var me = Service<Evolution.Webservice.IWebserviceManager>().UserId;
            Assert.True(RunUntil(() => Devices(me).Count == 1));
            Assert.Equal("ANDROID:" + AndroidJavaObject.DeviceId, Devices(me).Single());

            var options = new GameObject("Options");
            var settings = options.AddComponent<NotificationSettingsViewController>();
            settings.UnRegisterForNotification();
            Assert.True(RunUntil(() => Devices(me).Count == 0));
            settings.RegisterForNotification();
            Assert.True(RunUntil(() => Devices(me).Count == 1));

            options.AddComponent<OptionViewController>().Logout(PopupElements.Option1);
            Assert.True(RunUntil(() => Devices(me).Count == 0));
            for (var i = 0; i < 10; i++) EngineLoop.Frame();
            Assert.Equal(UIScreen.Login, CurrentScreen);
            Assert.Null(PopupManager.Instance.Current);
        }
    }
}
