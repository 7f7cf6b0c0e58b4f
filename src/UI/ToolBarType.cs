/*
 * Which tool bar an action applies to: the top one, the bottom one, or both.
 */
using System;

namespace UI
{
    /// <summary>
    /// Flags, so All selects both bars at once.
    /// </summary>
    [Flags]
    public enum ToolBarType
    {
        Top = 1,
        Bottom = 2,
        All = Top | Bottom
    }
}
