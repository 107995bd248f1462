using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts;
using Assets.Scripts.BackGround;
using Assets.Scripts.BattleArea;
using Assets.Scripts.CameraScripts;
using Assets.Scripts.Cards;
using Assets.Scripts.Controllers;
using Assets.Scripts.Hand;
using Assets.Scripts.Items;
using Assets.Scripts.Map;
using Assets.Scripts.UI;
using Assets.Scripts.UI.ArrowLine;
using Assets.Scripts.UI.TMP;
using Assets.Scripts.Unit;
using Assets.Scripts.Unit.Enemy;
using Assets.Scripts.Unit.Player;
using TMPro;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.U2D;
using UnityEngine.UI;
using static Host.Build;

namespace Host
{
    /// <summary>Game_Scene: the battle, its world, HUD, screens and prefabs, wired as the scene was.</summary>
    static class GameScene
    {
        public static void Build()
        {
            var gcObject = Go("GameController");
            var gc = gcObject.Add<GameController>();
            var camera = Camera();
            camera.Add<CameraZoom>(z => z.pixelPerfectCamera = camera.Add<PixelPerfectCamera>(p => p.assetsPPU = 16));
            camera.Add<ScreenShakeController>(s => s.Set(new { startPosition = camera.transform.position }));
            var canvas = MainCanvas("MainCanvas");

            // Background and props
            var parallax = Go("Parallax").Add<ParallaxManager>();
            for (int i = 1; i <= 3; i++)
            {
                var raw = Ui($"Background {i}", canvas, 0, 0, 320, 180).Add<RawImage>();
                raw.Add<ParallaxEffect>(p => p.Set(new { ScrollFactor = 0.1f * i, PixelValue = 1 / 32f, img = raw, keepMoving = i == 3 }));
            }
            var battleArea = Go("Battle Area", null, 0, -3);
            var enemiesGroup = Go("Enemies Group", null, 0, -2);
            var props = Go("Props Area");
            var environment = Go("Environment", props.transform);
            GameObject Piece(string name, bool cloud)
            {
                var g = Go(name);
                var art = g.Add<SpriteRenderer>(r => r.sprite = Art(name));
                g.Add<IndividualFloor>();
                if (cloud) g.Add<CloudObject>(c => { c.spriteRenderer = art; c.mov = new Vector3(1, 0, 0); });
                return Prefab(g);
            }
            props.Add<PropsArea>(p => p.Set(new
            {
                startPosition = new Vector3(4, -2, 0), endPosition = new Vector3(-4, -2, 0),
                environmentArea = environment.transform, spawnArea = enemiesGroup.transform,
                environmentPrefabsArea1 = new[] { Piece("Floor 1", false), Piece("Floor 2", false) },
                environmentPrefabsArea2 = new GameObject[0], environmentPrefabsArea3 = new GameObject[0],
                cloudsPrefabsArea1 = new[] { Piece("Cloud 1", true), Piece("Cloud 2", true) },
                ScrollFactor = 1f, PixelValue = 1 / 32f, minCloudY = 3f, maxCloudY = 5f
            }));

            // Player
            var player = Go("Player", null, -5, -2);
            var playerObject = player.Add<PlayerObject>();
            var playerCanvas = Unit(player, playerObject.unitObject, playerObject.unitView);
            playerObject.DamageTMP = Text("Player ATA", playerCanvas.damage, -10, 0);
            playerObject.DefenseTMP = Text("Player DEF", playerCanvas.damage, 10, 0);
            var points = Ui("Health Points", playerCanvas.root, 0, 30, 50, 20);
            var pointImages = Many(40, i => Image("Health Point", points, 0, 0, 3, 3));
            points.Add<UnitHealthPointBar>(h => h.Set(new
            {
                healthPoints = pointImages, gridLayoutGroup = points.Add<GridLayoutGroup>(),
                emptyHealthSprite = Art("HP Empty"), fillHealthSprite = Art("HP Fill"), incomingDamageSprite = Art("HP Incoming"), blockSprite = Art("HP Block")
            }));

            // Prefabs
            var card = Ui("Card", null, 0, 0, 32, 44);
            var cardObject = card.Add<CardObject>(c =>
            {
                c.BackGround = card.Add<Image>();
                c.Border = Image("Border", card, 0, 0, 32, 44);
                c.Artwork = Image("Artwork", card, 0, 6, 24, 20);
                c.ValueText = Text("Value", card, 0, -12);
                c.ValueIcon = Image("Value Icon", card, -10, -12, 8, 8);
                c.TypeText = Text("Type", card, 12, 18);
                c.sortingGroup = card.Add<SortingGroup>();
                c.actionPointObjectToHide = Ui("Action Point Area", card, -12, 18, 8, 8).gameObject;
                c.actionPointObject = Image("Action Point", c.actionPointObjectToHide.transform, 0, 0, 8, 8);
                c.movementDuration = 0.2f;
                c.rectTransform = card;
            });
            var cell = Ui("CardCell", null, 0, 0, 120, 16);
            cell.Add<CardCellView>(c => c.Set(new
            {
                rectTransform = cell, countTMP = Text("Count", cell, 50, 0), countOutlineTMP = Text("Count Outline", cell, 50, 0), cardNameTMP = Text("Card Name", cell, 0, 0),
                artwork = Image("Artwork", cell, -50, 0), bgRight = Image("Background Right", cell, 50, 0), outline = cell.Add<Outline>(),
                colors = new[] { Color.red, Color.blue, Color.green, Color.yellow, Color.gray }
            }));
            var enemy = Go("Inimigo");
            var enemyObject = enemy.Add<EnemyObject>();
            var enemyCanvas = Unit(enemy, enemyObject.unitObject, enemyObject.unitView);
            enemyObject.groupToHideOffScreen = enemyCanvas.root.Add<CanvasGroup>();
            enemyObject.NameTMP = Text("Enemy Name", enemyCanvas.root, 0, 20);
            enemyObject.DamageTMP = Text("Enemy Damage", enemyCanvas.damage, 8, 0);
            enemyObject.attackIntentObject = Image("Attack Intent", enemyCanvas.damage, -8, 0, 8, 8, "Attack Intent").gameObject;
            enemyObject.spawnIntentObject = Image("Spawn Intent", enemyCanvas.damage, -8, 0, 8, 8, "Spawn Intent").gameObject;
            enemyObject.buffIntentObject = Image("Buff Intent", enemyCanvas.damage, -16, 0, 8, 8, "Buff Intent").gameObject;
            enemyObject.noneIntentObject = Image("None Intent", enemyCanvas.damage, -8, 0, 8, 8, "None Intent").gameObject;
            enemyObject.preAttackParticles = Go("PreAttack Particles", enemy.transform).Add<ParticleSystem>();
            enemyObject.unitObject.unitAnimator.runtimeAnimatorController = Data.Controller("Enemy");
            var popUp = Go("DamagePopUp");
            popUp.Add<DamagePopUp>(d => d.Set(new
            {
                rigidbody2d = popUp.Add<Rigidbody2D>(), damageColor = Color.red, blockColor = new Color(0.5f, 0.7f, 1),
                tmp = Text("Value", popUp.transform), velocity = new Vector2(1, 2), startTimer = 0.6f
            }));
            var hit = Go("Hit VFX");
            hit.Add<HitVFXObject>(h => h.Set(new { animator = hit.Add<Animator>(a => a.runtimeAnimatorController = Data.Controller("Hit VFX")) }));
            var select = Go("SelectElement");
            select.tag = SelectElement.tagName;
            select.Add<SelectElement>(s => s.Set(new { spriteRenderer = select.Add<SpriteRenderer>() }));
            foreach (var prefab in new[] { card.gameObject, cell.gameObject, enemy, popUp, hit, select }) Prefab(prefab);

            // Arrow
            var arrow = Go("Arrow");
            var head = Go("ArrowHead", arrow.transform);
            head.Add<ArrowHeadObject>();
            head.Add<BoxCollider2D>(b => b.size = new Vector2(0.3f, 0.3f));
            head.Add<Rigidbody2D>();
            arrow.Add<ArrowLineObject>(a => a.Set(new { lineRenderer = arrow.Add<LineRenderer>(), ArrowHead = head, ArrowHeadSpriteRenderer = head.Add<SpriteRenderer>(), positionZ = 0 }));

            // HUD and battle UI
            var hud = Ui("Player HUD", canvas, 0, 0, 320, 180);
            hud.Add<PlayerHud>(h => h.Set(new
            {
                rectTransform = hud, portraitArtwork = Image("Portrait", hud, -140, 70, 24, 24), hpSlider = Slider("HP Slider", hud, -100, 75),
                hpTMP = Text("HP", hud, -100, 65), ataTMP = Text("ATA", hud, -70, 65), defTMP = Text("DEF", hud, -50, 65)
            }));
            Text("Dificult Level", hud, -140, 50).Add<TMPDificultLevel>(t => t.textTMP = t.GetComponent<TextMeshProUGUI>());
            var timer = Text("Timer", hud, 100, 80);
            var battleUi = Ui("Battle UI", canvas, 0, -200, 320, 180);
            var bc = Go("Battle Controller").Add<BattleController>();
            var endTurn = Button("End Turn", battleUi, 130, -60, bc.EndPlayerTurn);
            endTurn.gameObject.SetActive(false);
            endTurn.Add<TMPButtonText>(t => t.Set(new { button = endTurn, buttonTMP = Text("End Turn Text", endTurn.transform), activeText = "FIM DO TURNO", inactiveText = "AGUARDE", activeTextEUA = "END TURN", inactiveTextEUA = "WAIT" }));
            var actionPoints = Image("Action Points", battleUi, -130, -40, 16, 16);
            playerObject.actionPointsTMP = Text("Action Points Count", actionPoints.transform);
            playerObject.actionPointsAnimator = actionPoints.Add<Animator>(a => a.runtimeAnimatorController = Data.Controller("Action Points"));

            var hand = Ui("Hand", canvas, 0, -150, 200, 44);
            var handObject = hand.Add<HandObject>(h => h.Set(new { spawnCardPosition = new Vector2(-130, 0), discardCardPosition = new Vector2(130, 0), cardMovementDuration = 0.2f, handRT = hand }));
            var handController = Go("Hand Controller").Add<HandController>(h => { h.Hand = handObject; h.HidePos = new Vector2(0, -150); h.ShowPos = new Vector2(0, -70); });
            var deck = Go("Deck Controller").Add<DeckController>();

            // Screens
            var screens = Ui("Screens", canvas, 0, 0, 320, 180);
            var controller = screens.Add<ScreensController>();
            controller.imageBG = Image("Screen BG", screens, 0, 0, 320, 180);
            controller.imageButton = controller.imageBG.Add<Button>();
            controller.imageButton.onClick.AddListener(() => ScreensController.ChangeScreen("return"));
            RectTransform Screen(string name) => Ui(name, screens, 0, 0, 320, 180, false);

            var preBattle = Screen("PreBattle Screen");
            var nodes = Many(6, i => Image($"Node {i + 1}", preBattle, -75 + 30 * i, 30).Add<Node>(n => n.Set(new
            {
                backgroundImage = n.GetComponent<Image>(), nodeIcon = Image("Icon", n.transform, 0, 0, 8, 8, "Skull"),
                bigNodeBGSprite = Art("Big Node"), smallNodeBGSprite = Art("Small Node"), lvlTMP = Text("Level", n.transform, 0, -12)
            })));
            preBattle.Add<MapObject>(m => m.Set(new
            {
                MaxRooms = 6, MaxShowedRooms = 6, BigNodeAt = 5, Nodes = nodes,
                nonVisitedDotColor = Color.gray, nonVisitedBigDotColor = new Color(0.5f, 0, 0), nonVisitedContentColor = Color.gray,
                visitedContentColor = Color.white, passedDotColor = Color.green, actualDotColor = Color.yellow, actualBigDotColor = Color.red
            }));
            var reward = Screen("Reward Item");
            var rewardManager = reward.Add<ItemRewardManager>();
            Button("Start", preBattle, 0, -40, () => { rewardManager.ResetReroll(); ScreensController.ChangeScreen("none"); });
            var rewardButton = Button("Reward", preBattle, 0, -60, () => ScreensController.ChangeScreen("Reward Item"));
            Image("Reward Arrow", preBattle, 40, -60, 8, 8, "Arrow").Add<ObjectTween>(o => { o.target = (RectTransform)o.transform; o.endPosition = new Vector2(48, -60); o.duration = 0.5f; });

            rewardManager.Set(new
            {
                rerollBtn = Button("Reroll", reward, 60, -60, rewardManager.Reroll).gameObject,
                healButton = Button("Heal", reward, -60, -60, rewardManager.ConfirmHealButton),
                itemSlotObjects = Many(3, i => Slot($"Reward Slot {i + 1}", reward, -60 + 60 * i, 10, false, true, rewardManager.ConfirmButton)).ToList(),
                nonSelectedSprite = Art("Slot"), selectedSprite = Art("Slot Selected"), titleTMP = Text("Reward Title", reward, 0, 60),
                firstFloorText = "Escolha seu primeiro item", firstFloorTextEUA = "Choose your first item", normalText = "Recompensa", normalTextEUA = "Reward"
            });
            rewardManager.healButtonGameObject = rewardManager.healButton.gameObject;

            var inventory = Screen("Inventory");
            var bag = Ui("Bag", inventory, 40, 0, 120, 60);
            var combos = Ui("Combos", inventory, 0, -60, 200, 20);
            inventory.Add<PlayerInventoryObject>(p => p.Set(new
            {
                EquipedItems = Many(3, i => Slot($"Equip Slot {i + 1}", inventory, -100, 40 - 25 * i, true, false, null)).ToList(),
                BagItems = Many(6, i => Slot($"Bag Slot {i + 1}", bag, -40 + 40 * (i % 3), 15 - 30 * (i / 3), false, false, null)).ToList(),
                comboObjects = Many(2, i => Combo($"Combo {i + 1}", combos, -50 + 100 * i)).ToList(), ComboWindow = combos.gameObject,
                bagItemsTitleTMP = Text("Bag Title", bag, 0, 40, "Itens na Mochila"), attackText = Text("Total ATA", inventory, -40, 60),
                blockText = Text("Total DEF", inventory, 0, 60), healthText = Text("Total HP", inventory, 40, 60),
                hpBarSlider = Slider("Inventory HP", inventory, 40, 50), maximizedStatsColor = Color.yellow, normalStatsColor = Color.white,
                playerPortrait = Image("Inventory Portrait", inventory, -140, 60, 24, 24)
            }));
            var pileViews = new[] { "Deck", "Draw Pile", "Discard Pile" }.Select(name =>
            {
                var s = Screen(name);
                var content = Ui("Cells", s, 0, 0, 140, 140);
                return s.Add<DeckInCellController>(d => d.Set(new
                {
                    rectTransform = content, scrollRect = s.Add<ScrollRect>(r => r.content = content),
                    titleTMP = Text("Pile Title", s, 0, 80), pileCountTMP = Text("Pile Count", s, 60, 80)
                }));
            }).ToArray();
            var victory = Screen("Victory");
            var defeat = Screen("Defeat");
            var settings = Screen("Settings");
            foreach (var s in new[] { victory, defeat }) EndScreen(s, gc);
            var mute = Button("Mute", settings, -40, 20, gc.MuteAllSounds, 16, 16);
            mute.Add<MuteButton>(m => m.Set(new { muteButton = mute.GetComponent<Image>() }));
            Button("Zoom", settings, 0, 20, gc.SwitchCameraZoom);
            var language = Button("Language", settings, 40, 20, null);
            language.Add<TMPButtonText>(t => t.Set(new { button = language, buttonTMP = Text("Language Text", language.transform), activeText = "PORTUGUÊS", activeTextEUA = "ENGLISH", inactiveText = "", inactiveTextEUA = "" }));
            language.onClick.AddListener(language.GetComponent<TMPButtonText>().ChangeLanguage);
            Button("Title", settings, -30, -20, () => gc.ChangeScene("Title_Scene"));
            Button("Restart", settings, 30, -20, gc.ResetGame);
            controller.screens = new[] { preBattle, reward, inventory }.Concat(pileViews.Select(p => (RectTransform)p.transform))
                .Concat(new[] { victory, defeat, settings }).Select(s => s.gameObject).ToArray();
            controller.notificationIcons = new GameObject[0];
            controller.screensWithNoBg = new GameObject[0];

            Button("Deck Button", hud, 100, 60, () => ScreensController.ChangeScreen("Deck"), 32, 12);
            Button("Inventory Button", hud, 140, 60, () => ScreensController.ChangeScreen("Inventory"), 32, 12);
            Button("Settings Button", hud, 140, 80, () => ScreensController.ChangeScreen("Settings"), 16, 12);
            Button("Draw Pile Button", battleUi, -130, -70, () => { pileViews[1].SetViewToDrawPile(); ScreensController.ChangeScreen("Draw Pile"); }, 24, 24);
            Button("Discard Pile Button", battleUi, 130, -80, () => { pileViews[2].SetViewToDiscardPile(); ScreensController.ChangeScreen("Discard Pile"); }, 24, 24);
            deck.drawPileCountTMP = Text("Draw Pile Count", battleUi, -130, -85);
            deck.discardPileCountTMP = Text("Discard Pile Count", battleUi, 130, -95);

            // Tutorial and popup
            var tutorial = Go("Tutorial", canvas);
            var panel = Ui("Tutorial Panel", tutorial.transform, 0, 0, 200, 100, false);
            var steps = new[] { "Drag cards up to play them; aim attacks at an enemy.", "Cards cost action points.", "End the turn when you are done." }
                .Select((text, i) => Text($"Tutorial Step {i + 1}", panel, 0, 10, text).gameObject).ToArray();
            tutorial.Add<TutorialManager>(t => t.Set(new
            {
                tutorialList = steps, screenTween = panel.Add<ScreenTween>(s => s.Set(new { rectTransform = panel, originPosition = SpawnPos.Up })),
                prevButton = Button("Tutorial Previous", panel, -40, -35, () => t.PreviousTutorial()), nextButton = Button("Tutorial Next", panel, 40, -35, () => t.NextTutorial())
            }));
            var popUpWindow = Ui("PopUp", canvas, 0, 0, 80, 40);
            var nameArea = Ui("Name Area", popUpWindow, 0, 15, 80, 10);
            var descArea = Ui("Desc Area", popUpWindow, 0, -5, 80, 30);
            var items = Ui("Items", popUpWindow, 0, 25, 80, 16);
            popUpWindow.Add<PopUpWindow>(p => p.Set(new
            {
                nameAreaGameObject = nameArea.gameObject, nameTMP = Text("PopUp Name", nameArea), descAreaGameObject = descArea.gameObject,
                iconPlusDescGameObject = Image("Desc Icon", descArea, -35, 0, 8, 8).gameObject, descAreaBG = descArea.Add<Image>(), descTextTMP = Text("PopUp Text", descArea),
                layoutElement = popUpWindow.Add<LayoutElement>(), baseWindow = Art("Window"), middleWindow = Art("Window Middle"), colorText = Color.white, spacing = 4f,
                itemsParent = items.gameObject, items = Many(4, i => Image("Item", items, -24 + 16 * i, 0))
            }));

            // Controllers
            gc.cardController.ColorViews = Enum.GetValues<CardColor>().Select(c => new CardColorView { Color = c, BackGround = Art($"{c} Card"), Border = Art($"{c} Border"), ActionBorder = Art($"{c} Action") }).ToList();
            gc.cardController.TypeViews = Enum.GetValues<CardActionType>().Select(t => new CardTypeView { BonusActionType = t, TypeIcon = Art($"{t} Icon") }).ToList();
            gc.itemController.typeSlotsSprites = Enum.GetValues<PossibleSlots>().Select(s => new ItemTypeSlot { slots = s, activeIcon = Art($"{s} Active"), inactiveIcon = Art($"{s} Inactive"), highlightIcon = Art($"{s} Highlight") }).ToList();
            gc.handController = handController;
            gc.deckController = deck;
            gc.battleController = bc;
            gc.playerController.Player = ScriptableObject.CreateInstance<PlayerModel>();
            gc.playerController.Player.name = "Player";
            gc.playerController.PlayerGameObject = playerObject;
            gc.prefabs.All = new List<GameObject> { card.gameObject, cell.gameObject, enemy, popUp, hit, select };
            gc.MainCanvas = canvas.GetComponent<Canvas>();
            gcObject.Add<TimeManager>(t => { t.timerTMP = timer; t.timerText = "Tempo: "; t.timerTextEUA = "Time: "; });
            bc.Set(new
            {
                hideDamageDuration = 10, delayBetweenEnemiesInSeconds = 0.2f, Player = playerObject, endTurnButton = endTurn,
                BattleArea = new BattleAreaObject { areaTransform = battleArea.transform, gameObjectsGroupTransform = enemiesGroup.transform },
                GroupToHideOutOfBattle = battleUi, GroupHidePosition = new Vector2(0, -200), GroupOnScreenPosition = Vector2.zero,
                FirstEnemyPosition = new Vector3(7, 0, 0), MovementDuration = 0.3f
            });
            TitleScene.TouchEffects(camera);
        }

        /// <summary>A unit's parts as UnitObject and UnitView name them: artwork, collider, animator, canvas, bars and statuses.</summary>
        static (RectTransform root, RectTransform damage) Unit(GameObject unit, UnitObject parts, UnitView view)
        {
            parts.Artwork = Go("Artwork", unit.transform).Add<SpriteRenderer>();
            parts.boxCollider = unit.Add<BoxCollider2D>();
            parts.unitAnimator = unit.Add<Animator>();
            var canvas = Ui("Unit Canvas", unit.transform, 0, 4, 48, 48);
            canvas.localScale = Vector3.one / 16;
            parts.ComponentCanvas = canvas.Add<Canvas>();
            var hp = Ui("HP Area", canvas, 0, 10, 48, 10);
            parts.hpAreaCanvasGroup = hp.Add<CanvasGroup>();
            var damage = Ui("Damage Area", canvas, 0, 0, 48, 10);
            parts.damageAreaCanvasGroup = damage.Add<CanvasGroup>();
            var block = Image("Block", hp, -26, 0, 8, 8, "Block");
            view.healthPointBar = hp.Add<UnitHealthSliderBar>(b => b.Set(new
            {
                hpValueTMP = Text("Health", hp), blockValueTMP = Text("Block Value", block.transform), blockObject = block.gameObject,
                hpSlider = Slider("Health Slider", hp), incomingDmgSlider = Slider("Incoming Damage Slider", hp), animatedSlider = Slider("Animated Slider", hp), animatedSliderDuration = 0.3f
            }));
            var statuses = Ui("Statuses", canvas, 0, -10, 48, 8);
            parts.statusManager = statuses.Add<UnitStatusManager>(m => m.Set(new
            {
                objects = Many(4, i =>
                {
                    var icon = Image("Status", statuses, -18 + 12 * i, 0, 8, 8, active: false);
                    return icon.Add<UnitStatusObject>(s => { s.artwork = icon; s.amountTMP = Text("Status Amount", icon.transform, 4, -4); });
                }).ToList()
            }));
            return (canvas, damage);
        }

        static ItemSlotObject Slot(string name, Transform parent, float x, float y, bool inventory, bool reward, UnityEngine.Events.UnityAction confirm)
        {
            var slot = Ui(name, parent, x, y, 24, 24, !reward);
            return slot.Add<ItemSlotObject>(s =>
            {
                s.Set(new
                {
                    background = slot.Add<Image>(), button = slot.Add<Button>(), canvasGroup = slot.Add<CanvasGroup>(), selfCanvas = slot.Add<Canvas>(),
                    artworkObject = Image("Item Artwork", slot, 0, 0, 20, 20), activeSlotTypeObject = Image("Slot Type", slot, 8, 8, 8, 8),
                    inactiveSlotTypeObject = Image("Empty Slot Type", slot, 0, 0, 12, 12), highlightActiveSlotTypeObject = Image("Slot Highlight", slot, 8, 8, 8, 8),
                    HighlightBG = Image("Highlight", slot, 0, 0, 26, 26).gameObject, normalColorSlotType = Color.white, highlightColorSlotType = Color.yellow,
                    IsInventory = inventory, IsReward = reward, Moveable = !reward, rectTransform = slot
                });
                if (reward) s.ConfirmButton = Button("Confirm", slot, 0, -20, confirm).gameObject;
                s.ConfirmButton?.SetActive(false);
            });
        }

        static ItemComboObject Combo(string name, Transform parent, float x)
        {
            var combo = Ui(name, parent, x, 0, 90, 16, false);
            return combo.Add<ItemComboObject>(c => { c.rectTransform = combo; c.nameTMP = Text("Combo Name", combo, 0, 4); c.statusBonusTMP = Text("Combo Bonus", combo, 0, -4); });
        }

        static void EndScreen(RectTransform screen, GameController gc)
        {
            screen.Add<GameOver>(g => g.Set(new
            {
                victoryDefeatTMP = Text("Result", screen, 0, 70), scoreTMP = Text("Score", screen, 0, 50), highscoreTMP = Text("Highscore", screen, 0, 35),
                enemiesDefeatedTMP = Text("Enemies Defeated", screen, 0, 20), levelReachedTMP = Text("Room Reached", screen, 0, 5),
                gameDurationTMP = Text("Game Duration", screen, 0, -10), unlockTMP = Text("Unlock", screen, 0, -25),
                unlockBaseString = "Dificuldade # desbloqueada!", unlockBaseStringEUA = "Difficulty # unlocked!", unlockCharacterToReplace = "#"
            }));
            Button("Title", screen, -40, -60, () => gc.ChangeScene("Title_Scene"));
            Button("Restart", screen, 40, -60, gc.ResetGame);
        }
    }
}
