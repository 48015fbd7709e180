/*
 * Drives two end-to-end flows through the GameTest helpers and the stub server. In the first, a
 * balance mini-game is played until it stops, its score is uploaded, and that score then appears
 * in the selection list and in the high-score popup. In the second, a hat is picked in the avatar
 * creator, saved as a key-value, seen by an opponent in a session, and read back after a restart.
 * The small helpers add two hat items to the item library and build a character with one Hat slot.
 * RegisterAndLogIn comes first in each test, and AddHats is repeated after RestartGame so the late
 * picker again lists three hats.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Types;
using Evolution.Interfaces;
using Evolution.Ranking;
using Evolution.Social;
using Evolution.UI.Popup;
using Evolution.Webservice.Enums;
using Evolution.Webservice.Interfaces;
using QuizCore.CharacterCreator;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class MiniGameAndCharacterTests : GameTest
    {
        [Fact]
        public void AFreeGamePlayedToItsEndIsSentAndShownInTheHighScores()
        {
            RegisterAndLogIn();
            var rules = FirstScene.Prefab("Balance", typeof(BalanceMiniGameController)).GetComponent<BalanceMiniGameController>();
            // A MaxAngle of 10 leaves room for the angle to pass the 6 that the next wait looks
            // for.
            rules.MaxAngle = rules.TipSpeed = 10;
            var start = new GameObject("PlayBalance").AddComponent<StartMiniGameBehaviour>();
            start.gamePrefab = rules.gameObject;
            start.StartMiniGame();
            Assert.Equal(UIScreen.InMinigame, CurrentScreen);
            var game = Object.FindObjectOfType<BalanceMiniGameController>();
            game.StartGame();
            Assert.True(RunUntil(() => Mathf.Abs(game.Angle) > 6));
            // Pushing against the sign of the tilt and then waiting for HasStarted to drop ends
            // the round with a score of 1, which later reads "00:01" in Time format.
            if (game.Angle > 0) game.PushLeft(); else game.PushRight();
            Assert.True(RunUntil(() => !game.HasStarted));
            Assert.Equal(1, game.Score);
            // RunUntil reports whether the condition came true, so a score that is never sent
            // fails this assert.
            Assert.True(RunUntil(() => Server.Calls.Any(c => c.StartsWith("updateScore"))));

            // The components below are added while the object is inactive, so Unity defers their
            // Awake and OnEnable until SetActive(true), by which time Content is assigned.
            var selection = new GameObject("Selection");
            selection.SetActive(false);
            var content = new GameObject("Content");
            content.transform.SetParent(selection.transform, false);
            var mine = content.AddComponent<MinigameViewController>();
            (mine.Game, mine.Format) = ("Balance", ScoreFormat.Time);
            selection.AddComponent<MinigameSelectionViewController>().Content = content;
            selection.SetActive(true);
            Assert.True(RunUntil(() => content.activeInHierarchy));
            Assert.Equal("00:01", mine.Score);

            var page = FirstScene.Prefab("Highscores", typeof(MiniGameHighscoreViewController)).GetComponent<MiniGameHighscoreViewController>();
            page.Prefab = FirstScene.Prefab("Entry", typeof(HighscoreEntryViewController));
            // Pointing Content at the page itself puts the entry rows under the popup, where
            // GetComponentInChildren finds them.
            page.Content = page.transform;
            var show = new GameObject("Highscores").AddComponent<ShowMiniGameHighscoresBehaviour>();
            (show.Prefab, show.Game) = (page.gameObject, "Balance");
            show.OnClick();
            Assert.True(RunUntil(() => PopupManager.Instance.Current is MiniGameHighscoreViewController));
            var row = ((Component)PopupManager.Instance.Current).GetComponentInChildren<HighscoreEntryViewController>();
            // The only scorer is ranked 1, and the score of 1 is shown in Time format.
            Assert.Equal(("Player", "1", "00:01"), (row.PlayerName, row.Position, row.FormattedScore));
            var rank = 0;
            // A second score of 2 for the same game is sent, and the callback's rank is awaited as
            // 1.
            Web<IRankingService>().UpdateMinigameScore(2, "Balance", r => rank = r);
            Assert.True(RunUntil(() => rank == 1)); // a caller that asks learns the new rank
        }

        /// <summary>
        /// A condition that is never met and reports half progress, so the third hat shows as
        /// locked with a fixed description.
        /// </summary>
        class EloCondition : UnlockCondition
        {
            public override bool IsUnlocked() => false;
            public override float Progress => 0.5f;
            public override string UnlockDescription => "5000 Elo Required";
        }

        /// <summary>
        /// Appends two hats to the library's Hat list, the second one locked, then tags every item
        /// in that list, older ones included, with "Hat".
        /// </summary>
        static void AddHats()
        {
            var hats = ItemLibrary.Instance.Hat;
            hats.Add(new Item { Path = "Hat_02" });
            hats.Add(new Item { Path = "Hat_03", UnlockCondition = new EloCondition() });
            hats.ForEach(i => i.Tag = "Hat");
        }

        /// <summary>A character prefab showing the Hat slot.</summary>
        static GameObject Character<T>() where T : CharacterViewController
        {
            // Builds a character from a bare prefab with one SlotViewController child named "Hat".
            // T picks the controller: the player controller in the creator, or the plain one for
            // portraits.
            var character = FirstScene.Prefab("Character");
            var hat = new GameObject("Hat", typeof(SlotViewController)).GetComponent<SlotViewController>();
            hat.SlotName = "Hat";
            hat.transform.SetParent(character.transform, false);
            character.AddComponent<T>().SlotViewController = new List<SlotViewController> { hat };
            return character;
        }

        /// <summary>
        /// Compares the sprite name on the first slot found with item paths such as "Hat_02".
        /// </summary>
        static string ShownHat(GameObject character) => character.GetComponentInChildren<SlotViewController>().Sprite.name;

        /// <summary>
        /// Blocks until the inventory callback fires, so later slot reads see the server's
        /// inventory.
        /// </summary>
        void LoadInventory()
        {
            var loaded = false;
            Service<IInventoryManager>().GetInventory(_ => loaded = true);
            Assert.True(RunUntil(() => loaded));
        }

        [Fact]
        public void AnAvatarChosenIsSavedShownToTheOpponentAndLoadedBackForANewSession()
        {
            RegisterAndLogIn();
            LoadInventory();
            AddHats();
            var screen = FirstScene.Prefab("CreateAvatar");
            // Builds the creator screen from bare components, then registers this prefab as the
            // CreateAvatar screen.
            foreach (var t in new[] { typeof(ScrollRect), typeof(HorizontalScrollSnap), typeof(SlotPickerViewController), typeof(BackButtonViewController), typeof(ScrollSnapController) }) screen.AddComponent(t);
            var ends = screen.GetComponent<ScrollSnapController>();
            (ends.First, ends.Last, ends.ScrollSnap) = (new GameObject("First").AddComponent<Button>(), new GameObject("Last").AddComponent<Button>(), screen.GetComponent<HorizontalScrollSnap>());
            Character<PlayerCharacterViewController>().transform.SetParent(screen.transform, false);
            screen.GetComponent<ScrollRect>().content = FirstScene.Prefab("Content").GetComponent<RectTransform>();
            screen.GetComponent<ScrollRect>().content.SetParent(screen.transform, false);
            var picker = screen.GetComponent<SlotPickerViewController>();
            picker.ItemPrefab = FirstScene.Prefab("Item");
            picker.ItemPrefab.AddComponent<ItemView>();
            Screens[UIScreen.CreateAvatar].prefab = screen;
            // Passing through MainMenu first gives GoBack a screen to return to.
            ScreenManager.Instance.ChangeScreen(UIScreen.MainMenu);
            ScreenManager.Instance.ChangeScreen(UIScreen.CreateAvatar);

            // The shown screen is an instance of the prefab, so the picker is looked up again
            // instead of being reused.
            picker = Screens[UIScreen.CreateAvatar].GetComponentInChildren<SlotPickerViewController>();
            picker.SetSlot("Hat");
            var snap = picker.GetComponent<HorizontalScrollSnap>();
            Assert.True(RunUntil(() => picker.GetComponent<ScrollRect>().content.GetComponentsInChildren<ItemView>().Length == 3));
            ends = picker.GetComponent<ScrollSnapController>();
            Assert.True(RunUntil(() => snap.ItemCount == 3));
            // The jumps move the target to the last index (2) and back to 0. At index 0 the First
            // button is disabled and Last is enabled.
            ends.JumpToLast();
            Assert.True(RunUntil(() => snap.Target == 2));
            ends.JumpToFirst();
            Assert.True(RunUntil(() => snap.Target == 0));
            Assert.Equal((false, true), (ends.First.interactable, ends.Last.interactable));
            snap.Next();
            Assert.True(RunUntil(() => snap.Target == 1));
            // Landing on an unlocked item puts it on the creator's character.
            Assert.Equal("Hat_02", ShownHat(picker.gameObject));
            // With three items the snap points sit at 0, 0.5 and 1, so a position of 0.4 settles
            // on 0.5, which is item 1.
            picker.GetComponent<ScrollRect>().horizontalNormalizedPosition = 0.4f;
            Assert.True(RunUntil(() => picker.GetComponent<ScrollRect>().horizontalNormalizedPosition == 0.5f, 2));
            snap.Next();
            Assert.True(RunUntil(() => snap.Target == 2));
            // Hat_03 is shown as locked with its condition text, but the inventory slot still
            // holds Hat_02, so a locked item is previewed without being equipped.
            Assert.True(picker.IsLocked);
            Assert.Equal("5000 Elo Required", picker.UnlockConditionText);
            Assert.Equal("Hat_02", Service<IInventoryManager>().Inventory.GetSlot("Hat").Item.Path);

            picker.GetComponent<BackButtonViewController>().GoBack();
            Assert.Equal(UIScreen.MainMenu, CurrentScreen);
            // Leaving the screen stores the avatar on the server as a SetKeyValue call carrying
            // Hat_02.
            Assert.True(RunUntil(() => Server.Calls.Any(c => c.StartsWith("SetKeyValue") && c.Contains("Hat_02"))));

            // The opponent's challenge creates a session whose OpponentsAvatarJson holds this
            // player's avatar, and a portrait built from that JSON must show the same hat.
            var rival = Opponent();
            rival.Challenge(Web<IUserAuthorization>().User.UserId);
            var portrait = new GameObject("Portrait").AddComponent<PortaitViewController>();
            portrait.CharacterInstantiator = portrait.gameObject.AddComponent<InstantiatePrefab>();
            portrait.CharacterInstantiator.Prefab = Character<CharacterViewController>();
            portrait.Model = new User { InventoryJson = (string)rival.Sessions()["data"]["Sessions"][0]["OpponentsAvatarJson"] };
            Assert.Equal("Hat_02", ShownHat(portrait.gameObject));

            // After RestartGame the same account logs in again, and the hats are added back to the
            // library.
            RestartGame();
            LoginResponse? login = null;
            Web<IUserAuthorization>().Login("player@example.com", "secret1", r => login = r);
            Assert.True(RunUntil(() => login == LoginResponse.Success));
            AddHats();
            // DefaultSlot lets the picker fill the Hat items by itself, without a SetSlot call.
            var late = Make<SlotPickerViewController>(p =>
            {
                p.gameObject.AddComponent<ScrollRect>().content = new GameObject("Content", typeof(RectTransform)).GetComponent<RectTransform>();
                p.gameObject.AddComponent<HorizontalScrollSnap>();
                (p.ItemPrefab, p.DefaultSlot) = (FirstScene.Prefab("Item", typeof(ItemView)), "Hat");
            });
            Assert.True(RunUntil(() => late.GetComponent<ScrollRect>().content.childCount == 3));
            // The saved Hat_02 comes back into the inventory and onto a freshly instantiated
            // player character.
            Assert.Equal("Hat_02", Service<IInventoryManager>().Inventory.GetSlot("Hat").Item.Path);
            Assert.Equal("Hat_02", ShownHat(Object.Instantiate(Character<PlayerCharacterViewController>())));
        }
    }
}
