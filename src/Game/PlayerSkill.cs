/*
 * Binds a UI button and a hotkey to one skill that costs resources and then waits out a cooldown.
 * The button is enabled only when the skill is off cooldown and the resource count covers the
 * cost, and this is checked again whenever the resource changes or a cooldown ends. A fill image
 * drains during the cooldown and stays full while the skill is unaffordable.
 */
using DG.Tweening;
using Sirenix.OdinInspector;
using Sirenix.Serialization;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    [RequireComponent(typeof(Button))]
    public class PlayerSkill : SerializedMonoBehaviour
    {
        [Header("Main settings")]
        [SerializeField] private KeyCode skillKey;
        [SerializeField] private Button btn;
        [OdinSerialize] private SkillBehaviour skillBehaviour;
        [SerializeField] private int skillCost;
        [SerializeField] private int skillCooldown = 10;

        [Header("Cooldown img settings")]
        [SerializeField] private Image cooldownLoadingImg;
        [SerializeField] private TextMeshProUGUI costText;

        private bool skillOnCooldown;

        /// <summary>
        /// Runs in the editor when the component is reset, filling the button from the Button that
        /// RequireComponent keeps on this object.
        /// </summary>
        private void Reset()
        {
            TryGetComponent(out btn);
        }
        private void Awake()
        {
            btn.onClick.AddListener(UseSkill);
            costText.text = $"Cost: {skillCost}R";
        }

        private void Start()
        {
            GameManager.Instance.Resource.OnValueChanged += CheckSkillOnResourceChanged;
            EvaluateSkill();
        }

        private void Update()
        {
            if (Input.GetKeyDown(skillKey))
            {
                TryUseSkillWithKey();
            }
        }

        private void TryUseSkillWithKey()
        {
            // The key press is ignored whenever the button is disabled.
            if (btn.interactable)
            {
                UseSkill();
            }
        }

        private void CheckSkillOnResourceChanged(int value)
        {
            if (!skillOnCooldown)
                EvaluateSkill();
        }

        private void OnDestroy()
        {
            btn.onClick.RemoveListener(UseSkill);
            GameManager.Instance.Resource.OnValueChanged -= CheckSkillOnResourceChanged;

        }

        private void UseSkill()
        {
            // A call during a cooldown does nothing.
            if (skillOnCooldown)
                return;

            if (GameManager.Instance.Resource.ValueCount < skillCost)
            {
                return;
            }

            skillBehaviour.UseSkill();

            // Removing the cost raises OnValueChanged before skillOnCooldown is set, so
            // EvaluateSkill runs once here and the next three lines then overwrite its result.
            GameManager.Instance.Resource.RemoveValue(skillCost);

            btn.interactable = false;
            cooldownLoadingImg.fillAmount = 1;
            skillOnCooldown = true;

            // The image drains from full to empty over skillCooldown seconds, 10 by default, after
            // which affordability is checked again.
            cooldownLoadingImg.DOFillAmount(0f, skillCooldown).OnComplete(() => 
            {
                skillOnCooldown = false;
                EvaluateSkill();
            });
        }

        private void EvaluateSkill()
        {
            bool fitsCost = GameManager.Instance.Resource.ValueCount >= skillCost;

            btn.interactable = fitsCost;
            cooldownLoadingImg.fillAmount = fitsCost ? 0 : 1;
        }



    }

}
