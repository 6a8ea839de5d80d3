/// <summary>
/// Sound effect kinds; UIClick is the one UIManager plays on button clicks.
/// </summary>
public enum SFXType
{
    EnemyDied,
    BubbleCollision,
    bubbleShockWave,
    UIClick,
    itemDropedCollision,
    itemPickedUp,
    inventoryItemCLick,
    trashItems
}
