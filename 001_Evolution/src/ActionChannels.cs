/*
 * Holds the string constants that name action channels, grouped under theme comments. Each
 * constant's value is exactly its identifier, so the constant and the literal text name the same
 * channel.
 */
namespace Evolution
{
    static public class ActionChannels
    {
        public const string DEFAULT = "DEFAULT";

        //Theme: DEBUG
        public const string DEBUG = "DEBUG";

        //Theme: player
        public const string PLAYER = "PLAYER";
        /// <summary>
        /// QUESTS through NOISE have no theme heading of their own and fall under the player theme.
        /// </summary>
        public const string QUESTS = "QUESTS";
        public const string TRIGGERS = "TRIGGERS";
        public const string PARTICLES = "PARTICLES";
        public const string MISC = "MISC";
        public const string TIMER = "TIMER";
        public const string NOISE = "NOISE";

        //Theme: Triggers
        public const string TRIGGERCOMPONENTS = "TRIGGERCOMPONENTS";

        //Theme: GameObjects
        public const string GAMEOBJECTS = "GAMEOBJECTS";

        public const string PAUSE = "PAUSE";


        //Theme: GUI
        public const string GUIINVISIBLE = "GUIINVISIBLE";


        public const string TUTORIAL = "TUTORIAL";

        public const string CAMERA = "CAMERA";


        public const string LEXICON = "LEXICON";
        public const string HARVEST = "HARVEST";
    }
}
