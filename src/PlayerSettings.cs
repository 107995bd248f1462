/*
 * Serializable bundle of the player's language, tutorial flag, game speed and camera zoom choice.
 * The constructor defaults to speed 1, zoom on and tutorial not ended.
 */
using System;
using UnityEngine;

namespace Assets.Scripts
{

    [Serializable]
    public class  PlayerSettings
    {
        public Languages language;
        public bool TutorialEnded;
        public float gameSpeed = 1f;
        public bool cameraZoom = true;

        public PlayerSettings(Languages _language, float _gameSpeed = 1f, bool _cameraZoom = true, bool tutorialEnded = false)
        {
            language = _language;
            gameSpeed = _gameSpeed;
            cameraZoom = _cameraZoom;
            TutorialEnded = tutorialEnded;
        }

    }
}
