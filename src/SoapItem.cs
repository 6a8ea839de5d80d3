/*
 * A usable item that becomes either a soap or a cage at Awake and shows the matching mesh. On
 * landing, each enemy in its area either takes damage equal to its max health (soap) or is stunned
 * (cage).
 */
using Enemies;
using Game;
using UnityEngine;

public class SoapItem : UsableItem
{
    [SerializeField] private AnimationEventHandler animationEventHandler;
    [SerializeField] AxisMovement axisMovement;

    [SerializeField] float stunEffectDuration;

    [SerializeField] MeshRenderer soapObj, cageObj;

    bool isSoap;

    private void Awake()
    {
        // Range(0, 100) yields 0 to 99, of which 50 are even, so each form has exactly half the
        // chance.
        isSoap = Random.Range(0, 100) % 2 == 0;

        if (isSoap)
        {
            hasParticle = true;
            // The chosen renderer becomes the one the base class fades while blinking.
            MeshRenderer = soapObj;
            soapObj.gameObject.SetActive(true);
        }
        else
        {
            hasParticle = false;
            MeshRenderer = cageObj;
            cageObj.gameObject.SetActive(true);
        }
    }

    public override void Use()
    {
        base.Use();
        var colliders = GetHitEnemies();
        if (colliders == null)
            return;

        foreach (var collider in colliders)
        {
            if (collider.TryGetComponent(out Enemy enemy))
            {
                ApplyEffect(enemy);
            }
        }
    }

    private void ApplyEffect(Enemy enemy)
    {
        if(isSoap)
        {
            enemy.ApplyEffect(new DamageEffect(true, enemy.EnemyHealth.MaxHealth));
        }
        else
        {
            enemy.ApplyEffect(new StunEffect(0, stunEffectDuration, false));
        }
    }

    public override void Get()
    {
        axisMovement.Stop();
        base.Get();
        animationEventHandler.Play("BubbleBombastic");
    }
}
