/// <summary>
/// Item facing: Up is implicitly 0, and the others are set to 90, 180 and 270.
/// </summary>
public enum Orientation
{
    Up,
    Right = 90,
    Down = 180,
    Left = 270
}
