/// <summary>
/// A direction along one of a transform's local axes.
/// </summary>
public enum Direction
{
    Forward,
    Backward,
    Left,
    Right,
    Up,
    Down
}
