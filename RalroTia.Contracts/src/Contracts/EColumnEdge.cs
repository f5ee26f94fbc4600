using System;

namespace RalroTia.Contracts
{
    /// <summary>
    /// The sides of a column that face a slab edge; the single sides combine as flags.
    /// </summary>
    [Flags]
    public enum EColumnEdge
    {
        None = 0,
        Up = 1,
        Down = 2,
        Left = 4,
        Right = 8,
        UpLeft = Up | Left,
        UpRight = Up | Right,
        DownLeft = Down | Left,
        DownRight = Down | Right
    }
}
