/*
 * Contract for a booster whose effect can be switched on and off.
 */
using Enemies;
using UnityEngine;

public interface IBoosterBehaviour
{
    public void EnableBooster();

    public void DisableBooster();
}
