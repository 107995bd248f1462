/*
 * Destroys its own GameObject when DestroyMe is called.
 */
using UnityEngine;

namespace Assets.Scripts.UI
{
    public class TouchAnimationObject : MonoBehaviour
    {
        public void DestroyMe()
        {
            Destroy(gameObject);
        }
    }
}
