/*
 * IBoosterBehaviour component with a serialized Generator reference, usable in a
 * BoosterBehaviourData entry.
 */
using UnityEngine;

public class RotationSpeedBoosterBehaviour : MonoBehaviour, IBoosterBehaviour
{
    [SerializeField]
    private Generator _generator;

    public void EnableBooster()
    {

    }

    public void DisableBooster()
    {

    }
}
