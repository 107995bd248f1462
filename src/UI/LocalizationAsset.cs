/*
 * Swaps an image's sprite to match the current language each LateUpdate and forwards language
 * switches to PlayerManager.
 */
using Assets.Scripts.Controllers;
using Assets.Scripts.Unit.Player;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI
{
	public class LocalizationAsset : MonoBehaviour
	{
		public Image target;
		public Sprite PtBr;
		public Sprite EnEua;

		private void LateUpdate()
		{
			// Languages other than these two leave the sprite unchanged.
			switch (PlayerSettingsController.language)
			{
				case Languages.PT_BR:
					target.sprite = PtBr; break;
				case Languages.EN_EUA:
					target.sprite = EnEua; break;
			}
		}

		public void ChangeLanguage()
		{
			PlayerManager.instance.ChangeLanguage();
		}
	}
}
