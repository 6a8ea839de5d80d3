/*
 * Bit flags naming death strategies so several can combine, e.g. 3 means both.
 */
using System;

namespace Enemies
{
    [Flags]
    public enum DeathStrategyType
    {
        None = 0,
        SpawnBooster = 1 << 0,  // 1
        SpawnResource = 1 << 1  // 2
    }
}
