/*
 * Drives a hand card as a draggable UI object. It builds the card's visuals from a CardModel,
 * picks an ideal target among living enemies, marks targets while the card is dragged into the
 * battle area, and on release spends an action point and passes the card with
 * GameController.Targets to CardController.UseCard. OnPointerDown computes idealTarget, which
 * OnDrag, OnPointerUp and HoverCritIdealTarget then read, so the press must come first. It also
 * fills popup placeholders from the player's stats.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using Assets.Scripts.Controllers;
using Assets.Scripts.InputFeatures;
using Assets.Scripts.Unit;
using Assets.Scripts.Unit.Enemy;
using Assets.Scripts.Unit.Player;
using Assets.Scripts.UI;
using Assets.Scripts.Hand;
using Assets.Scripts.UI.ArrowLine;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Rendering;
using UnityEngine.UI;
using System.Runtime.CompilerServices;


namespace Assets.Scripts.Cards {
  /// <summary>Classe responsável pelo controlador de cards para controle visual do objeto e da classe de efeitos disponíveis na carta.</summary>
  public class CardObject : DraggableObject {
    
    #region Variaveis de visualização e referencia
    [Header("Variaveis de Visualização")]
    public CardModel Card;
    public Image BackGround;
    public Image Border;
    public Image Artwork;
    public TextMeshProUGUI ValueText;
    public Image ValueIcon;
    public TextMeshProUGUI TypeText;
    [Header("Referencias")]
    public SortingGroup sortingGroup;
    /// <summary>
    /// Set by GetIdealTargets on each press. It is null for AnyEnemy, ALL and ALLEnemies, and
    /// whenever no enemy is alive.
    /// </summary>
    public UnitView idealTarget;
    public Image actionPointObject;
    public GameObject actionPointObjectToHide;
    #endregion

    #region Variaveis de movimento
    public float movementDuration = 5f;
    #endregion

    #region Lista de inimigos vivos
    /// <summary>
    /// Rebuilt from BattleController.i.Enemies on every read, keeping only enemies with HP above
    /// zero. With none alive it returns an empty list rather than null. Loops that index it rebuild
    /// it on each access.
    /// </summary>
    private List<EnemyObject> allEnemiesAlive { 
      get {
        List<EnemyObject> enemyObjects = new List<EnemyObject>();
        if(BattleController.i.Enemies.Any(p=>p.unitView.HP > 0)) {
          enemyObjects = BattleController.i.Enemies.Where(p=>p.unitView.HP > 0).ToList();
          return enemyObjects;  
        }
        return enemyObjects;
      }
    }
    #endregion

    #region Propriedade de verificação de ideal target
    public bool isIdealTarget { get {
        return IsTargetIdeal();
      }
    }
    #endregion

    #region Criação do objeto do card
    /// <summary>
    /// Instantiates the "Card" prefab under the given parent, scales it uniformly and places it by
    /// anchoredPosition. Only Card is assigned here; the visuals load later, in Start.
    /// </summary>
    public static GameObject NewCardGameObject(CardModel card, Transform transform, Vector2 position, float scale = 1f) {
      GameObject cardPrefab = GameController.GetPrefabByName("Card");
      // Instancia o GameObject e pega o Script CardObject.
      GameObject cardObjectInstance = Instantiate(cardPrefab, transform);
      CardObject cardObject = cardObjectInstance.GetComponent<CardObject>();
      // Transmite o tranform que vai renderizar o objeto;
      var rectTransform = cardObject.rectTransform;
      rectTransform.localScale = new Vector3(scale, scale, scale);
      rectTransform.anchoredPosition = position;
      // Incicializa as variaveis para o visual funcionar.
      cardObject.Card = card;
      return cardObjectInstance;
    }
    #endregion

    #region Renderização e carregamento de variavel de card.
    private void Start() {
      LoadCardAssets();
    }
    /// <summary>
    /// Does nothing if the model or any listed visual reference is unset, so a card without a
    /// CardModel stays blank. Otherwise it sets the artwork, then the action icon, colour and type
    /// letter.
    /// </summary>
    public void LoadCardAssets() {
      if(Card == null || BackGround == null || Border == null ||
          Artwork == null || ValueText == null || ValueIcon == null ||
          TypeText == null) {
        return;
      }
      actionPointObjectToHide.SetActive(Card.needAP);
      Artwork.sprite = Card.Artwork;
      LoadCardAction();
      LoadCardColor();
      LoadCardType();
    }
    private void LoadCardColor() {
      // Sprites come from lookups keyed by the model's Color and ActionType, and the action-point
      // frame is hidden for cards marked cantBePlayed.
      CardColorView cardColor = GameController.GetCardColorView(Card.Color);
      BackGround.sprite = cardColor.BackGround;
      Border.sprite = cardColor.Border;
      actionPointObject.sprite = cardColor.ActionBorder;
      actionPointObject.gameObject.SetActive(!Card.cantBePlayed);
      CardTypeView cardType = GameController.GetCardTypeView(Card.ActionType);
      ValueIcon.sprite = cardType.TypeIcon;
    }
    private void LoadCardAction() { 
      CardModel model = Card;
      string ValueParsing = "";
      // Moveable is reset to true and then turned off for single-target cards: Attack unless it
      // targets ALLEnemies, and Skill aimed at AnyEnemy. Non-moveable cards skip area targeting in
      // OnDrag but get taunt dimming and the crit highlight on press.
      ChangeMoveable(true);
      // The value text is a TextMeshPro sprite tag chosen by action type and, for skills, by skill
      // type. Unmatched types leave it empty.
      switch (model.ActionType) {
        case CardActionType.Attack: ValueParsing = "<sprite name=ATA>"; ChangeMoveable(false);
          if (model.Target == CardTarget.ALLEnemies) { ChangeMoveable(true); }
          break;
        case CardActionType.Defend: ValueParsing = "<sprite name=DEF>"; break;
        case CardActionType.Health: ValueParsing = "<sprite name=HP>"; break;
        case CardActionType.Skill:
          switch (model.SkillType) {
            case CardSkillTypes.Default: ValueParsing = "<sprite name=SKILL>"; break;
            case CardSkillTypes.Debuff: ValueParsing = "<sprite name=DEBUFF>"; break;
            case CardSkillTypes.Buff: ValueParsing = "<sprite name=BUFF>"; break;
            case CardSkillTypes.Draw: ValueParsing = "<sprite name=DRAW>"; break;
          }
          if (model.Target == CardTarget.AnyEnemy) { ChangeMoveable(false); }
          break;
      }
      ValueText.text = ValueParsing;
    }
    /// <summary>
    /// Bonus shows "B" and Action shows "A"; any other base type leaves the text empty.
    /// </summary>
    private void LoadCardType() {
      string TypeValueString = "";
      switch (Card.BaseType) {
        case CardBaseType.Bonus: TypeValueString = "B"; break;
        case CardBaseType.Action: TypeValueString = "A"; break;
      }
      TypeText.text = TypeValueString;
    }
    #endregion

    #region Gets que descobrem os ideal targets
    /// <summary>
    /// With no enemy alive every ideal target is null. Ties resolve to the first enemy in list
    /// order.
    /// </summary>
    private void GetIdealTargets() {
      PlayerObject playerObject = GameController.GetPlayerObject;
      // Only living enemies are ranked. Frontline has the smallest x and LastLine the largest, so
      // with enemies at x 2, 5 and 8 they are the ones at 2 and 8. Biggest ranks by MHP, while
      // Smallest ranks by current HP.
      List<EnemyObject> enemies = BattleController.i.Enemies.Where(p => p.unitView.HP > 0).ToList();

      //Detecta o menor na Fila de Ataque

      UnitView Frontline = enemies.OrderBy(p => p.transform.position.x).Select(p => p.unitView).FirstOrDefault();
      //Detecta o maior na fila de Ataque.

      UnitView LastLine = enemies.OrderByDescending(p => p.transform.position.x).Select(p => p.unitView).FirstOrDefault();

      //Detecta o maior da lista de enemies.
      UnitView BiggestEnemie = enemies.OrderByDescending(p => p.unitView.MHP).Select(p => p.unitView).FirstOrDefault();
      
      //Detecta o mais fraco da lista de enemies.
      UnitView SmallestEnemie = enemies.OrderBy(p => p.unitView.HP).Select(p => p.unitView).FirstOrDefault();


      // Only FrontEnemy, LastEnemy, BiggestEnemy and SmallestEnemy set a unit. AnyEnemy, ALL and
      // ALLEnemies clear it. Any other kind, such as None, keeps the value from the previous
      // press.
      switch (Card.Target) {
        case CardTarget.FrontEnemy:
          idealTarget = Frontline;
          break;
        case CardTarget.AnyEnemy:
          idealTarget = null;
          break;
        case CardTarget.LastEnemy:
          idealTarget = LastLine;
          break;
        case CardTarget.BiggestEnemy:
          idealTarget = BiggestEnemie;
          break;
        case CardTarget.SmallestEnemy:
          idealTarget = SmallestEnemie;
          break;
        case CardTarget.ALL:
          idealTarget = null;
          break;
        case CardTarget.ALLEnemies:
          idealTarget = null;
          break;
        default: 
          break;
      }
    }
    #endregion

    #region Checar ideal target
    /// <summary>
    /// For BiggestEnemy and SmallestEnemy, only the first selected target is compared, by MHP or
    /// current HP, so another enemy with an equal value also counts: with an ideal MHP of 30, a
    /// first target with MHP 30 returns true. Other kinds need idealTarget itself to be in
    /// GameController.Targets.
    /// </summary>
    public bool IsTargetIdeal() {
      bool IsIdeal = false;
      switch (Card.Target) {
        case CardTarget.BiggestEnemy:
          IsIdeal = GameController.Targets.Count > 0 ? GameController.Targets.Select(p=>p.MHP).First() == idealTarget.MHP : false;
          break;
        case CardTarget.SmallestEnemy:
          IsIdeal = GameController.Targets.Count > 0 ? GameController.Targets.Select(p => p.HP).First() == idealTarget.HP : false;
          break;
        default: IsIdeal = GameController.Targets.Contains(idealTarget); break;
      }
      return IsIdeal;
    }
    #endregion

    #region Events de clique e input
    /// <summary>
    /// Ignored while the hand is being discarded or outside the player's turn. The base drag runs
    /// before the Moveable check, so non-moveable cards still move through the base handler.
    /// </summary>
    public override void OnDrag(PointerEventData eventData) {
      PopUpWindow.Hide();
      if (HandObject.DiscardingHand) return;
      if(BattleController.i.battleState != GameState.PlayerTurn) {
        return;
      }
      base.OnDrag(eventData);
      if (!Moveable) {return;}
      PlayerObject playerObject = GameController.GetPlayerObject;
      allEnemiesAlive.ConvertAll(p => p.unitView).Add(playerObject.unitView);
      // Inside the area, each target kind marks its units. The Contains checks skip units already
      // in GameController.Targets, so those are neither marked nor sounded again.
      if (GameController.IsCardInsideBattleArea()) {
        // A card with no target marks the player alone, with no selection element spawned.
        if (Card.Target == CardTarget.None && !GameController.Targets.Contains(playerObject.unitView)) {
          #region Select player
          AudioManager.PlayUiSfx("Cursor 3");
          playerObject.IsTargeted(true);
          #endregion
        }
        if (Card.Target == CardTarget.AnyEnemy && !GameController.Targets.Contains(playerObject.unitView)) {
          #region Select object
          AudioManager.PlayUiSfx("Cursor 3");
          playerObject.IsTargeted(true);
          SelectElement.Spawn(playerObject.transform, playerObject.unitObject.boxCollider, Color.clear);
          #endregion
        }
        // ALLEnemies marks each living enemy and spawns a clear-coloured selection element around
        // its collider.
        if (Card.Target == CardTarget.ALLEnemies) {
          #region Select all enemies
          foreach (EnemyObject enemyObject in allEnemiesAlive) {
            if (!GameController.Targets.Contains(enemyObject.unitView)) {
              AudioManager.PlayUiSfx("Cursor 3");
              enemyObject.IsTargeted(true);
              SelectElement.Spawn(enemyObject.transform, enemyObject.unitObject.boxCollider, Color.clear);
            }
          }
          #endregion
        }
        // ALL marks the living enemies first, then the player.
        if (Card.Target == CardTarget.ALL) {
          #region Select all enemies + player
          foreach (EnemyObject enemyObject in allEnemiesAlive) {
            if (!GameController.Targets.Contains(enemyObject.unitView)) {
              AudioManager.PlayUiSfx("Cursor 3");
              enemyObject.IsTargeted(true);
              SelectElement.Spawn(enemyObject.transform, enemyObject.unitObject.boxCollider, Color.clear);
            }
          }
          if (!GameController.Targets.Contains(playerObject.unitView)) {
            AudioManager.PlayUiSfx("Cursor 3");
            playerObject.IsTargeted(true);
            SelectElement.Spawn(playerObject.transform, playerObject.unitObject.boxCollider, Color.clear);
          }
          #endregion
        }

      } else {
        // Leaving the area unmarks every living enemy and the player and removes all spawned
        // selection elements.
        foreach(EnemyObject enemyObject in allEnemiesAlive) enemyObject.IsTargeted(false);
        playerObject.IsTargeted(false);
        SelectElement.Clear();
      }
    }
    /// <summary>
    /// Recomputes idealTarget on every press, then stops any tween still moving this card's rect.
    /// </summary>
    public override void OnPointerDown(PointerEventData eventData) {
      if (HandObject.DiscardingHand) return;
      GetIdealTargets();
      this.rectTransform.DOKill();

      // Only non-moveable cards check for taunt. If any living enemy has TAUNT and the card
      // doesn't ignore it, every other living enemy is dimmed to half alpha, loses its collider
      // and has its HP area faded, leaving taunting enemies as the only clickable ones.
      if (!Moveable) {

        // Verificar se tem taunt vivo na mesa, ao anda na carta, está localizado aqui.
        
        if (BattleController.i.Enemies.Where(p => p.unitView.HP > 0).Any(p => p.unitView.Statuses.Contains(UnitStatusDatabase.GetElementByName("TAUNT")))) {
          if (!Card.IgnoresTaunt) {
            for (int c = 0; c < allEnemiesAlive.Count; c++) {
              if (!allEnemiesAlive[c].unitView.Statuses.Contains(UnitStatusDatabase.GetElementByName("TAUNT"))) {
                allEnemiesAlive[c].unitObject.Artwork.color = new Color(1, 1, 1, 0.5f);
                allEnemiesAlive[c].unitObject.boxCollider.enabled = false;
                allEnemiesAlive[c].SetHpAreaCanvasGroup(0.5f);
              }
            }
          }
        }
        HoverCritIdealTarget(true);
      }
      // The card becomes the active card and shows its popup even outside the player's turn. Only
      // the arrow origin and the base press handler are skipped then.
      HandController.ActiveCard = this;
      GameController.ActiveHoldingCard = this;
      AudioManager.PlayUiSfx("Cursor");
      // The title follows the language setting: PT_BR uses Name, any other language uses NameEUA.
      string title = PlayerSettingsController.language == Languages.PT_BR ?  Card.Name : Card.NameEUA;
      PopUpWindow.PlaceInto(transform, ShowPopUpInfo(Card), title, SpawnPos.Up);
      if (BattleController.i.battleState != GameState.PlayerTurn) {return;}
      ArrowLineObject.OriginObject = this.gameObject;
      base.OnPointerDown(eventData);
    }
    public override void OnPointerUp(PointerEventData eventData) {
      PopUpWindow.Hide();
      HoverCritIdealTarget(false);
      PlayerObject playerObject = GameController.GetPlayerObject;
      // The card is usable only in the player's turn, while CardController.ActiveCard is null,
      // with an action point when needAP is set, and when it isn't marked cantBePlayed. For
      // example, needAP true with 0 action points gives false.
      bool canUseCard = BattleController.i.battleState == GameState.PlayerTurn && CardController.ActiveCard == null && (Card.needAP && playerObject.actionPoints > 0 || !Card.needAP) && !Card.cantBePlayed;
      // With no selected targets nothing is spent or unmarked, and the release goes straight to
      // the taunt restore and hand reorder.
      if (GameController.Targets.Count > 0) { 
        if(Card.needAP && playerObject.actionPoints < 1) { playerObject.PlayMissingAction(); }
        if(canUseCard) {
          // The point is deducted before UseCard, and isIdealTarget is evaluated at this moment
          // against the current targets.
          playerObject.actionPoints -= Card.needAP ? 1 : 0;
          CardController.UseCard(this, GameController.Targets, rectTransform, isIdealTarget);
        }
        // Only enemies actually in Targets are unmarked here, along with the player and the
        // spawned elements.
        foreach (EnemyObject enemyObject in BattleController.i.Enemies.Where(p => GameController.Targets.Contains(p.unitView))) 
          enemyObject.IsTargeted(false);
        playerObject.IsTargeted(false);
        SelectElement.Clear();
      }
      // Restores every living non-taunt enemy to full alpha with its collider enabled. This runs
      // on each release, whether or not the press dimmed anything.
      for (int c = 0; c < allEnemiesAlive.Count; c++) {
        if (!allEnemiesAlive[c].unitView.Statuses.Contains(UnitStatusDatabase.GetElementByName("TAUNT"))) {
          allEnemiesAlive[c].unitObject.Artwork.color = new Color(1, 1, 1, 1f);
          allEnemiesAlive[c].unitObject.boxCollider.enabled = true;
          allEnemiesAlive[c].SetHpAreaCanvasGroup(1);
        }
      }
      base.OnPointerUp(eventData);
      // The hand is reordered while this card is still HandController.ActiveCard, and only then is
      // the active card cleared.
      HandController.ReorderHand();
      HandController.ActiveCard = null;
    }
    #endregion

    #region Resolve popup text e detecta se tem o critico.
    /// <summary>
    /// Fills placeholders with floored values scaled by the player's stats: &lt;ATA&gt; gets base
    /// plus ideal damage times ATA, &lt;ATAB&gt; gets base damage times ATA, and &lt;DEF&gt; gets
    /// block times DEF. For example, damage 2, ideal bonus 1 and ATA 1.5 give an &lt;ATA&gt; of 4
    /// and an &lt;ATAB&gt; of 3.
    /// </summary>
    public static string ShowPopUpInfo(CardModel Card) {
      string Description = PlayerSettingsController.language == Languages.PT_BR ? Card.Description : Card.DescriptionEUA;
      UnitView PlayerUnit = GameController.GetPlayerObject.unitView;
      float FinalAtaque = Card.BaseStats.Damage * PlayerUnit.ATA;
      float FinalAtaqueIdeal = (Card.BaseStats.Damage + Card.IdealTargetStats.Damage) * PlayerUnit.ATA;
      float FinalDef = Card.BaseStats.Block * PlayerUnit.DEF;
      float FinalDefIdeal = Card.BaseStats.Block + Card.IdealTargetStats.Block * PlayerUnit.DEF;
      int FinalHeal = Card.BaseStats.Health;
      int FinalHealIdeal = Card.BaseStats.Health + Card.IdealTargetStats.Health;
      int FinalDraw = Card.BaseStats.Draw;
      int FinalDrawIdeal = Card.BaseStats.Draw + Card.IdealTargetStats.Draw;

      // The closing bracket in each tag keeps <ATA> from matching inside <ATAX> or <ATAB>, and
      // <DEF> from matching inside <DEFX>.
      return Description.Replace("<BLANKATA>", PlayerUnit.ATA.ToString()).Replace("<ATA>", Mathf.FloorToInt(FinalAtaqueIdeal).ToString()).Replace("<DEF>", Mathf.FloorToInt(FinalDef).ToString()).Replace("<HEAL>", FinalHeal.ToString()).Replace("<DRAW>", FinalDraw.ToString()).Replace("<ATAX>", Card.BaseStats.Damage.ToString()).Replace("<ATAB>", Mathf.FloorToInt(FinalAtaque).ToString()).Replace("<DEFX>", Card.BaseStats.Block.ToString());
    }
    
    /// <summary>
    /// Fills the same placeholders without the player's stats, writing a sprite tag followed by the
    /// raw multiplier. For example, damage 2 with an ideal bonus of 1 gives "&lt;sprite
    /// name=ATA&gt;x3" for &lt;ATA&gt;.
    /// </summary>
    public static string ShowBasePopUpInfo(CardModel Card) {
      string Description = PlayerSettingsController.language == Languages.PT_BR ? Card.Description : Card.DescriptionEUA;
      UnitView PlayerUnit = GameController.GetPlayerObject.unitView;
      string FinalAtaque = $"<sprite name=ATA>x{Card.BaseStats.Damage}";
      string FinalAtaqueIdeal = $"<sprite name=ATA>x{Card.BaseStats.Damage + Card.IdealTargetStats.Damage}";
      string FinalDef = $"<sprite name=DEF>x{Card.BaseStats.Block}";
      string FinalDefIdeal = $"<sprite name=DEF>x{Card.BaseStats.Block + Card.IdealTargetStats.Block}";
      int FinalHeal = Card.BaseStats.Health;
      int FinalHealIdeal = Card.BaseStats.Health + Card.IdealTargetStats.Health;
      int FinalDraw = Card.BaseStats.Draw;
      int FinalDrawIdeal = Card.BaseStats.Draw + Card.IdealTargetStats.Draw;

      return Description.Replace("<BLANKATA>", $"<sprite name=ATA>").Replace("<ATA>", FinalAtaqueIdeal).Replace("<DEF>", FinalDef).Replace("<ATAX>", Card.BaseStats.Damage.ToString()).Replace("<ATAB>", FinalAtaque).Replace("<DEFX>", Card.BaseStats.Block.ToString()).Replace("<HEAL>", FinalHeal.ToString()).Replace("<DRAW>", FinalDraw.ToString());
    }
    /// <summary>
    /// Shows or hides the crit marker on living enemies that match idealTarget. BiggestEnemy and
    /// SmallestEnemy match by MHP or HP, so ties all light up: two enemies at HP 5 both show it.
    /// Any other target kind marks nothing.
    /// </summary>
    public void HoverCritIdealTarget(bool hover) {
      for (int i = 0; i < allEnemiesAlive.Count; i++) {
        bool IsTargeted = false;
        switch (Card.Target) {
          case CardTarget.FrontEnemy: IsTargeted = allEnemiesAlive[i].unitView == idealTarget; break;
          case CardTarget.LastEnemy: IsTargeted = allEnemiesAlive[i].unitView == idealTarget; break;
          case CardTarget.BiggestEnemy: IsTargeted = allEnemiesAlive[i].unitView.MHP == idealTarget.MHP; break;
          case CardTarget.SmallestEnemy: IsTargeted = allEnemiesAlive[i].unitView.HP == idealTarget.HP; break;
          default: break;
        }
        if (IsTargeted)
          allEnemiesAlive[i].ShowCritTarget(hover);
      }
    }
    #endregion
  }

  /// <summary>
  /// Per-card effect values. CardObject reads Damage, Block, Health and Draw from both BaseStats
  /// and IdealTargetStats to build the popup text.
  /// </summary>
  [Serializable]
  public class CardProps {
    //Variaveis principais
    public float Damage = 0;
    public float Block = 0;
    public int Health = 0;
    public int Draw = 0;

    //Bonus Variaveis
    public int FixedDamage = 0;
    public int FixedBlock = 0;
    public int GainAP = 0;
    public int GainATA = 0;
    public int GainDEF = 0;
    public bool RestoreHealthEqualDamage = false;
    public int MultiplyCurrentBlock = 0;
    public int MultiplyCurrentAttack = 0;
    public bool MultiplyByATA = false;
    public bool MultiplyByDEF = false;
    public bool MultiplyByCardsPlayed = false;
    public bool MultiplyByAttacksPlayed = false;
  }

  /// <summary>
  /// Icon set for an action type. LoadCardColor takes TypeIcon from the entry
  /// GameController.GetCardTypeView returns.
  /// </summary>
  [Serializable]
  public class CardTypeView {
    public CardActionType BonusActionType = CardActionType.Attack;
    public Sprite TypeIcon = null;
  }
}
