/// <summary>
/// Booster kinds that inventory item data refers to; None is first, so it is the default value.
/// </summary>
public enum BoosterType
{
    None,
    Damage,
    AttackSpeed,
    RotationSpeed,
    TurretAmount,
    DropRate,
    CannonsPerTurret,
}
