using System;

/// <summary>
/// A side of a tile where another tile can dock. Distinct bits, so the sides of a tile add up to
/// its shape (see TypeOfTile).
/// </summary>
[Flags]
public enum DockPoint
{
    Up = 1,
    Down = 2,
    Left = 4,
    Right = 8
}
