/*
 * Loads a scene by name, or reloads the active one, in Single mode, which first closes every open
 * scene.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
namespace Assets.Scripts.Controllers {
    public static class SceneController {

        public static void ChangeScene( string sceneName ) {
            SceneManager.LoadScene( sceneName, LoadSceneMode.Single );
        }
        public static void ReloadScene() {
            SceneManager.LoadScene( SceneManager.GetActiveScene().name, LoadSceneMode.Single );
        }

    }

}
