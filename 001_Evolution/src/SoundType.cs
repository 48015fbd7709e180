/*
 * Enumerates sound categories, such as button clicks, swooshes, transitions, win and loss cues,
 * notifications and piece actions.
 */
namespace Evolution
{
    public enum SoundType
    {
        ButtonClick_01,
        ButtonClick_02,
        ButtonClick_03,
        ButtonSwoosh_01,
        ButtonSwoosh_02,
        Transition_01,
        Transition_02,
        Transition_03,
        Woncue,
        Lostcue,
        Notification,
        SelectPiece,
        MovePiece,
    }
}
