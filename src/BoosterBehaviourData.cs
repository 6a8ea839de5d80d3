/*
 * Pairs a BoosterType with a serialized component, which is read as IBoosterBehaviour, or null
 * when it does not implement that interface.
 */
using System;
using UnityEngine;

[Serializable]
public struct BoosterBehaviourData
{
    public BoosterType BoosterType;

    [SerializeField]
    private MonoBehaviour _behaviour;

    public IBoosterBehaviour BoosterBehaviour => _behaviour as IBoosterBehaviour;
}
