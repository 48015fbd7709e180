using System.Collections.Generic;
using System.Linq;
using Evolution;
using Evolution.IAP;
using Evolution.Implementations;
using Evolution.Interfaces;
using Evolution.Webservice;
using Evolution.Webservice.Consumers;
using Evolution.Webservice.Enums;
using Newtonsoft.Json;
using QuizCore.CharacterCreator;
using QuizCore.Enums;
using QuizCore.Game;
using QuizCore.Webservice.Consumers;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class SessionManagerTests : ServerTest
    {
        /// <summary>One player's side, joined as Preloader joins it (each with its own repository prefix, since both share one PlayerPrefs).</summary>
        private class Player
        {
            public WebserviceManager Web;
            public BeerQuizSessionManager Sessions;
            public string Repo;
        }

        private Player NewPlayer(WebserviceManager web, string name, string repo)
        {
            Register(web, name);
            GameServices.Instance.AddService<IWebserviceManager>(web);
            var player = new Player { Web = web, Repo = repo };
            NewSessionManager(player);
            return player;
        }

        private static void NewSessionManager(Player p)
        {
            var playerPrefs = new SFPlayerPrefs(new KeyValueService(p.Web));
            p.Sessions = new BeerQuizSessionManager(new GameSessionService(p.Web), new PlayerPrefRepository<BeerQuizSession>(p.Repo), p.Web, playerPrefs, new Localization(SystemLanguage.English));
        }

        private static BeerQuizSession Sync(Player p, int id)
        {
            RunUntil(() => !p.Sessions.IsSynchronizing);
            Assert.True(Wait<bool>(cb => p.Sessions.Synchronize(cb)));
            return p.Sessions.GetGameSession(id);
        }

        /// <summary>Anna challenges Bernd, who sees the challenge come in; returns the session id.</summary>
        private int Challenge(Player anna, Player bernd)
        {
            Assert.Equal(ChallengeUserResponseCode.OK, Wait<ChallengeUserResponseCode>(cb => anna.Sessions.ChallengeUser(bernd.Web.UserId, cb)));
            var received = Wait<BeerQuizSession>(cb => { bernd.Sessions.ChallengeReceived += cb; Sync(bernd, 0); });
            return received.Id;
        }

        /// <summary>Picks the first offered category when the round is new and answers its questions, as SelectCategoryViewController and InGameViewController do.</summary>
        private static BeerQuizSession Answer(Player p, int id, bool right)
        {
            var s = p.Sessions.GetGameSession(id);
            if (s.Rounds.Length <= s.CurrentRound || s.Rounds[s.CurrentRound] == null)
            {
                var rounds = new BeerQuizRound[6];
                s.Rounds.CopyTo(rounds, 0);
                s.Rounds = rounds;
                var category = s.PotentialCategories[0].Name;
                s.Rounds[s.CurrentRound] = new BeerQuizRound(s.CurrentRound, category, s.PotentialQuestions[category].ToArray(), true);
            }
            var round = s.Rounds[s.CurrentRound];
            round.UsersAnswers = round.Questions.ToDictionary(q => q.Id.ToString(), q => BeerQuestionHelper.AnswerMaskToString(right ? q.AnswerMask : ~q.AnswerMask & (BeerAnswerMask)15));
            round.UserHasPlayed = true;
            p.Sessions.CacheSession(s);
            return s;
        }

        [Fact]
        public void AcceptedMatchPlayedInTurnsEndsWithOneResultOnBothSides()
        {
            var anna = NewPlayer(Manager, "Anna", "KeyValueStore_");
            var bernd = NewPlayer(NewManager(), "Bernd", "Bernd_");
            var id = Challenge(anna, bernd);
            Wait(cb => bernd.Sessions.RespondToRequest(id, true, cb));
            for (var turn = 0; turn < 12 && !Sync(anna, id).IsOver; turn++)
            {
                var p = anna.Sessions.GetGameSession(id).IsMyTurn ? anna : Sync(bernd, id).IsMyTurn ? bernd : null;
                Assert.NotNull(p);
                Answer(p, id, p == anna).UpdateSessionState(p.Web.GetUnixTime());
                Sync(p, id);
            }
            var annas = Sync(anna, id);
            var bernds = Sync(bernd, id);
            Assert.Equal((BeerQuizSessionStatus.Won, BeerQuizSessionStatus.Lost), (annas.Status, bernds.Status));
            Assert.Equal((annas.GetFinalScore(), 0), (bernds.GetFinalScore(true), bernds.GetFinalScore()));
            Assert.Equal((16, -16), (annas.MyDeltaElo, bernds.MyDeltaElo));
        }

        [Fact]
        public void RejectedChallengeIsRejectedOnBothSides()
        {
            var anna = NewPlayer(Manager, "Anna", "KeyValueStore_");
            var bernd = NewPlayer(NewManager(), "Bernd", "Bernd_");
            var id = Challenge(anna, bernd);
            Wait(cb => bernd.Sessions.RespondToRequest(id, false, cb));
            Assert.Equal((BeerQuizSessionStatus.Rejected, BeerQuizSessionStatus.Rejected), (Sync(anna, id).Status, Sync(bernd, id).Status));
        }

        [Fact]
        public void ForfeitEndsTheMatchForBoth()
        {
            var anna = NewPlayer(Manager, "Anna", "KeyValueStore_");
            var bernd = NewPlayer(NewManager(), "Bernd", "Bernd_");
            var id = Challenge(anna, bernd);
            Wait(cb => bernd.Sessions.RespondToRequest(id, true, cb));
            Wait(cb => anna.Sessions.ForfeitMatch(id, cb));
            Assert.Equal((BeerQuizSessionStatus.UserGaveUp, BeerQuizSessionStatus.OpponentGaveUp), (Sync(anna, id).Status, Sync(bernd, id).Status));
        }

        [Fact]
        public void RoundCachedButNotSentIsSentByTheNextManager()
        {
            var anna = NewPlayer(Manager, "Anna", "KeyValueStore_");
            var bernd = NewPlayer(NewManager(), "Bernd", "Bernd_");
            var id = Challenge(anna, bernd);
            Wait(cb => bernd.Sessions.RespondToRequest(id, true, cb));
            Sync(bernd, id);
            Answer(bernd, id, true);
            NewSessionManager(bernd);
            Assert.Equal(BeerQuizSessionStatus.WaitingForOpponentsTurn, Sync(bernd, id).Status);
            var annas = Sync(anna, id);
            Assert.True(annas.IsMyTurn);
            Assert.Equal(3, annas.Rounds[0].OpponentsAnswers.Count);
        }

        [Fact]
        public void SavedAvatarIsLoadedBack()
        {
            Register(Manager, "Anna");
            var keyValues = new KeyValueService(Manager);
            var inventory = new ItemInventory { Slots = { new ItemSlot("Hat", new Item { Id = "hat2", Path = "Hat_02" }) } };
            new InventoryManager(keyValues).SaveInventory(inventory);
            var loaded = Wait<ItemInventory>(cb => new InventoryManager(keyValues).GetInventory(cb));
            Assert.Equal("Hat_02", loaded.GetSlot("Hat").Item.Path);
        }

        [Fact]
        public void GiftBoughtForAFriendReachesHimOnce()
        {
            var other = NewManager();
            Register(other, "Bernd");
            Register(Manager, "Anna");
            var details = new BuyDetails { BuyerId = Manager.UserId, RecipientId = other.UserId, ProductId = "Premium" };
            Assert.True(Wait<bool>(cb => new InAppPurchasesService(Manager).BuyProductForFriend(details, cb)));
            var shop = new InAppPurchasesService(other);
            var gift = Assert.Single(Wait<List<InAppGift>>(cb => shop.GetGifts(cb)));
            Assert.Equal(("Anna", "Premium"), (gift.From, gift.Product));
            var keyValues = new KeyValueService(other);
            Assert.Equal("1", Wait<Dictionary<string, string>>(cb => keyValues.GetGroupValues("IAP", cb))["Premium"]);
            gift.Received = true;
            keyValues.SetValue(gift.SenderId + "_" + gift.Product, JsonConvert.SerializeObject(gift), "Gifts", true, null);
            Assert.Empty(Wait<List<InAppGift>>(cb => shop.GetGifts(cb)));
        }
    }
}
