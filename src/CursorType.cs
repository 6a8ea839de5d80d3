/// <summary>
/// Cursor states: normal, or while an item is being held.
/// </summary>
public enum CursorType
{
    Normal,
    HoldingItem
}
