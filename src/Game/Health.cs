/*
 * Tracks a health value clamped between zero and a maximum set by SetHealth, reporting every
 * damage call and each heal that changes the value through OnHealthChanged, and signalling death
 * through Died.
 */
using System;
using UnityEngine;

namespace Game
{
    public class Health : MonoBehaviour
    {
        private float maxHealth;
        private float currentHealth;
        public float MaxHealth => maxHealth;

        public Action<float> OnHealthChanged;
        public Action<bool> Died;

        public void ApplyDamage(float dmgToApply, bool full = false)
        {
            bool wasAlive = currentHealth > 0f;
            currentHealth = Mathf.Clamp(currentHealth - dmgToApply, 0, maxHealth);
            // Raised after every damage call, even when the clamp leaves health unchanged.
            OnHealthChanged?.Invoke(currentHealth);

            if (wasAlive && currentHealth <= 0f)
            {
                // Died is raised once, when health reaches zero. The flag passed to Died is true
                // only when the death comes from Kill.
                Died?.Invoke(full);
            }
        }

        public void Heal(float healAmount)
        {
            // For example with maximum 100 and health 95, healing 20 clamps to 100; healing at
            // full health changes nothing and raises no event.
            float healedHealth = Mathf.Clamp(currentHealth + healAmount, 0, maxHealth);
            bool changed = healedHealth != currentHealth;
            currentHealth = healedHealth;
            if (changed)
            {
                OnHealthChanged?.Invoke(currentHealth);
            }
        }

        public void Kill()
        {
            ApplyDamage(maxHealth, full: true);
        }



        /// <summary>
        /// Resets current health to the new maximum without raising any event.
        /// </summary>
        internal void SetHealth(float maxHealth)
        {
            this.maxHealth = maxHealth;
            currentHealth = maxHealth;
        }
    }
}
