/*
 * Internal contract for a skill that is triggered through UseSkill.
 */
namespace Game
{
    interface SkillBehaviour
    {
        public void UseSkill();
    }
}
