/*
 * Shows the score and resource counts as text and attaches a click sound to each scene Button
 * found in Start. It also runs the main panel's fades: pressing start requests a fade-out and
 * passes a callback that hides the panel and fades back in.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    public class UIManager : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI score;
        [SerializeField] private TextMeshProUGUI resource;
        [SerializeField] private ImageFader imageFader;
        [SerializeField] private GameObject mainPanel;

        private List<Button> allButtons = new List<Button>();
        public Action OnGameStarted;

        private void Awake()
        {
            // Sets both labels to zero, giving "Score: 0" and "Resource: 0R".
            UpdateScore(0);
            UpdateResource(0);
        }

        private void Start()
        {
            // Only Buttons present when Start runs get the click sound, and the list is kept so
            // OnDestroy can remove the same listener.
            allButtons = UnityEngine.Object.FindObjectsByType<Button>(FindObjectsSortMode.None).ToList();
            allButtons.ForEach(btn => btn.onClick.AddListener(PlayUISound));
        }

        private void OnDestroy()
        {
            allButtons.ForEach(btn => btn.onClick.RemoveListener(PlayUISound));
        }

        private void PlayUISound()
        {
            AudioManager.Instance.PlaySFX2D(SFXType.UIClick, true);
        }

        public void UpdateScore(int score)
        {
            this.score.text = $"Score: {score}";
        }

        public void UpdateResource(int resource)
        {
            this.resource.text = $"Resource: {resource}R";
        }

        public void SetupIntroPanel()
        {
            imageFader.FadeIn(.3f);
            mainPanel.SetActive(true);
        }

        public void OnButtonStarted()
        {
            imageFader.FadeOut(.4f, DisableMainPanelAndFadeOut);
            // Raised right after FadeOut is requested, not from the fade callback.
            OnGameStarted?.Invoke();
        }

        private void DisableMainPanelAndFadeOut()
        {
            mainPanel.SetActive(false);
            imageFader.FadeIn(.3f);
        }
    }
}
