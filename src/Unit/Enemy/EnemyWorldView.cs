/*
 * Pairs an enemy model with a sprite renderer; it has no behaviour.
 */
using UnityEngine;

namespace Assets.Scripts.Unit.Enemy
{
	public class EnemyWorldView : MonoBehaviour
	{
		public EnemyModel model;
		public SpriteRenderer spriteRenderer;


	}
}
