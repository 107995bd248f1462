/*
 * Spawns a hit effect and plays the animator state named after the given HitVFXStates value. Both
 * Spawn overloads shift the position and pass it to GlobalSpawn, which instantiates the prefab and
 * can float it upward.
 */
using Assets.Scripts.Controllers;
using DG.Tweening;
using UnityEngine;

namespace Assets.Scripts.UI
{
	public class HitVFXObject : MonoBehaviour
    {
		[SerializeField] private Animator animator;

		public static void Spawn(Vector3 originPosition, HitVFXStates vfxState, bool shakePosition = false)
		{
			float shakeValue = 0.5f;
			// Crits and instant deaths keep the given position exactly; every other state is
			// jittered by up to 0.5 each way and raised by 1.
			if (vfxState != HitVFXStates.CritHit && vfxState != HitVFXStates.InstantDeath)
			{
				originPosition.x += Random.Range(-shakeValue, shakeValue);
				originPosition.y += Random.Range(-shakeValue, shakeValue);
				originPosition.y += 1;
			}

			GlobalSpawn(originPosition, vfxState, shakePosition);
		}

		public static void Spawn(Transform originTransform, HitVFXStates vfxState, bool shakePosition = false)
		{
			float shakeValue = 0.5f;
			Vector3 actualPosition = originTransform.position;
			if (vfxState != HitVFXStates.CritHit && vfxState != HitVFXStates.InstantDeath)
			{
				actualPosition.x += Random.Range(-shakeValue, shakeValue);
				actualPosition.y += Random.Range(-shakeValue, shakeValue);
				actualPosition.y += 1;
			}
			else //Crits should always be above the body
				actualPosition.y += 2;


			GlobalSpawn(actualPosition, vfxState, shakePosition);


		}

		private static void GlobalSpawn(Vector3 originPosition, HitVFXStates vfxState, bool shakePosition)
		{
			var go = Instantiate(GameController.GetPrefabByName("Hit VFX"), originPosition, Quaternion.identity);

			var comp = go.GetComponent<HitVFXObject>();
			// The animator needs a state whose name matches the enum name; a zero-length crossfade
			// on layer 0 switches to it at once.
			comp.animator.CrossFade(System.Enum.GetName(typeof(HitVFXStates), vfxState), 0, 0);
			// DOTween moves the object 4 units up over 1.5 s.
			if(shakePosition)
				go.transform.DOMoveY(go.transform.position.y + 4, 1.5f, false);
		}

		public void EndedAnimation()
		{
			Destroy(this.gameObject);
		}
	}
}
