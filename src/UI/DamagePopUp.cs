/*
 * Shows a floating damage number: Spawn jitters a position, instantiates the popup prefab under
 * the battle area and writes text, colour and horizontal velocity onto the new component, which
 * Start then applies. Update counts the lifetime down, growing the popup during its first quarter
 * and shrinking it after that, and destroys it at zero.
 */
using Assets.Scripts.Controllers;
using TMPro;
using UnityEngine;

namespace Assets.Scripts.UI
{
    public class DamagePopUp : MonoBehaviour
    {
        private float timer = 1;
        [SerializeField] private float startTimer = 1;

        [SerializeField] private Rigidbody2D rigidbody2d;
        [SerializeField] private Color damageColor;
        [SerializeField] private Color blockColor;
        private Color color;
        [SerializeField] private TextMeshProUGUI tmp;

        [SerializeField] private Vector2 velocity;

		#region Spawn

		public static void Spawn(Vector3 originPosition, int damageValue, bool blockColor = false)
        {


            // Zero damage spawns nothing.
            if (damageValue == 0)
                return;

            float shakeValue = 0.5f;
            originPosition.x += Random.Range(-shakeValue, shakeValue);
            originPosition.y += Random.Range(-shakeValue, shakeValue);
            originPosition.y += 1;


            var go = Instantiate(GameController.GetPrefabByName("DamagePopUp"), originPosition, Quaternion.identity, GameController.i.battleController.BattleArea.areaTransform);


            var popUp = go.GetComponent<DamagePopUp>();
            popUp.tmp.text = damageValue.ToString();
            popUp.color = (blockColor) ? popUp.blockColor : popUp.damageColor;

            //Custom Behaviour
            popUp.velocity.x = Mathf.Clamp( originPosition.x, -popUp.velocity.x, popUp.velocity.x);
        }
		#endregion

		#region Init
		private void Start()
        {
            timer = startTimer;

            // Spawn set velocity.x to the spawn x clamped by the prefab's value: with 2, a spawn
            // at x -5 drifts at -2 and one at x 0.3 drifts at 0.3.
            rigidbody2d.velocity = velocity;
            tmp.color = color;
        }

        private void Update()
        {
            timer -= Time.deltaTime;

            // With startTimer 1 it grows for 0.25 s, then shrinks for 0.75 s; at exactly 0.75 both
            // branches run and cancel out.
            if (timer >= startTimer * 0.75f)
            {
                this.transform.localScale += Vector3.one * Time.deltaTime;
            }

            if (timer <= startTimer * 0.75f)
            {
                this.transform.localScale -= Vector3.one * Time.deltaTime;
            }

            if (timer <= 0)
                Destroy(gameObject);
        }
        #endregion

    }
}
