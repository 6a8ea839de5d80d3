/*
 * Shows generator health on a camera-facing panel. The fill image tweens to the health fraction,
 * and a looping colour pulse runs while health is below an alert share of the maximum. The panel
 * fades in on hits and out at full health, driven by events from GeneratorHealthController.
 */
using System.Collections.Generic;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using Sirenix.OdinInspector;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class GeneratorHealthVisualController : MonoBehaviour
{
	[SerializeField] private List<Image> allImages = new List<Image>();
	[SerializeField] private List<TMP_Text> allTexts = new List<TMP_Text>();

	[SerializeField] private float windowToggleDuration = 0.3f;
	[SerializeField] private float alertColorChangeDuration = 0.6f;

	[SerializeField] private Transform content;
	[SerializeField] private Image fillImage;

	[SerializeField] private GeneratorHealthController healthController;

	[Space]
	[SerializeField] private float minHealthPercentageToAlert;
	
	[SerializeField] private Color defaultColor;
	[SerializeField] private Color alertColor;

	private TweenerCore<Color, Color, ColorOptions> alert;

    private void Start()
    {
		healthController.SubscribeToHealthChange(UpdateFillImage);
		healthController.OnShowHealthEvent += ShowWindow;
		healthController.OnHideHealthEvent += HideWindow;

		// A zero duration applies the fade at once, so the panel starts hidden.
		foreach (var image in allImages)
			image.CrossFadeAlpha(0f, 0f, false);
		
		foreach (var text in allTexts)
			text.CrossFadeAlpha(0f, 0f, false);
    }

	private void UpdateFillImage(float currentHealth)
	{
		DOTween.To(() => fillImage.fillAmount, x => fillImage.fillAmount = x, currentHealth / healthController.MaxHealth,
			1f);

		// Example: MaxHealth 150 and minHealthPercentageToAlert 0.3 give 45; health 40 starts the
		// pulse, 50 stops it and restores defaultColor, and exactly 45 changes neither. The null
		// checks keep a single pulse tween alive.
		if (currentHealth < healthController.MaxHealth * minHealthPercentageToAlert && alert == null)
		{
			alert = fillImage.DOColor(alertColor, alertColorChangeDuration).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.Linear);
		}
		else if (currentHealth > healthController.MaxHealth * minHealthPercentageToAlert && alert != null)
		{
			alert.Kill();
			alert = null;
			fillImage.color = defaultColor;
		}
	}

	private void Update()
    {
		// Points the panel's forward away from the camera, which makes world-space UI read
		// correctly from the camera.
		content.rotation = Quaternion.LookRotation(content.transform.position - Camera.main.transform.position, Vector3.up);
    }

    private void HideWindow()
	{
		foreach (var image in allImages)
			image.CrossFadeAlpha(0f, windowToggleDuration, false);
		
		foreach (var text in allTexts)
			text.CrossFadeAlpha(0f, windowToggleDuration, false);
	}

	private void ShowWindow()
	{
		foreach (var image in allImages)
			image.CrossFadeAlpha(1f, windowToggleDuration, false);
		
		foreach (var text in allTexts)
			text.CrossFadeAlpha(1f, windowToggleDuration, false);
	}
}
