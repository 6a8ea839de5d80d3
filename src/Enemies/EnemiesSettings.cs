/*
 * Holds the speed, damage and health given to enemies. ShallowCopy copies these value fields into
 * a new instance, so changing the copy leaves the source untouched.
 */
using System;

namespace Enemies
{
    [Serializable]
    public class EnemiesSettings
    {
        public float movementSpeed;
        public float dmgToDeal;
        public float health;

        public EnemiesSettings ShallowCopy()
        {
            return (EnemiesSettings)this.MemberwiseClone();
        }
    }
}
