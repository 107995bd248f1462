/*
 * Bundles the scene components of one battlefield unit: sprite, collider, canvas, canvas groups,
 * animator and status icons. LoadUnitAssets sizes the collider and canvas from the model's sprite,
 * with one overload for enemies and one for players. The async helpers fade canvas groups step by
 * step, or wait until an animator state has played once. ChangeAnim switches state without waiting
 * and never leaves Dead.
 */
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;
using Assets.Scripts.Controllers;
using Assets.Scripts.Cards;
using Assets.Scripts.Unit.Enemy;
using Assets.Scripts.Unit.Player;

namespace Assets.Scripts.Unit
{
    [System.Serializable]
    public class UnitObject
    {
        /// <summary>
        /// Padding in world units added to the collider after the sprite size is divided by 16. The
        /// second vector adds vertical lift to the collider offset.
        /// </summary>
        public Vector2 EdgeSizeCollider = new Vector2(.75f, .75f);
        public Vector2 OffsetCollider = new Vector2(0, 0.65f);

        public SpriteRenderer Artwork;
        public BoxCollider2D boxCollider;
        /// <summary>
        /// Added to the sprite's pixel size to size the unit's canvas.
        /// </summary>
        public Vector2 OffsetCanvas;
        public Canvas ComponentCanvas;
        public CanvasGroup damageAreaCanvasGroup;
        public CanvasGroup hpAreaCanvasGroup;
        public Animator unitAnimator;

        public UnitStatusManager statusManager;

        public void InitializeStatusManager(System.Collections.Generic.List<UnitStatus> statuses)
        {
            // The manager is initialized only if some status shows an icon. Otherwise its icon
            // objects keep whatever state they already had.
            if (statuses.Any(p => p.ShowIcon))
            {
                statusManager.Initialize(statuses);
            }     
        }

        public void SetHpAreaCanvasGroup(float value)
        {
            hpAreaCanvasGroup.alpha = value;
        }

        /// <summary>
        /// Lowers alpha by 1/duration once per Task.Yield, so duration counts steps, not seconds.
        /// From alpha 1 with duration 4, it goes 0.75, 0.5, 0.25 and 0. A duration of 0 or less
        /// does nothing.
        /// </summary>
        public async Task HideDamageArea(int duration)
        {
            for (int i = 0; i < duration; i++)
            {
                damageAreaCanvasGroup.alpha -= (1f / duration);
                await Task.Yield();
            }
        }

        /// <summary>
        /// Mirrors HideDamageArea, raising alpha by 1/duration on each step from its current value.
        /// </summary>
        public async Task ShowDamageArea(int duration)
        {
            for (int i = 0; i < duration; i++)
            {
                damageAreaCanvasGroup.alpha += (1f / duration);
                await Task.Yield();
            }
        }

        public void LoadUnitAssets(EnemyModel model)
        {
            Artwork.sprite = model.Artwork;
            //Scale                                                       
            Vector2 originalSize = new Vector2(Artwork.sprite.rect.width, Artwork.sprite.rect.height);

            if (model.idleAnimationClip != null)
            {
                //Start on a random frame
                ChangeAnim(model.idleAnimationClip, 0, 0, Random.Range(0, 1f));
            }

            // Divides sprite pixels by 16, then adds the padding. Example: a 32×48 sprite with
            // default padding gets a 2.75×3.75 box. The box is raised by half its height plus
            // 0.65, which is 2.525.
            Vector2 BoxSize = new Vector2(originalSize.x / 16 + EdgeSizeCollider.x, originalSize.y / 16 + EdgeSizeCollider.y);
            boxCollider.size = BoxSize;
            Vector2 Offset = new Vector2(0, BoxSize.y / 2 + OffsetCollider.y);
            boxCollider.offset = Offset;

            // The canvas uses raw pixel size plus OffsetCanvas, unlike the collider, which is
            // divided by 16.
            Vector2 canvasSize = new Vector2(originalSize.x + OffsetCanvas.x, originalSize.y + OffsetCanvas.y);
            ComponentCanvas.GetComponent<RectTransform>().sizeDelta = canvasSize;
        }

        /// <summary>
        /// Same sizing as the enemy overload. Instead of starting an idle clip, it swaps in the
        /// model's animator controller when one is set.
        /// </summary>
        public void LoadUnitAssets(PlayerModel model)
        {
            Artwork.sprite = model.Artwork;

            //Scale
            Vector2 originalSize = new Vector2(Artwork.sprite.rect.width, Artwork.sprite.rect.height);

            if (model.animatorController != null)
            {
                unitAnimator.runtimeAnimatorController = model.animatorController;
            }

            Vector2 BoxSize = new Vector2(originalSize.x / 16 + EdgeSizeCollider.x, originalSize.y / 16 + EdgeSizeCollider.y);
            boxCollider.size = BoxSize;
            Vector2 Offset = new Vector2(0, BoxSize.y / 2 + OffsetCollider.y);
            boxCollider.offset = Offset;

            Vector2 canvasSize = new Vector2(originalSize.x + OffsetCanvas.x, originalSize.y + OffsetCanvas.y);
            ComponentCanvas.GetComponent<RectTransform>().sizeDelta = canvasSize;
        }

        public bool MissingReference() 
        {
            // Checks only the three references that LoadUnitAssets touches. The animator, the
            // canvas groups and the status manager are not checked.
            return Artwork == null || boxCollider == null || ComponentCanvas == null;
        }

        /// <summary>
        /// Change Player Animation but Await the Animation with normalized time : 0 + wait Cycles
        /// </summary>
        public async Task ChangeAnimIndependent(string stateName, float waitCyclesLastAnim = 0, int layer = 0)
        {
            // The second argument is CrossFade's normalized transition duration.
            unitAnimator.CrossFade(Animator.StringToHash(stateName), waitCyclesLastAnim, layer);

            // Waits one frame before polling, so the animator has processed the CrossFade before
            // its transition and state are read.
            await Task.Yield();

            // Returns once the transition is over and normalizedTime reaches 1, so a looping state
            // ends after its first cycle.
            while (unitAnimator.IsInTransition(layer) || unitAnimator.GetCurrentAnimatorStateInfo(layer).normalizedTime < 1)
            {
                await Task.Yield();
            }
        }

        /// <summary>
        /// Change Player Animation but Await the Animation with normalized time : 0 + wait Cycles
        /// </summary>
        public async Task ChangeAnimIndependent(AnimationClip animationClip, float waitCyclesLastAnim = 0, int layer = 0)
        {
            // Uses the clip's name as the state name, so the Animator state must be named after
            // its clip.
            unitAnimator.CrossFade(animationClip.name, waitCyclesLastAnim, layer);

            await Task.Yield();

            while (unitAnimator.IsInTransition(layer) || unitAnimator.GetCurrentAnimatorStateInfo(layer).normalizedTime < 1)
            {
                await Task.Yield();
            }
        }

        public void ChangeAnim(string stateName, float waitCyclesLastAnim = 0, int layer = 0, float normalizedTime = 0)
        {
            // Does nothing while the layer is in Dead or already in the requested state. A dead
            // unit keeps its death state, and repeated calls don't restart the current animation.
            if (unitAnimator.GetCurrentAnimatorStateInfo(layer).IsName("Dead") || unitAnimator.GetCurrentAnimatorStateInfo(layer).IsName(stateName)) return;
            unitAnimator.CrossFade(stateName, waitCyclesLastAnim, layer, normalizedTime);
        }

        public void ChangeAnim(AnimationClip animationClip, float waitCyclesLastAnim = 0, int layer = 0,float normalizedTime = 0)
        {
            if (unitAnimator.GetCurrentAnimatorStateInfo(layer).IsName("Dead") || unitAnimator.GetCurrentAnimatorStateInfo(layer).IsName(animationClip.name)) return;
            unitAnimator.CrossFade(animationClip.name, waitCyclesLastAnim,layer, normalizedTime);
        }

        public void PlaySFX(string sfxName) 
        {
            // Sound playback is handed to AudioManager by name.
            AudioManager.PlayUnitSfx(sfxName);
        }

        public void IncreaseAnimFrames(float value) 
        {
            var currentState = unitAnimator.GetCurrentAnimatorStateInfo(0);
        }
    }
}
