/*
 * Holds the scene's controllers, prefab list and database shortcuts, and gives static access to
 * them through the singleton i. Awake sets i or destroys a second instance, fixes input and frame
 * rate, resets the player for the stored difficulty, and then loads any saved score and player
 * data. The static getters fall back to finding the object named "GameController" when i is still
 * null, such as in calls made before this Awake runs. Update copies gameTimeScale into
 * Time.timeScale every frame, and the reset and scene-change methods reset the player before
 * leaving the scene.
 */
using Assets.Scripts.Cards;
using Assets.Scripts.Hand;
using Assets.Scripts.Items;
using Assets.Scripts.Score;
using Assets.Scripts.Unit;
using Assets.Scripts.Unit.Enemy;
using Assets.Scripts.Unit.Player;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using TMPro;

namespace Assets.Scripts.Controllers {
    public class GameController : MonoBehaviour {
        /// <summary>
        /// Set by the first Awake, and read by the static members below.
        /// </summary>
        public static GameController i;

        [Header( "Alvos" )]
        public static List<UnitView> Targets = new List<UnitView>();
        [Header( "Controladores" )]
        public CardController cardController;
        public HandController handController;
        public DeckController deckController;
        public ItemController itemController;
        public PlayerController playerController;
        public BattleController battleController;

        [Header( "Prefabs" )]
        public PrefabsController prefabs;
        public static CardObject ActiveHoldingCard;
        /// <summary>
        /// These are evaluated against Databases.instance on every access.
        /// </summary>
        public EnemyGroupDatabase enemyGroupDatabase => Databases.instance.enemyGroupDatabase;
        public PlayerClassesDatabase playerClassesDatabase => Databases.instance.playerClassesDatabase;
        public CardDatabase cardDatabase => Databases.instance.cardDatabase;
        public ItemDatabase itemDatabase => Databases.instance.itemDatabase;
        public UnitStatusDatabase unitStatusDatabase => Databases.instance.unitStatusDatabase;

        [Header( "Canvas" )]
        public Canvas MainCanvas;
        public static PlayerModel GetPlayer {
            get {
                if( i != null ) {
                    return i.playerController.Player;
                }
                else {
                    return GameObject.Find( "GameController" ).GetComponent<GameController>().playerController.Player;
                }
            }
        }
        public static PlayerObject GetPlayerObject {
            get {
                if( i != null ) {
                    return i.playerController.PlayerGameObject;
                }
                else {
                    return GameObject.Find( "GameController" ).GetComponent<GameController>().playerController.PlayerGameObject;
                }
            }
        }

        public static HandController GetHandController => i.handController;
        public void Awake() {

            // Single-touch input and the 60 fps target apply to the whole application, not just
            // this object.
            Input.multiTouchEnabled = false;
            Application.targetFrameRate = 60;
            if( i == null ) {
                i = this;
            }
            else {
                Destroy( this.gameObject );
            }
            // The reset runs before the loads, so saved score and player data, when present, are
            // applied after the defaults.
            PlayerController.ResetPlayer( playerController, PlayerManager.instance.dificultLevel );
            if( ScoreManager.HasSave() ) {
                ScoreManager.LoadData();
            }
            if( PlayerController.HasSave() ) {
                PlayerController.LoadData();
            }
            
        }
        /// <summary>
        /// Because Update writes this value into Time.timeScale every frame, it sets game speed. A
        /// value written straight to Time.timeScale is overwritten a frame later, and 0 halts
        /// time-scaled motion.
        /// </summary>
        public float gameTimeScale = 1f;
        public void Update() {

            Time.timeScale = gameTimeScale;

        }
        public void ResetGame() {
            PlayerController.ResetPlayer( playerController, 0 );
            // Saving the reset player before the reload means the reloaded scene's Awake finds a
            // save in the PreStart state.
            PlayerController.SaveData( GameState.PreStart );
            SceneController.ReloadScene();



        }
        public void ChangeScene( string sceneName ) {
            PlayerController.ResetPlayer( playerController, 0 );
            SceneController.ChangeScene( sceneName );
        }
        public void MuteAllSounds() {
            AudioManager.instance.MuteAllAudio();
        }
        public static bool IsCardInsideBattleArea() {
            return i.battleController.BattleArea.IsCardInside();
        }

        public static PlayerInventory GetPlayerInventory() {
            if( i != null ) {
                return i.playerController.Player.Inventory;
            }
            else {
                return GameObject.Find( "GameController" ).GetComponent<GameController>().playerController.Player.Inventory;
            }
        }
        /// <summary>
        /// First throws InvalidOperationException when no entry matches, so each slot, color and
        /// action type looked up here and below needs an entry in its list.
        /// </summary>
        public static ItemTypeSlot GetTypeSlot( PossibleSlots slot ) {
            if( i != null ) {
                return i.itemController.typeSlotsSprites.First( p => p.slots == slot );
            }
            else {
                return GameObject.Find( "GameController" ).GetComponent<GameController>().itemController.typeSlotsSprites.First( p => p.slots == slot );
            }
        }
        public static CardColorView GetCardColorView( CardColor cardColor ) {
            if( i != null ) {
                return i.cardController.ColorViews.First( p => p.Color == cardColor );
            }
            else {
                return GameObject.Find( "GameController" ).GetComponent<GameController>().cardController.ColorViews.First( p => p.Color == cardColor );
            }
        }
        public static CardTypeView GetCardTypeView( CardActionType typeView ) {
            if( i != null ) {
                return i.cardController.TypeViews.First( p => p.BonusActionType == typeView );
            }
            else {
                return GameObject.Find( "GameController" ).GetComponent<GameController>().cardController.TypeViews.First( p => p.BonusActionType == typeView );
            }
        }

        /// <summary>
        /// Matching ignores case and leading or trailing spaces, so " cardcell " finds a prefab
        /// named "CardCell". A name with no match throws from First.
        /// </summary>
        public static GameObject GetPrefabByName( string Name ) {
            if( i != null ) {
                return i.prefabs.All.First( p => p.name.ToUpper().Trim() == Name.ToUpper().Trim() );
            }
            else {
                return GameObject.Find( "GameController" ).GetComponent<GameController>().prefabs.All.First( p => p.name.ToUpper().Trim() == Name.ToUpper().Trim() );
            }
        }

        public void SwitchCameraZoom() {
            PlayerSettingsController.EnableDisableCameraZoom();
        }
    }

    /// <summary>
    /// Inspector list of prefabs that GetPrefabByName searches.
    /// </summary>
    [System.Serializable]
    public class PrefabsController {
        public List<GameObject> All;
    }


}
