/*
 * Spawns and removes the outline markers placed around selected objects. Each Spawn overload
 * instantiates the SelectElement prefab as a child of the target and positions it from the given
 * size or collider. When a non-zero size is known, it stretches the sprite to fit. Clear destroys
 * every object tagged with tagName.
 */
using System.Linq;
using Assets.Scripts.Controllers;
using Assets.Scripts.UI.ArrowLine;
using UnityEngine;

namespace Assets.Scripts.UI
{
    public class SelectElement : MonoBehaviour
    {
        [SerializeField] SpriteRenderer spriteRenderer;
        public static string tagName = "SelectElement";

        public static Color defaultColor = Color.white;
        public static Color idealTargetColor = Color.red;


        /// <summary>
        /// Places the marker below the pivot by size.y; without a size, the prefab keeps its own
        /// size and tint.
        /// </summary>
        public static void Spawn(Transform _transform, Vector3 size = new Vector3())
        {
            var pos = new Vector3(_transform.position.x, _transform.position.y - size.y, 0);

            SelectElement selectObject = Object.Instantiate<GameObject>(GameController.GetPrefabByName("SelectElement"), pos, Quaternion.identity, _transform).GetComponent<SelectElement>();
            if (size != new Vector3())
            {
                selectObject.ChangeSize(size);
            }
        }
        public static void Spawn(Transform _transform, Collider2D collider, Color color = new Color())
        {
            // A color left at its default argument falls back to defaultColor.
            if(color == new Color()) { color = defaultColor; }
            Vector3 size = collider.bounds.size;
            // Centers the marker vertically on the collider by adding its offset.
            var pos = new Vector3(_transform.position.x, _transform.position.y + collider.offset.y, 0);

            SelectElement selectObject = Object.Instantiate<GameObject>(GameController.GetPrefabByName("SelectElement"), pos, Quaternion.identity, _transform).GetComponent<SelectElement>();
            selectObject.spriteRenderer.color = color;
            if (size != new Vector3())
            {
                selectObject.ChangeSize(size);
            }
        }

        /// <summary>
        /// Works like the Collider2D overload, reading the collider from the collision.
        /// </summary>
        public static void Spawn(Transform _transform, Collision2D collision, Color color = new Color())
        {
            if(color == new Color()) { color = defaultColor; }
            Vector3 size = collision.collider.bounds.size;
            var pos = new Vector3(_transform.position.x, _transform.position.y + collision.collider.offset.y, 0);

            SelectElement selectObject = Object.Instantiate<GameObject>(GameController.GetPrefabByName("SelectElement"), pos, Quaternion.identity, _transform).GetComponent<SelectElement>();
            selectObject.spriteRenderer.color = color;
            if (size != new Vector3())
            {
                selectObject.ChangeSize(size);
            }
        }

        public static void Clear()
        {
            var selectObjects = GameObject.FindGameObjectsWithTag(tagName);
            if (selectObjects.Count() < 1) { return; }

            foreach (var selectObject in selectObjects)
            {
                Destroy(selectObject);
            }
        }

        public void ChangeSize(Vector2 size)
        {
            // Pads the size: bounds of 1 by 2 give a sprite of 1.25 by 2.5. The z of a Vector3
            // argument is dropped.
            spriteRenderer.size = new Vector2(size.x + .25f, size.y + .5f);
        }
    }
}
