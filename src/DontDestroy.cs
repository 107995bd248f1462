/*
 * Keeps the first instance as the static instance and destroys any later copy in Awake, and marks
 * its object to persist across scene loads.
 */
using UnityEngine;


namespace Assets.Scripts
{
    public class DontDestroy : MonoBehaviour
    {
        public static DontDestroy instance = null;
        void Awake()
        {

            if (instance != null)
            {
                Destroy(gameObject);
            }
            else
            {
                instance = this;
            }

            DontDestroyOnLoad(gameObject);

        }
    }
}
