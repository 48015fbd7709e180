using System.Collections.Generic;
using System.Linq;
using Evolution.Chat;
using Evolution.Implementations;
using Evolution.Social;
using Evolution.Webservice.Consumers;
using Evolution.Webservice.Enums;
using Evolution.Webservice.RestModels;
using UnityEngine;
using Xunit;
using LoginResponse = Evolution.Webservice.Enums.LoginResponse;

namespace Tests
{
    public class AccountServiceTests : ServerTest
    {
        [Fact]
        public void RegisterThenLogInWhileAWrongPasswordOrATakenNameFails()
        {
            var auth = new UserAuthorization(Manager);
            var loggedIn = 0;
            auth.LoggedIn += () => loggedIn++;
            Assert.Equal(RegistrationResponse.Success, Wait<RegistrationResponse>(cb => auth.RegisterUser("Anna", "pw", "anna@example.com", "DEU", "80331", cb)));
            Assert.Equal(RegistrationResponse.NameAlreadyInUse, Wait<RegistrationResponse>(cb => auth.RegisterUser("Anna", "pw", "other@example.com", "DEU", "80331", cb)));
            Assert.Equal(LoginResponse.PlayerNotFound, Wait<LoginResponse>(cb => auth.Login("anna@example.com", "wrong", cb)));
            Assert.Equal(LoginResponse.Success, Wait<LoginResponse>(cb => auth.Login("anna@example.com", "pw", cb)));
            Assert.Equal(2, loggedIn);
            Assert.Equal("Anna", auth.User.Name);
            Assert.Equal(auth.User.UserId, Manager.UserId);
        }

        [Fact]
        public void KeyValuesAreSetAddedAndReadBackAsPlayerPrefsUseThem()
        {
            Register(Manager, "Anna");
            var keyValues = new KeyValueService(Manager);
            var prefs = new SFPlayerPrefs(keyValues);
            prefs.Set("PLAYERPREFS", "InGameMoney", "5");
            Assert.Equal("8", Wait<string>(cb => keyValues.AddValue("InGameMoney", "PLAYERPREFS", 3, cb)));
            Assert.Equal("8", Wait<string>(cb => keyValues.GetValue("InGameMoney", "PLAYERPREFS", cb)));
            Assert.Equal("8", Wait<Dictionary<string, string>>(cb => keyValues.GetGroupValues(Manager.UserId, "PLAYERPREFS", cb))["InGameMoney"]);
            PlayerPrefs.DeleteAll();
            Wait(cb => prefs.GetAll("PLAYERPREFS", cb));
            Assert.Equal("8", prefs.Get("InGameMoney"));
        }

        [Fact]
        public void FriendsAreFoundAddedListedAndRemoved()
        {
            Register(Manager, "Bernd");
            Register(Manager, "Anna");
            var friends = new FriendManager(new SocialService(Manager));
            var bernd = Assert.Single(Wait<User[]>(cb => friends.FindFriends("bern", cb)));
            Assert.Equal("Bernd", bernd.Name);
            Wait(cb => friends.AddFriend(bernd, cb));
            var later = new FriendManager(new SocialService(Manager));
            Assert.Equal(bernd.UserId, Assert.Single(Wait<User[]>(cb => later.GetFriends(cb))).UserId);
            Assert.Empty(Wait<User[]>(cb => later.FindFriends("bern", cb)));
            Wait(cb => later.RemoveFriend(bernd, cb));
            Assert.Empty(Wait<User[]>(cb => new FriendManager(new SocialService(Manager)).GetFriends(cb)));
        }

        [Fact]
        public void ChatMessagesBothWaysReadBackInOrderWithTheNewCount()
        {
            var other = NewManager();
            Register(other, "Bernd");
            Register(Manager, "Anna");
            var anna = new ChatService(Manager);
            Wait(cb => anna.SendMessage("Hi & 100% fun?", other.UserId, cb));
            Wait(cb => new ChatService(other).SendMessage("Sure + more", Manager.UserId, cb));
            var messages = Wait<List<ChatMessage>>(cb => anna.GetMessages(other.UserId, cb));
            Assert.Equal(new[] { "Hi & 100% fun?", "Sure + more" }, messages.Select(m => m.Message));
            Assert.Equal(new[] { true, false }, messages.Select(m => m.IsMine));
            Assert.Equal(1, Wait<int>(cb => anna.GetNewMessagesCount(other.UserId, cb)));
        }

        [Fact]
        public void ChangedPasswordAndZipcodeHold()
        {
            var auth = Register(Manager, "Anna");
            var users = new UserService(Manager);
            Assert.Equal(ZipcodeChangeCode.Invalid, Wait<ZipcodeChangeCode>(cb => users.ChangeZipcode("DEU", "00000", cb)));
            Assert.Equal(ZipcodeChangeCode.OK, Wait<ZipcodeChangeCode>(cb => users.ChangeZipcode("DEU", "10115", cb)));
            Assert.True(Wait<bool>(cb => users.ChangePassword("pw", "new", cb)));
            Assert.Equal(LoginResponse.PlayerNotFound, Wait<LoginResponse>(cb => auth.Login("Anna@example.com", "pw", cb)));
            Assert.Equal(LoginResponse.Success, Wait<LoginResponse>(cb => auth.Login("Anna@example.com", "new", cb)));
            Assert.Equal("10115", auth.Zipcode);
        }

        [Fact]
        public void PromoCodeValidUsedAndUnknown()
        {
            Register(Manager, "Anna");
            var promo = new PromoCodeService(Manager);
            var valid = Wait<GetPromoCodeResponse>(cb => promo.UseCode("BAYERN", cb));
            Assert.Equal((int)PromoCodeResponse.Success, valid.PromoCodeResponse);
            Assert.Equal(new[] { "RegionBayern" }, valid.UnlockedProductIds);
            Assert.Equal((int)PromoCodeResponse.PromoCodeAlreadyUsed, Wait<GetPromoCodeResponse>(cb => promo.UseCode("BAYERN", cb)).PromoCodeResponse);
            Assert.Equal((int)PromoCodeResponse.InvalidCode, Wait<GetPromoCodeResponse>(cb => promo.UseCode("NOSUCHCODE", cb)).PromoCodeResponse);
        }

        [Fact]
        public void EmptyReplyIsSentAgainAndCode3DropsTheQueuedRequests()
        {
            Register(Manager, "Anna");
            var keyValues = new KeyValueService(Manager);
            Server.EmptyReplies = 1;
            Assert.Equal("2", Wait<string>(cb => keyValues.AddValue("Coins", "PLAYERPREFS", 2, cb)));

            Manager.Exit();
            var lost = 0;
            var answers = 0;
            Manager.Connection.ConnectionLost += () => lost++;
            var sent = Server.Calls.Length;
            for (var i = 0; i < 3; i++) keyValues.GetValue("Coins", "PLAYERPREFS", _ => answers++);
            RunUntil(() => false, 1.5f);
            Assert.Equal((1, 1, sent + 1), (answers, lost, Server.Calls.Length));
        }
    }
}
