/*
 * Screens as bit flags, so one value can name several screens at once and be split with
 * EnumX.GetFlags.
 */
using System;

namespace Assets.Scripts.Types
{
    [Flags]
    public enum UIScreen
    {
        /// <summary>
        /// None is zero, so EnumX.HasFlag reports it as set in every value and GetFlags never
        /// yields it.
        /// </summary>
        None = 0,
        SplashScreen = 1 << 0,
        Login = 1 << 1,
        Registration = 1 << 2,
        FacebookRegistration = 1 << 3,
        LoadingPlayerData = 1 << 4,
        MainMenu = 1 << 5,
        PlayGame = 1 << 6,
        CategorySelection = 1 << 7,
        QuestionScreen = 1 << 8,
        InGame = 1 << 9,
        InMinigame = 1 << 10,
        Interstitial = 1 << 11,
        FriendsPage = 1 << 12,
        ChangeProfile = 1 << 13,
        CreateAvatar = 1 << 14,
        Shop = 1 << 15,
        SlippyMap = 1 << 16
    }
}
