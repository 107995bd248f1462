/*
 * Drives one enemy in battle. LoadEnemyAssets copies the EnemyModel into unitView and sets up the
 * unit, and every Update reacts to damage and death, recomputes attack, refreshes the intent icons
 * and hides the overlay while props move. When an object whose name contains "arrow" touches it,
 * IsTargeted adds the enemy to GameController.Targets and stores the held card's predicted damage
 * in unitView; the contact ending removes it again.
 */
using System.Collections.Generic;
using Assets.Scripts.CameraScripts;
using Assets.Scripts.Cards;
using Assets.Scripts.Controllers;
using Assets.Scripts.UI;
using UnityEngine;
using TMPro;
using Assets.Scripts.Unit.Player;

namespace Assets.Scripts.Unit.Enemy
{
	public class EnemyObject : MonoBehaviour
	{
		public UnitView unitView = new UnitView();
		public EnemyModel enemyModel;
		public UnitObject unitObject;
		public TextMeshProUGUI NameTMP;
		public TextMeshProUGUI DamageTMP;
		public CanvasGroup groupToHideOffScreen;

		public GameObject attackIntentObject;

		public GameObject spawnIntentObject;
		public bool preSpawnTurn;

		public GameObject buffIntentObject;
		public bool preBuffTurn;

		public GameObject noneIntentObject;

		/// <summary>
		/// The flat bonus is added before the percent scales it: attack 5, bonus 1 and percent 1.5
		/// give 9.
		/// </summary>
		private int totalEnemyAttack => Mathf.FloorToInt((enemyModel.attack + PlayerManager.EnemyBonusAttack()) * PlayerManager.EnemyBonusAttackPercent());

		[Header("Particulas")]
		public ParticleSystem preAttackParticles;

		#region Base Unity Methods

		private void Start()
		{
			LoadEnemyAssets();

			var animator = unitObject.unitAnimator;
			// Needs animator layer 2 with a clip playing; starting it at a random normalized time
			// keeps several enemies out of step.
			var clip = animator.GetCurrentAnimatorClipInfo(2)[0].clip;
			animator.Play(clip.name, 2, Random.Range(0, 1f));
		}

		private void Update()
		{
			SetDefaultAnim();
			unitView.UpdateHealthBlock();
			UpdateSliders();
			UpdateTexts();
			ShowCanvasGroup(!Assets.Scripts.BattleArea.PropsArea.Moving);
			LoadEnemyAttack();
		}
		#endregion

		public Vector3 GetColliderBounds()
		{
			return unitObject.boxCollider.bounds.size;
		}



		public void LoadEnemyAssets()
		{
			if (unitObject.MissingReference())
				return;

			var model = this.enemyModel;

			this.unitView.HP = model.health;
			this.unitView.MHP = model.maxHealth;
			this.unitView.ATA = 0;

			this.preBuffTurn = model.startWithPreBuffTurn;

			this.unitView.Statuses.Clear();
			this.unitView.Statuses.AddRange(model.Statuses);

			this.NameTMP.text = model.Name.ToUpper();

			LoadEnemyAttack();
			// This sets HP to the scaled maximum, overwriting the model.health value assigned
			// above.
			LoadEnemyHealth();

			unitView.healthPointBar.UpdateAnimatedSlider();
			StartSliders();

			unitObject.LoadUnitAssets(model);
			unitObject.InitializeStatusManager(unitView.Statuses);
		}

		#region Animation

		public void SetDefaultAnim()
		{
			// A negative BLOCK is read as damage taken: BLOCK -7 plays the hurt animation and
			// shows a popup of 7 with a red hit effect.
			if (unitView.BLOCK < 0)
			{
				if (enemyModel.hurtAnimationClip != null)
					unitObject.ChangeAnim(enemyModel.hurtAnimationClip);
				else
					unitObject.ChangeAnimIndependent("Default Hurt");


				DamagePopUp.Spawn(transform.position, Mathf.Abs(unitView.BLOCK));
				HitVFXObject.Spawn(transform.position, HitVFXStates.RedHit);
			}

			if (unitView.HP <= 0)
			{
				// Disabling the collider stops further arrow collisions on a dead enemy.
				unitObject.boxCollider.enabled = false;

				if (enemyModel.deathAnimationClip != null)
				{
					unitObject.ChangeAnim(enemyModel.deathAnimationClip);
					// With a death clip the enemy is removed at once; without one it plays
					// "Default Dead" and stays in the scene.
					Death();
				}
				else
					unitObject.ChangeAnim("Default Dead");
			}
		}
		#endregion

		private void UpdateTexts()
		{
			if (enemyModel.MultiAttack > 1)
				DamageTMP.text = $"{unitView.ATA}x{enemyModel.MultiAttack}";
			else
				DamageTMP.text = $"{unitView.ATA}";

			spawnIntentObject.SetActive(preSpawnTurn);
			buffIntentObject.SetActive(preBuffTurn | enemyModel.BuffTeamAttack > 0 | enemyModel.BuffThisAttack > 0);
			attackIntentObject.SetActive(unitView.ATA > 0);

			// The none icon shows only without a spawn turn, a buff turn or any attack.
			if (!preSpawnTurn && !preBuffTurn && unitView.ATA == 0)
				noneIntentObject.SetActive(true);
			else
				noneIntentObject.SetActive(false);
		}

		#region Load Data
		public void LoadEnemyAttack()
		{
			// Negative bonuses cannot push attack below zero: a total of 4 with BonusATA -6 gives
			// 0.
			unitView.ATA = Mathf.Max(0, totalEnemyAttack + unitView.BonusATA);
		}

		public void LoadEnemyHealth()
		{
			var model = this.enemyModel;
			// Example: max health 20, flat bonus 5 and percent 0.25 give 20 + 5 + 5 = 30, and HP
			// is refilled to that.
			unitView.MHP = model.maxHealth + PlayerManager.EnemyBonusIntHealth() + (int)(PlayerManager.EnemyBonusPercentHealth() * model.maxHealth);
			unitView.HP = unitView.MHP;
		}
		#endregion

		private void Death()
		{
			// BattleController is told only while this enemy is in battle.
			if (BattleController.EnemyIsInBattle(this))
				BattleController.EnemyDied(this);
			Destroy(gameObject);
		}

		#region cursors

		private void StartSliders()
		{
		}

		private void UpdateSliders()
		{
		}

		private void ShowCanvasGroup(bool ShowHide)
		{
			groupToHideOffScreen.alpha = ShowHide ? 1 : 0;
		}
		#endregion



		public void SetCameraToThis()
		{
			CameraZoom.StartZoom(transform.position);
		}
		public void SetCameraToPlayer()
		{
			CameraZoom.StartZoom(GameController.GetPlayerObject.transform.position);
		}

		public void SetCameraToNormal()
		{
			CameraZoom.EndZoom();
		}

		public void ShowCritTarget(bool showOrHide)
		{
			if (showOrHide)
				unitObject.ChangeAnim("Default Crit Target");
			else
				unitObject.ChangeAnim("Idle");
		}

		public void SetHpAreaCanvasGroup(float value)
		{
			unitObject.hpAreaCanvasGroup.alpha = value;
		}

		public void IsTargeted(bool TrueFalse)
		{
			if (TrueFalse)
			{
				GameController.Targets.Add(unitView);

				// Targeting needs a held card; the prediction applies only to attack cards, and
				// other cards leave IncomingDamage unchanged.
				var card = GameController.ActiveHoldingCard;
				var playerView = GameController.GetPlayerObject.unitView;

				#region Show Predicted CardDamage

				if (card.Card.ActionType == CardActionType.Attack)
				{
					// Example with no flags set: damage 2 and ATA 3 give 6, and a fixed 4 makes
					// the prediction 10.
					float damage = card.Card.BaseStats.Damage;
					damage += card.isIdealTarget ? card.Card.IdealTargetStats.Damage : 0;
					//multiply By ATA
					damage *= playerView.ATA;


					int fixedDamage = card.Card.BaseStats.FixedDamage;
					fixedDamage += card.isIdealTarget ? card.Card.IdealTargetStats.FixedDamage : 0;
					damage += fixedDamage;


					bool multiplyByATA = card.Card.BaseStats.MultiplyByATA;
					bool multiplyByDEF = card.Card.BaseStats.MultiplyByDEF;
					bool multiplyByCardsPlayed = card.Card.BaseStats.MultiplyByCardsPlayed;
					bool multiplyByAttacksPlayed = card.Card.BaseStats.MultiplyByAttacksPlayed;

					int multiplier = 1;
					// Each enabled flag adds its count minus one to a base of 1: ATA 3 and two
					// cards played, with both flags on, give 1 + 2 + 1 = 4; the result is floored
					// at 0.
					multiplier += (multiplyByATA) ? (playerView.ATA - 1) : 0;
					multiplier += (multiplyByDEF) ? (playerView.DEF - 1) : 0;
					multiplier += (multiplyByCardsPlayed) ? (CardController.cardUsedInTurn - 1) : 0;
					multiplier += (multiplyByAttacksPlayed) ? (CardController.attackUsedInTurn - 1) : 0;

					multiplier = Mathf.Max(0, multiplier);
					damage *= multiplier;


					this.unitView.IncomingDamage = Mathf.FloorToInt(damage);
				}

				#endregion
			}
			else
			{
				this.unitView.IncomingDamage = 0;
				GameController.Targets.Remove(unitView);
			}
		}

		private void OnCollisionEnter2D(Collision2D collision)
		{
			if (collision.gameObject.name.ToLower().Contains("arrow"))
			{
				IsTargeted(true);
				AudioManager.PlayUiSfx("Cursor 3");
			}
		}


		private void OnCollisionExit2D(Collision2D collision)
		{
			// Any collision that ends untargets the enemy, whatever the other object's name.
			IsTargeted(false);
		}
		public void PlayPreAttackParticles()
		{
			preAttackParticles.Play();
		}
	}
}
