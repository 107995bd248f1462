/*
 * Plays background music and two kinds of sound effects through one shared instance, looking up
 * clips by name in inspector lists. The static Play methods go through that instance. A music
 * change goes through a crossfade that moves the BgmVolume field in steps. Update pushes the
 * volume fields and the mute flag onto the three sources every frame. It also drives the countdown
 * that swaps a finished intro for its looping clip.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Linq;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Controllers
{
    [System.Serializable]

    public class MyAudioFile
    {
        public string Name;
        public AudioClip Clip;
    }

    public class AudioManager : MonoBehaviour
    {

        /// <summary>
        /// Set by the first Awake. The static Play methods all go through it, so an AudioManager
        /// must have woken before any of them is called.
        /// </summary>
        public static AudioManager instance;

        [Header("Audio Sources")]
        [SerializeField] AudioSource BgmSource;
        [SerializeField] AudioSource UiSfxSource;
        [SerializeField] AudioSource UnitSfxSource;

        [Header("Volumes")]
        [Range(0, 1)]
        public float BgmVolume = .15f;
        [Range(0, 1)]
        public float BgmMaxVolume = .15f;
        [Range(0, 1)]
        public float SfxVolume = .2f;
        [Range(0, 1)]
        public float UnitSfxVolume = .1f;
        [Range(0, 1)]
        public float SfxMaxVolume = .2f;
        public float FadeDuration = 10f;

        [Header("Audio Files")]
        public List<MyAudioFile> BgmFiles;
        public List<MyAudioFile> UiSfxFiles;
        public List<MyAudioFile> UnitSfxFiles;

        /// <summary>
        /// Seconds left of the current non-looping music clip. BgmCrossFade sets it to the clip
        /// length, and SeamlessLoop counts it down.
        /// </summary>
        [SerializeField] float AudioDuration;

        public bool muted;

        [Header("Botão de Audio")]
        public Sprite unMutedSprite;
        public Sprite mutedSprite;
        public Color unMutedColor;
        public Color mutedColor;

        public void Awake()
        {
            // A later copy destroys its own GameObject and leaves the first instance in place.
            if (instance != null)
            {
                Destroy(gameObject);
                return;
            }
            instance = this;
        }

        void Update()
        {
            // Volumes are written every frame, which is how the fade tasks' changes to BgmVolume
            // reach the source.
            BgmSource.volume = BgmVolume;
            UiSfxSource.volume = SfxVolume;
            UnitSfxSource.volume = UnitSfxVolume;
            UiSfxSource.mute = UnitSfxSource.mute = BgmSource.mute = muted;
            SeamlessLoop();
        }

        /// <summary>
        /// Counts down a non-looping clip. When it ends, a Victory or Game over intro is swapped
        /// for its looping clip, and any other clip just stops. "Victory LOOP" is looping, so it
        /// returns early here, as does a source with no clip yet.
        /// </summary>
        private void SeamlessLoop()
        {
            if (BgmSource.loop || BgmSource.clip == null)
            {
                return;
            }
            else if (AudioDuration > 0)
            {
                AudioDuration -= Time.deltaTime;

                return;
            }
            if (BgmSource.clip.name.Contains("Victory"))
            {
                BgmSource.clip = GetBgmAudioClip("Victory LOOP");
                BgmSource.loop = true;
                BgmSource.Play();
                return;
            }
            if (BgmSource.clip.name.Contains("Game over"))
            {
                BgmSource.clip = GetBgmAudioClip("Gameover Loop");
                BgmSource.loop = true;
                BgmSource.Play();
                return;
            }
        }

        public static void PlayBgm(string bgmName)
        {
            instance.BgmCrossFade(bgmName);
        }

        public static void PlayUiSfx(string sfxName)
        {
            // Each call replaces the clip on the one shared source, so a new effect cuts off one
            // still playing there.
            instance.UiSfxSource.clip = GetUiSfxAudioClip(sfxName);
            instance.UiSfxSource.loop = false;
            instance.UiSfxSource.Play();
        }

        public static void PlayUnitSfx(string sfxName)
        {
            instance.UnitSfxSource.clip = GetUnitSfxAudioClip(sfxName);
            instance.UnitSfxSource.loop = false;
            instance.UnitSfxSource.Play();
        }

        private static AudioClip GetBgmAudioClip(string fileName)
        {
            // Matching ignores case, and First throws when no entry has the name.
            return instance.BgmFiles.First(p => p.Name.ToLower() == fileName.ToLower()).Clip;
        }

        private static AudioClip GetUiSfxAudioClip(string fileName)
        {
            return instance.UiSfxFiles.FirstOrDefault(p => p.Name.ToLower() == fileName.ToLower()).Clip;
        }

        private static AudioClip GetUnitSfxAudioClip(string fileName)
        {
            return instance.UnitSfxFiles.FirstOrDefault(p => p.Name.ToLower() == fileName.ToLower()).Clip;
        }

        private async Task BgmFadeOut()
        {

            for (int i = 0; i < FadeDuration; i++)
            {
                // Each step removes an equal share of the maximum and yields before the next; with
                // 0.15 and 10 this is ten steps of 0.015.
                BgmVolume -= BgmMaxVolume / FadeDuration;
                await Task.Yield();
            }
            // Snaps to the exact end value so that rounding over the steps leaves no remainder.
            BgmVolume = 0;
        }

        private async Task BgmFadeIn()
        {

            for (int i = 0; i < FadeDuration; i++)
            {
                BgmVolume += BgmMaxVolume / FadeDuration;
                await Task.Yield();
            }
            // Same snap as the fade out, here landing exactly on BgmMaxVolume.
            BgmVolume = BgmMaxVolume;
        }

        async void BgmCrossFade(string bgmName)
        {
            AudioClip bgmClip = GetBgmAudioClip(bgmName);
            // Asking for the clip already set does nothing, so repeated calls don't restart the
            // music.
            if (BgmSource.clip == bgmClip | bgmClip == null) return;
            // Fades out only when something is audible; otherwise the new clip starts at the
            // current volume.
            if (BgmSource.isPlaying && BgmVolume > 0)
                await BgmFadeOut();
            BgmSource.clip = bgmClip;
            // The loop flag comes from the clip name, and the match is case-sensitive on "LOOP".
            // Any other clip is left to the SeamlessLoop countdown.
            BgmSource.loop = bgmClip.name.Contains("LOOP");
            BgmSource.Play();
            AudioDuration = bgmClip.length;
            if (BgmVolume < BgmMaxVolume)
                await BgmFadeIn();
        }

        public void MuteAllAudio()
        {
            // Only flips the flag; Update applies it to all three sources on the next frame.
            muted = !muted;
        }

    }
}
