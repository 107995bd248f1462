/*
 * Every LateUpdate, sets the button image's sprite and colour from AudioManager's muted flag, so
 * it follows mute changes made anywhere.
 */
using Assets.Scripts.Controllers;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI
{
	public class MuteButton : MonoBehaviour
	{
		[SerializeField] private Image muteButton;

		private void LateUpdate()
		{
			muteButton.sprite = (AudioManager.instance.muted) ? AudioManager.instance.mutedSprite : AudioManager.instance.unMutedSprite;
			muteButton.color = (AudioManager.instance.muted) ? AudioManager.instance.mutedColor : AudioManager.instance.unMutedColor;
		}
	}
}
