/*
 * How the tool bar's arrows move between the views of a room.
 */

namespace UI
{
    public enum ArrowActionType
    {
        /// <summary>
        /// The view index stops at the first and last view, and the arrow at that end is hidden.
        /// </summary>
        Move,
        /// <summary>
        /// The view index wraps round, and both arrows always show.
        /// </summary>
        Loop
    }
}
