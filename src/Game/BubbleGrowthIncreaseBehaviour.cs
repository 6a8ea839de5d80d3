/*
 * A skill behaviour that, when used, raises a BubbleGrowth's progress by a fixed increase.
 */
using UnityEngine;

namespace Game
{
    public class BubbleGrowthIncreaseBehaviour : SkillBehaviour
    {
        [SerializeField] private BubbleGrowth buble;
        [SerializeField] private float increase = 0.3f;

        public void UseSkill()
        {
         buble.OnIncreaseProgress(increase);   
        }
    }
}
