/** 
 * "Started" activity has been started
 * "Stopped" activity stopped due to - objective achievement, timeout and did was not performed correctly, or it was the same as last state
 * "Paused" activity was paused
 * "Continued" activity was resumed
 * "Cancelled" activity was never begun
 * 
**/

namespace Evolution
{
    /// <summary>
    /// States of an activity as described in the file header.
    /// </summary>
    public enum ActionState
    {
        Started,
        Stopped,
        Paused,
        Continued,
        Cancelled,
        NONE
    }
}
