/*
 * Highlights enemies under the targeting arrow's head. Each collision with an object whose
 * lowercased name contains "inimigo" spawns a SelectElement marker, tinted by whether the held
 * card's target is ideal. The markers are cleared once no such object is touching.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Controllers;
using UnityEngine;

namespace Assets.Scripts.UI.ArrowLine
{
    public class ArrowHeadObject : MonoBehaviour
    {
        /// <summary>
        /// Holds the matching objects that are currently overlapping, so markers are cleared only
        /// when the last one leaves.
        /// </summary>
        List<GameObject> currentCollisions = new List<GameObject>();
        void OnCollisionEnter2D(Collision2D collision)
        {
            if (!collision.gameObject.name.ToLower().Contains("inimigo")) { return; }

            currentCollisions.Add(collision.gameObject);
            SelectElement.Spawn(collision.transform, collision, GameController.ActiveHoldingCard.isIdealTarget ? SelectElement.idealTargetColor : SelectElement.defaultColor);
        }
        void OnCollisionExit2D(Collision2D collision)
        {
            if (!collision.gameObject.name.ToLower().Contains("inimigo")) { return; }

            currentCollisions.Remove(collision.gameObject);
            if (currentCollisions.Count < 1)
            {
                SelectElement.Clear();
            }
        }
    }
}
