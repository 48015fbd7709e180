/*
 * Exercise the account flows end to end: registration, e-mail and Facebook log-in, forgotten and
 * changed passwords, zipcode change, log-out, loading player data and recovery after a lost
 * connection. Each test seeds the test server through Opponent or Player calls, then drives real
 * view controllers. The controllers are built by Build and get input children from Child. The
 * tests wait with RunUntil on the current screen or popup, then check CurrentScreen, PlayerPrefs
 * and the recorded server calls. The Shown, Reach, LogIn, Register and LoseConnection helpers wrap
 * the steps the tests repeat, and most tests chain several of them in order.
 */
using System;
using Assets.Scripts.Types;
using Evolution;
using Evolution.Interfaces;
using Evolution.Social;
using Evolution.UI.Popup;
using Evolution.Webservice;
using Evolution.Webservice.Enums;
using Evolution.Webservice.Interfaces;
using QuizCore.CharacterCreator;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Lib = Evolution.UI.ViewControllers;

namespace Tests
{
    public class AccountJobTests : GameTest
    {
        /// <summary>
        /// Puts an Image and a LoadPlayerDataViewController on the prefab registered for
        /// UIScreen.LoadingPlayerData, so changing to that screen runs the loading controller the
        /// tests wait through.
        /// </summary>
        public AccountJobTests()
        {
            var loading = Screens[UIScreen.LoadingPlayerData].prefab;
            loading.AddComponent<Image>();
            loading.AddComponent<LoadPlayerDataViewController>();
        }

        /// <summary>
        /// Creates the component through Make with the optional field setter, then runs one
        /// EngineLoop frame before the test calls any of its handlers.
        /// </summary>
        static T Build<T>(Action<T> fields = null) where T : Component
        {
            var c = Make(fields);
            EngineLoop.Frame();
            return c;
        }

        /// <summary>
        /// Hangs a new GameObject, named after the component type, under the parent without keeping
        /// world position, and returns the added component. The tests use it to fill the InputField
        /// and Dropdown references that controllers read.
        /// </summary>
        static TC Child<TC>(Component parent) where TC : Component
        {
            var go = new GameObject(typeof(TC).Name);
            go.transform.SetParent(parent.transform, false);
            return go.AddComponent<TC>();
        }

        /// <summary>
        /// Resolves the key through ILocalization and waits up to the given seconds for the current
        /// popup to be a ModularPopup whose title or description equals that text. The test fails
        /// with "&lt;key&gt; not shown" otherwise, and gets the popup back so it can press OK or
        /// No.
        /// </summary>
        static ModularPopup Shown(string key, float seconds = 10)
        {
            var text = Service<ILocalization>().GetText(key);
            ModularPopup p = null;
            Assert.True(RunUntil(() => (p = PopupManager.Instance.Current as ModularPopup) != null && (p.Title == text || p.Description == text), seconds), key + " not shown");
            return p;
        }

        static void Reach(UIScreen screen) => Assert.True(RunUntil(() => CurrentScreen == screen), screen + " not reached");

        /// <summary>
        /// Passing null builds a fresh controller with e-mail and password inputs. Passing an
        /// earlier controller reuses it, as the tests do for repeated attempts. One frame runs
        /// between filling the fields and OnSubmit, and the same controller is returned for the
        /// next try.
        /// </summary>
        static LoginViewController LogIn(LoginViewController login, string email, string password)
        {
            login ??= Build<LoginViewController>(c => { c.EmailInput = Child<InputField>(c); c.PasswordInput = Child<InputField>(c); });
            login.EmailInput.text = email;
            login.PasswordInput.text = password;
            EngineLoop.Frame();
            login.OnSubmit();
            return login;
        }

        /// <summary>
        /// The password is always "pw", entered twice, and the zipcode always "80331". The email
        /// defaults to empty, so Register("Anna") registers with a name only.
        /// </summary>
        static RegistrationViewController Register(string name, string email = "", AuthentificationMethod method = AuthentificationMethod.Standard)
        {
            var r = Build<RegistrationViewController>(c => { c.ComboBox = Child<Dropdown>(c); c.RegistrationMethod = method; });
            r.OnUsernameChanged(name);
            r.OnEmailChanged(email);
            r.OnPasswordChanged("pw");
            r.OnPasswordVerificationChanged("pw");
            r.OnZipcodeChanged("80331");
            r.OnSubmit();
            return r;
        }

        /// <summary>
        /// "Rival" exists on the server first, so the first submit meets NameAlreadyTaken and,
        /// after OK, stays on Login. The second submit on the same controller with "Anna" reaches
        /// the main menu, and the stored Email pref is then the name "Anna", not the address typed
        /// in.
        /// </summary>
        [Fact]
        public void RegisteringLoadsThePlayerWhileATakenNameShowsItsPopup()
        {
            Opponent("Rival");
            var r = Register("Rival", "anna@example.com");
            Shown("NameAlreadyTaken").OnOk();
            Assert.Equal(UIScreen.Login, CurrentScreen);
            r.OnUsernameChanged("Anna");
            r.OnSubmit();
            Reach(UIScreen.MainMenu);
            Assert.Equal("Anna", PlayerPrefs.GetString("Email"));
        }

        /// <summary>
        /// Three attempts run on one controller: the empty password stops locally, with no server
        /// call starting with "login"; "wrong" reaches the server and fails; "secret1" succeeds.
        /// Console.Out is captured only around the successful attempt and restored in finally, even
        /// when Reach fails, so later tests keep their console.
        /// </summary>
        [Fact]
        public void LogInSavesTheCredentialsAndLoadsThePlayerWhileAWrongPasswordOrAnEmptyFieldShowsAPopup()
        {
            Opponent("Rival");
            var login = LogIn(null, "rival@example.com", "");
            Shown("InvalidPassword").OnOk();
            Assert.DoesNotContain(Server.Calls, c => c.StartsWith("login"));
            LogIn(login, "rival@example.com", "wrong");
            Shown("LoginFailed").OnOk();
            var log = new System.IO.StringWriter();
            var console = Console.Out;
            Console.SetOut(log);
            try { LogIn(login, "rival@example.com", "secret1"); Reach(UIScreen.MainMenu); }
            finally { Console.SetOut(console); }
            Assert.DoesNotContain("secret1", log.ToString());
            Assert.Equal("rival@example.com", PlayerPrefs.GetString("Email"));
            Assert.False(PlayerPrefs.HasKey("Password"));
        }

        /// <summary>
        /// A named ICommand for the library controllers; Invoke hands its argument to Do, which
        /// does nothing unless a test replaces it.
        /// </summary>
        sealed class Cmd : Lib.ICommand
        {
            public Action<object> Do = _ => { };
            public void Invoke(object args = null) => Do(args);
        }

        /// <summary>
        /// The Facebook command answers at once with hash "hash" and LoginResponse.Success, and the
        /// no-player command only counts. After a Facebook click, a failed e-mail log-in must show
        /// LoginFailed without being taken for a Facebook account with no player, so noPlayer stays
        /// 0. A retry with "Anna" then stores that e-mail.
        /// </summary>
        [Fact]
        public void LibraryRegistrationAndLogInStoreNoPasswordAndAnEmailLogInAfterAFacebookOneShowsItsFailure()
        {
            int noPlayer = 0;
            ServiceContainer.Instance.AddService<Lib.ICommand>(new Cmd(), "SuccessfullyLoggedInCommand");
            ServiceContainer.Instance.AddService<Lib.ICommand>(new Cmd { Do = a => ((Lib.LoginViewController.LoginWithFacebookCommandArgs)a).OnLoginResponseRecieved("hash", LoginResponse.Success) }, "OnLoginWithFacebookClickedCommand");
            ServiceContainer.Instance.AddService<Lib.ICommand>(new Cmd { Do = _ => noPlayer++ }, "FacebookLoginSuccessButNoPlayerFoundCommand");
            var r = Build<Lib.RegistrationViewController>();
            r.OnUsernameChanged("Anna");
            r.OnPasswordChanged("pw");
            r.OnPasswordVerificationChanged("pw");
            r.OnZipcodeChanged("80331");
            r.OnSubmit();
            Assert.True(RunUntil(() => PlayerPrefs.GetString("Email") == "Anna"));
            Assert.False(PlayerPrefs.HasKey("Password"));

            var login = Build<Lib.LoginViewController>(c => { c.EmailInput = Child<InputField>(c); c.PasswordInput = Child<InputField>(c); });
            login.LoginWithFacebookClicked();
            login.EmailInput.text = "nobody@example.com";
            login.PasswordInput.text = "pw";
            EngineLoop.Frame();
            login.OnSubmit();
            Shown("LoginFailed").OnOk();
            Assert.Equal(0, noPlayer);
            login.EmailInput.text = "Anna";
            EngineLoop.Frame();
            login.OnSubmit();
            Assert.True(RunUntil(() => PlayerPrefs.GetString("Email") == "Anna"));
            Assert.False(PlayerPrefs.HasKey("Password"));
        }

        /// <summary>
        /// AccountCreator is reached by name through the assembly that holds LoginViewController. A
        /// hash of "pw" must accept "pw" and reject "px".
        /// </summary>
        [Fact]
        public void APasswordHashVerifiesItsPassword()
        {
            var creator = typeof(LoginViewController).Assembly.GetType("Assets.Scripts.Misc.AccountCreator");
            var hash = creator.GetMethod("CreateHash").Invoke(null, new object[] { "pw" });
            Assert.True((bool)creator.GetMethod("IsCorrectPassword").Invoke(null, new[] { "pw", hash }));
            Assert.False((bool)creator.GetMethod("IsCorrectPassword").Invoke(null, new[] { "px", hash }));
        }

        /// <summary>
        /// The first Facebook log-in finds no account and goes to FacebookRegistration, where
        /// registering "Fabi" leads to the main menu. The second log-in now goes through
        /// LoadingPlayerData, and the AuthorizationMethod pref holds Facebook's enum value. A
        /// failed e-mail log-in afterwards shows its popup but leaves the screen on MainMenu.
        /// </summary>
        [Fact]
        public void FacebookLogInOfAnUnknownIdGoesToFacebookRegistrationAndOnceRegisteredLogsIn()
        {
            var login = Build<LoginViewController>(c => { c.EmailInput = Child<InputField>(c); c.PasswordInput = Child<InputField>(c); });
            login.OnLoginWithFacebook();
            Reach(UIScreen.FacebookRegistration);
            Register("Fabi", method: AuthentificationMethod.Facebook);
            Reach(UIScreen.MainMenu);
            login.OnLoginWithFacebook();
            Reach(UIScreen.LoadingPlayerData);
            Reach(UIScreen.MainMenu);
            Assert.Equal((int)AuthentificationMethod.Facebook, PlayerPrefs.GetInt("AuthorizationMethod"));
            LogIn(login, "nobody@example.com", "pw");
            Shown("LoginFailed").OnOk();
            Assert.Equal(UIScreen.MainMenu, CurrentScreen);
        }

        /// <summary>
        /// The three submits walk the cases in order: an empty address gives InvalidMail, an
        /// unknown one gives EmailNotFoundTitle, and a known one gives EmailSentTitle.
        /// Assert.False(c) uses Object's bool conversion, so the controller must be destroyed after
        /// the mail is sent.
        /// </summary>
        [Fact]
        public void ForgottenPasswordIsSentForAKnownEmailOnly()
        {
            Opponent("Rival");
            var c = Build<ForgotPasswordViewController>();
            c.OnSubmit();
            Shown("InvalidMail").OnOk();
            c.OnEmailAddressChanged("nobody@example.com");
            c.OnSubmit();
            Shown("EmailNotFoundTitle").OnOk();
            c.OnEmailAddressChanged("rival@example.com");
            c.OnSubmit();
            Shown("EmailSentTitle");
            Assert.False(c);
        }

        /// <summary>
        /// The server is seeded through the player's own calls before log-in: one friend, a
        /// PLAYERPREFS and an IAP value, and an inventory JSON with one slot. Loading must copy the
        /// first two into PlayerPrefs and parse the third. A later GetAll on PLAYERPREFS must fetch
        /// again from the server, so its callback reads 43 rather than the 42 loaded first.
        /// </summary>
        [Fact]
        public void LoadingPlayerDataEndsOnTheMainMenuWithFriendsPrefsIapFlagsAndInventory()
        {
            var rival = Opponent("Rival");
            var me = Opponent("Anna");
            me.Call("AddFriend", new { FriendId = rival.UserId });
            me.Call("SetKeyValue", new { Group = "PLAYERPREFS", Key = "InGameMoney", Value = "42", Override = true });
            me.Call("SetKeyValue", new { Group = "IAP", Key = "premium", Value = "1", Override = true });
            me.Call("SetKeyValue", new { Group = "USER_DATA", Key = "Current_Inventory", Value = "{\"Slots\":[{\"Name\":\"Hat\",\"Item\":{\"Id\":\"Hat_07\"}}]}", Override = true });
            Web<IUserAuthorization>().Login("anna@example.com", "secret1", r => ScreenManager.Instance.ChangeScreen(UIScreen.LoadingPlayerData));
            Reach(UIScreen.LoadingPlayerData);
            Reach(UIScreen.MainMenu);
            User[] friends = null;
            Service<IFriendManager>().GetFriends(f => friends = f);
            Assert.Equal("Rival", Assert.Single(friends).Name);
            Assert.Equal("42", PlayerPrefs.GetString("InGameMoney"));
            Assert.Equal("1", PlayerPrefs.GetString("premium"));
            Assert.Equal("Hat_07", Assert.Single(Service<IInventoryManager>().Inventory.Slots).Item.Id);

            me.Call("SetKeyValue", new { Group = "PLAYERPREFS", Key = "InGameMoney", Value = "43", Override = true });
            string seen = null;
            Service<IPlayerPrefs>().GetAll("PLAYERPREFS", () => seen = PlayerPrefs.GetString("InGameMoney"));
            Assert.True(RunUntil(() => seen != null));
            Assert.Equal("43", seen);
        }

        /// <summary>
        /// The wrong old password is refused with OldPassInvalid; the right one changes it without
        /// storing a Password pref. The reconnect after a lost connection must log in again, so
        /// SessionId leaves "-1". A separate Player then logs in on the server with "new1"
        /// directly, and code 0 shows the new password took.
        /// </summary>
        [Fact]
        public void ChangingThePasswordNeedsTheOldOneAndKeepsTheNewOneForAReconnect()
        {
            Opponent("Rival");
            LogIn(null, "rival@example.com", "secret1");
            Reach(UIScreen.MainMenu);
            var c = Build<ChangePasswordViewController>();
            c.OnOldPasswordChanged("wrong");
            c.OnPasswordChanged("new1");
            c.OnValidationPasswordChanged("new1");
            c.OnSubmit();
            Shown("OldPassInvalid").OnOk();
            c.OnOldPasswordChanged("secret1");
            c.OnSubmit();
            Shown("PassSuccessfullyChanged").OnOk();
            Assert.False(PlayerPrefs.HasKey("Password"));
            LoseConnection().OnOk();
            Assert.True(RunUntil(() => Service<IWebserviceManager>().SessionId != "-1"), "no log-in after the reconnect");
            var again = new Player { Url = Server.Url, Email = "rival@example.com" };
            Assert.Equal(0, (int)again.Call("login", new { PlayerId = again.Email, Password = "new1", ClientVersion = "1.0", AuthMethod = 0 })["code"]);
        }

        /// <summary>
        /// The input shows 80331 as soon as the controller is built. Every submit first asks with
        /// ChangeZipcodeTitle; after OK, 99999 is refused with InvalidZipcode and 90402 is accepted
        /// and becomes the Zipcode of IUserAuthorization.
        /// </summary>
        [Fact]
        public void ChangingTheZipcodeAsksFirstThenStoresItOrShowsItIsInvalid()
        {
            RegisterAndLogIn();
            var c = Build<ChangeProfileViewController>(v => { v.Input = Child<InputField>(v); v.Dropdown = Child<Dropdown>(v); });
            Assert.Equal("80331", c.Input.text);
            c.OnZipcodeChanged("99999");
            c.OnSubmit();
            Shown("ChangeZipcodeTitle").OnOk();
            Shown("InvalidZipcode").OnOk();
            c.OnZipcodeChanged("90402");
            c.OnSubmit();
            Shown("ChangeZipcodeTitle").OnOk();
            Shown("ZipcodeChangedSuccess").OnOk();
            Assert.Equal("90402", Web<IUserAuthorization>().Zipcode);
        }

        /// <summary>
        /// Answering No leaves the main menu. Option1 goes to Login, replaces the
        /// IWebserviceManager service with a new instance whose SessionId is "-1", and removes the
        /// Email pref.
        /// </summary>
        [Fact]
        public void LoggingOutReinitializesThePreloaderAndShowsLogin()
        {
            Opponent("Rival");
            LogIn(null, "rival@example.com", "secret1");
            Reach(UIScreen.MainMenu);
            var manager = Service<IWebserviceManager>();
            var options = Build<OptionViewController>();
            options.Logout(PopupElements.No);
            Assert.Equal(UIScreen.MainMenu, CurrentScreen);
            options.Logout(PopupElements.Option1);
            Assert.Equal(UIScreen.Login, CurrentScreen);
            Assert.NotSame(manager, Service<IWebserviceManager>());
            Assert.Equal("-1", Service<IWebserviceManager>().SessionId);
            Assert.False(PlayerPrefs.HasKey("Email"));
        }

        /// <summary>
        /// Ends the server sessions and then sends a request that needs one, so the client must
        /// show ConnectionLostTitle. The popup is returned for the caller to answer with OK, which
        /// retries, or No.
        /// </summary>
        ModularPopup LoseConnection()
        {
            Server.EndSessions();
            Web<IUserAuthorization>().GetUserData();
            return Shown("ConnectionLostTitle");
        }

        /// <summary>
        /// OK logs in again with the saved credentials and reloads player data as "Anna". No ends
        /// on Login with no session. After a fresh log-in, a second lost connection must still
        /// offer a working retry.
        /// </summary>
        [Fact]
        public void ConnectionLostAsksToRetryWhereYesLogsInAgainWithTheSavedCredentialsAndNoLogsOut()
        {
            Register("Anna");
            Reach(UIScreen.MainMenu);
            LoseConnection().OnOk();
            Reach(UIScreen.LoadingPlayerData);
            Reach(UIScreen.MainMenu);
            Assert.Equal("Anna", Web<IUserAuthorization>().User.Name);
            Assert.Equal("Anna", PlayerPrefs.GetString("Email"));
            LoseConnection().OnNo();
            Assert.Equal(UIScreen.Login, CurrentScreen);
            Assert.Equal("-1", Service<IWebserviceManager>().SessionId);
            LogIn(null, "Anna", "pw");
            Reach(UIScreen.MainMenu);
            LoseConnection().OnOk(); // the observer follows the services built on log-out
            Reach(UIScreen.LoadingPlayerData);
            Reach(UIScreen.MainMenu);
        }
    }
}
