/*
 * Holds the shared scroll speed, on/off state and colour settings, which parallax layers and the
 * props area read through the static instance i set in Start.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.BackGround
{
    public class ParallaxManager : MonoBehaviour
    {
        public static ParallaxManager i;

        public float runVelocity = 160;
        public float walkVelocity = 72;

        public float scrollVelocity = 0;
        public bool active = false;
        /// <summary>
        /// Turning this on also sets PropsArea.Moving, which resets and respawns the props; turning
        /// it off leaves PropsArea alone.
        /// </summary>
        public static bool Active { get => i.active; set { if (value) BattleArea.PropsArea.Moving = value; i.active = value; } }

        public Color currentColor = Color.white;
        public Color secondColor = Color.white;
        public Color thirdColor = Color.white;

        public float fadeValue = 100f;
        public bool fade = true;
        public bool lerpColor = false;
        void Start()
        {
            i = this;
        }

    }
}
