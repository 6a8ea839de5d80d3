/// <summary>
/// Serializable tier settings: a tier number, a range flag, exact, minimum and maximum values.
/// </summary>
[System.Serializable]
public class BoosterTier
{
    public int Tier;

    public bool HasRange;

    public float ExactValue;

    public float MinValue;

    public float MaxValue;

    public const int MAX = 4;
}
