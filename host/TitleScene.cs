/*
 * Builds the title scene in code. A DontDestroy root carries the player, audio and database
 * managers, filled from the game data, with the three audio sources as its children. A camera and
 * a canvas follow, then four screens (touch to continue, main menu, new game options, statistics)
 * whose buttons are wired to the components that handle them. A TitleScreensController is created
 * last among the screens and is handed all four. The touch effects come at the end, given the
 * camera.
 */
using System.Linq;
using Assets.Scripts;
using Assets.Scripts.Cards;
using Assets.Scripts.Controllers;
using Assets.Scripts.Items;
using Assets.Scripts.TitleScreen;
using Assets.Scripts.UI;
using Assets.Scripts.UI.TMP;
using Assets.Scripts.Unit;
using Assets.Scripts.Unit.Enemy;
using Assets.Scripts.Unit.Player;
using UnityEngine;
using static Host.Build;

namespace Host
{
    /// <summary>Title_Scene: the kept managers, the title screens and their buttons.</summary>
    static class TitleScene
    {
        public static void Build()
        {
            // Data is read once into a local that all the initialisers below share.
            var data = Data;
            var keep = Go("DontDestroy");
            keep.Add<DontDestroy>();
            keep.Add<PlayerManager>(pm =>
            {
                // Levels are sorted by their level number, so list order follows level. First
                // throws when the data holds no PlayerModel.
                pm.dificultModelLevels = data.All<DificultLevelModel>().OrderBy(l => l.level).ToList();
                pm.PlayerClassTemplate = data.All<PlayerModel>().First();
                pm.screensTweenDuration = 0.2f;
            });
            // The source at index i takes the i-th name, so index 0 is BGM, 1 is UI SFX and 2 is
            // Unit SFX; the AudioManager setup relies on that order.
            var sources = Many(3, i => Go(new[] { "BGM", "UI SFX", "Unit SFX" }[i], keep.transform).Add<AudioSource>());
            keep.Add<AudioManager>(a =>
            {
                a.Set(new { BgmSource = sources[0], UiSfxSource = sources[1], UnitSfxSource = sources[2] });
                // Each music entry is a pair of track name and sound to load, while each sound
                // effect is loaded by its own name.
                a.BgmFiles = data.Pairs("music").Select(p => new MyAudioFile { Name = p.Item1, Clip = data.Sound(p.Item2) }).ToList();
                a.UiSfxFiles = data.Names("uiSounds").Select(n => new MyAudioFile { Name = n, Clip = data.Sound(n) }).ToList();
                a.UnitSfxFiles = data.Names("unitSounds").Select(n => new MyAudioFile { Name = n, Clip = data.Sound(n) }).ToList();
                a.unMutedSprite = Art("Sound On");
                a.mutedSprite = Art("Sound Off");
                a.unMutedColor = Color.white;
                a.mutedColor = Color.gray;
            });
            keep.Add<Databases>(d =>
            {
                // Each database is a fresh ScriptableObject built by Asset, named after its type
                // and filled with every model of its kind from the data.
                d.enemyGroupDatabase = Asset<EnemyGroupDatabase>(x => x.allEnemyGroupModels = data.All<EnemyGroupModel>());
                d.playerClassesDatabase = Asset<PlayerClassesDatabase>(x => x.allPlayerModels = data.All<PlayerModel>());
                d.cardDatabase = Asset<CardDatabase>(x => x.allCardModels = data.All<CardModel>());
                d.itemDatabase = Asset<ItemDatabase>(x => x.allItemModels = data.All<ItemModel>());
                d.ItemCombosDatabase = Asset<ItemCombosDatabase>(x => x.allCombos = data.All<ItemCombos>());
                d.unitStatusDatabase = Asset<UnitStatusDatabase>(x => x.allunitstatus = data.All<UnitStatus>());
            });

            var camera = Camera();
            var canvas = MainCanvas("Canvas");
            // The logo swaps between PT and EN art through a LocalizationAsset on its own Image.
            Image("Logo", canvas, 0, 60, 120, 40).Add<LocalizationAsset>(l => l.Set(new { target = l.GetComponent<UnityEngine.UI.Image>(), PtBr = Art("Logo PT"), EnEua = Art("Logo EN") }));

            var touch = Ui("Touch to continue", canvas, 0, 0, 320, 180, false);
            // The touch button covers the whole 320 by 180 screen and opens the main menu.
            Button("Touch", touch, 0, 0, () => TitleScreensController.ChangeScreen("Main Menu"), 320, 180);

            var menu = Ui("Main Menu", canvas, 0, 0, 320, 180, false);
            // TitleMenu sits on its own object, takes the three buttons' objects and is also their
            // click target.
            var titleMenu = Go("Title Menu").Add<TitleMenu>();
            titleMenu.newGameObject = Button("New Game", menu, 0, 20, titleMenu.NewGame).gameObject;
            titleMenu.continueObject = Button("Continue", menu, 0, 0, titleMenu.Continue).gameObject;
            titleMenu.statisticsObject = Button("Statistics", menu, 0, -20, titleMenu.Statistics).gameObject;
            // Language and Flag start with no action. Their handlers live on components added only
            // after the buttons exist, so the listeners are attached afterwards.
            var language = Button("Language", menu, 100, -70, null);
            var languageText = Text("Language Text", language.transform);
            language.Add<TMPButtonText>(t => t.Set(new { button = language, buttonTMP = languageText, activeText = "PORTUGUÊS", activeTextEUA = "ENGLISH", inactiveText = "", inactiveTextEUA = "" }));
            language.onClick.AddListener(language.GetComponent<TMPButtonText>().ChangeLanguage);
            var flag = Button("Flag", menu, 130, -70, null, 16, 16);
            flag.Add<LocalizationAsset>(l => l.Set(new { target = flag.GetComponent<UnityEngine.UI.Image>(), PtBr = Art("Flag BR"), EnEua = Art("Flag US") }));
            flag.onClick.AddListener(flag.GetComponent<LocalizationAsset>().ChangeLanguage);
            // AudioManager.instance is looked up when the button is clicked, not while the scene
            // is built.
            var mute = Button("Mute", menu, -130, -70, () => AudioManager.instance.MuteAllAudio(), 16, 16);
            mute.Add<MuteButton>(m => m.Set(new { muteButton = mute.GetComponent<UnityEngine.UI.Image>() }));

            var options = Ui("NewGame Options", canvas, 0, 0, 320, 180, false);
            var newGame = options.Add<NewGameOptions>();
            newGame.dificultTMP = Text("Dificult", options, 0, 50);
            newGame.descriptionTMP = Text("Dificult Description", options, 0, 35);
            // The arrows step the difficulty and the class by -1 or +1.
            newGame.leftArrow = Button("Dificult Left", options, -40, 50, () => newGame.ChangeDificult(-1), 16, 16);
            newGame.rightArrow = Button("Dificult Right", options, 40, 50, () => newGame.ChangeDificult(1), 16, 16);
            var model = options.Add<PlayerModelObject>();
            model.artwork = Image("Class Artwork", options, 0, 0, 32, 32);
            model.classNameTMP = Text("Class Name", options, 0, -25);
            model.hpValueTMP = Text("Class HP", options, -30, -40);
            model.ataValueTMP = Text("Class ATA", options, 0, -40);
            model.defValueTMP = Text("Class DEF", options, 30, -40);
            Button("Class Left", options, -50, 0, () => model.ChangeModel(-1), 16, 16);
            Button("Class Right", options, 50, 0, () => model.ChangeModel(1), 16, 16);
            Button("Start", options, 60, -70, newGame.NewGame);
            // Both this screen and the statistics screen have a button named Back. Play's Find
            // counts only active objects, so a hidden screen's Back does not count toward #n.
            Button("Back", options, -60, -70, () => TitleScreensController.ChangeScreen("return"));

            var stats = Ui("Statistics", canvas, 0, 0, 320, 180, false);
            // The seven statistics texts stand 15 units apart, from y 60 down to y -30.
            var s = stats.Add<StatisticsOptions>();
            (s.gamesPlayedTMP, s.highscoreTMP, s.victoryCountTMP, s.defeatCountTMP) = (Text("Games Played", stats, 0, 60), Text("Highscore", stats, 0, 45), Text("Victories", stats, 0, 30), Text("Defeats", stats, 0, 15));
            (s.longestRunTMP, s.fastestRunTMP, s.totalTimePlayedTMP) = (Text("Longest Run", stats, 0, 0), Text("Fastest Run", stats, 0, -15), Text("Total Time", stats, 0, -30));
            Button("Back", stats, -60, -70, () => TitleScreensController.ChangeScreen("return"));

            Go("Title Screens").Add<TitleScreensController>(t =>
            {
                // The screens are handed over in the order touch, menu, options, statistics, and
                // the other two lists are empty arrays rather than null.
                t.screens = new[] { touch.gameObject, menu.gameObject, options.gameObject, stats.gameObject };
                t.notificationIcons = new GameObject[0];
                t.screensWithNoBg = new GameObject[0];
            });
            TouchEffects(camera);
        }

        /// <summary>
        /// The asset is named after its type before init runs, so init can still rename it.
        /// </summary>
        public static T Asset<T>(System.Action<T> init) where T : ScriptableObject
        {
            var a = ScriptableObject.CreateInstance<T>();
            a.name = typeof(T).Name;
            init(a);
            return a;
        }

        public static void TouchEffects(Camera camera)
        {
            // The effect object gets its TouchAnimationObject, and the controller gets both that
            // prefab and the scene camera.
            var effect = Prefab(Go("Touch VFX"));
            effect.Add<TouchAnimationObject>();
            Go("Touch Effects").Add<TouchAnimationController>(t => { t.cam = camera; t.touchAnimationObjectPrefab = effect; });
        }
    }
}
