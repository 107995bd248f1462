/*
 * Holds one static PlayerSettings in memory, starting with no language, speed 1 and zoom on. It
 * persists that object through SaveSystem under a single key. Each zoom change saves immediately.
 * LoadData replaces the whole object with what SaveSystem returns, and HasSave lets callers check
 * for a save first.
 */
using UnityEngine;



namespace Assets.Scripts
{
    public static class PlayerSettingsController
    {
        public static PlayerSettings playerSettings = new PlayerSettings(Languages.none, 1, true, false);

        private const string SETTINGS_KEY = "/settings.dat";

        public static Languages language { get { return playerSettings.language; } }

        public static void EnableDisableCameraZoom(bool trueOrFalse)
        {
            playerSettings.cameraZoom = trueOrFalse;
            SaveData();
        }

        /// <summary>
        /// The parameterless overload flips the current value instead of setting it, then saves
        /// just like the other overload.
        /// </summary>
        public static void EnableDisableCameraZoom()
        {
            playerSettings.cameraZoom = !playerSettings.cameraZoom;
            SaveData();
        }

        public static void LoadData()
        {
            playerSettings = SaveSystem.Load<PlayerSettings>(SETTINGS_KEY);
        }

        public static bool HasSave()
        {
            return SaveSystem.SaveExists(SETTINGS_KEY);
        }

        public static void SaveData()
        {
            SaveSystem.Save<PlayerSettings>(playerSettings, SETTINGS_KEY);
        }
    }
}
