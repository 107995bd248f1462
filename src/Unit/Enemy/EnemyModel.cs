/*
 * Asset data for one enemy type, extending UnitModel with text, artwork, animation clips, attack
 * buffs and links to other EnemyModel assets to transform into, spawn on death or spawn when
 * alone.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Unit.Enemy
{
    [Serializable, CreateAssetMenu(fileName = "Novo Inimigo", menuName = "Inimigo/Inimigo")]
    public class EnemyModel : UnitModel
    {
        public int BuffTeamAttack = 0;
        public int BuffThisAttack = 0;

        [Header("Model")]
        public string Id;
        public string Name;
        public string Description;
        public Sprite Artwork;
        public int MultiAttack = 1;

        public AnimationClip idleAnimationClip;
        public AnimationClip attackAnimationClip;
        public AnimationClip hurtAnimationClip;
        public AnimationClip deathAnimationClip;
        public AnimationClip transformAnimationClip;

        public bool startWithPreBuffTurn;
        public EnemyModel transformOnTurn;

        public EnemyModel spawnOnDeath;
        public bool PassBonusesOnDeath;

        /// <summary>
        /// The initializers give a freshly created instance empty lists instead of null.
        /// </summary>
        public List<EnemyModel> spawnIfAlone = new List<EnemyModel>();

        public List<UnitStatus> Statuses = new List<UnitStatus>();
    }
}
