using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using Assets.Scripts;
using System.Collections.Generic;
using Assets.Scripts.Cards;
using Assets.Scripts.Controllers;
using Assets.Scripts.Unit.Enemy;
using Assets.Scripts.Unit.Player;
using Host;
using UnityEngine;
using Xunit;
using Pointer = UnityEngine.Pointer;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>A fresh game: empty save folder, engine and game statics reset, data loaded anew, Title_Scene open.</summary>
    public abstract class Game
    {
        protected readonly string SaveFolder = Path.Combine(Path.GetTempPath(), "card-battle-tests", Guid.NewGuid().ToString("N"));

        protected Game() => Restart();

        /// <summary>Starts the program again on the same save folder, as a new process would.</summary>
        protected void Restart()
        {
            Engine.Reset();
            foreach (var (field, value) in Statics) field.SetValue(null, Fresh(value));
            GameData.Reload();
            Debug.Errors = 0;
            Play.Start(SaveFolder);
            Play.Frames(2);
        }

        /// <summary>The game's static fields as they start, read before any game code runs.</summary>
        static readonly (FieldInfo, object)[] Statics = typeof(Databases).Assembly.GetTypes().Where(t => !t.IsGenericTypeDefinition)
            .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
            .Where(f => !f.IsLiteral && !f.IsInitOnly).Select(f => (f, f.GetValue(null))).ToArray();

        static readonly MethodInfo Clone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
        static object Fresh(object value) => value == null || value is string || value is Delegate || value.GetType().IsValueType ? value
            : value is IList list ? Activator.CreateInstance(list.GetType(), list) : Clone.Invoke(value, null);

        protected static void Until(Func<bool> condition, float seconds = 15) => Assert.True(Play.Until(condition, seconds), "timed out");

        /// <summary>Title → New Game (no score file) → PreBattle.</summary>
        protected void NewGame()
        {
            Play.Click("Touch");
            Play.Click("New Game");
            Until(() => GameController.i != null && BattleController.i.battleState == GameState.PreStart);
            Play.Frames(2);
        }

        /// <summary>
        /// From PreBattle: seeds the room's enemy group roll so that group comes (when named), clicks Start, puts
        /// the named cards on top of the fresh draw pile, and waits until the player's turn can end.
        /// </summary>
        protected void StartBattle(string group = null, params string[] topCards)
        {
            if (group != null) PlayerManager.randomSeed = SeedFor(group);
            Play.Click("Start");
            foreach (var card in topCards.Reverse()) DeckController.AddToTopOfDrawPile(Card(card));
            Until(() => BattleController.i.endTurnButton.interactable);
        }

        protected void NewBattle(string group = null, params string[] topCards)
        {
            NewGame();
            StartBattle(group, topCards);
        }

        /// <summary>A seed whose first enemy group roll for the current room gives the named group.</summary>
        static int SeedFor(string group)
        {
            int room = Mathf.CeilToInt(GameController.GetPlayer.Room);
            var groups = Databases.instance.enemyGroupDatabase.allEnemyGroupModels.Where(p => p.iniGroupLevel <= room && p.endGroupLevel >= room).ToList();
            for (int seed = 1; ; seed++)
            {
                UnityEngine.Random.InitState(seed);
                for (int i = 0; i < room; i++) _ = UnityEngine.Random.value;
                if (groups[UnityEngine.Random.Range(0, groups.Count)].name == group) return seed;
            }
        }

        protected static CardModel Card(string name) => CardDatabase.GetAll().First(c => c.name == name);
        protected static List<CardObject> HandCards => Enumerable.Range(0, GameController.GetHandController.Hand.transform.childCount)
            .Select(i => GameController.GetHandController.Hand.transform.GetChild(i).GetComponent<CardObject>()).Where(c => c != null).ToList();
        protected static List<EnemyObject> Enemies => BattleController.i.Enemies.Where(e => e != null && e.unitView.HP > 0).ToList();
        protected static PlayerObject Player => GameController.GetPlayerObject;
        protected static string Text(string name) => Play.Find(name).GetComponent<TMPro.TextMeshProUGUI>().text;
        protected static string Music => AudioManager.instance.GetComponentInChildren<AudioSource>().clip.name;

        /// <summary>Presses the first card of that name in the hand, drags it onto the target and releases it.</summary>
        protected static void PlayCard(string name, GameObject target, Action beforeRelease = null)
        {
            var card = HandCards.FirstOrDefault(c => c.Card.name == name);
            Assert.True(card != null, $"no {name} in the hand: {string.Join(", ", HandCards.Select(c => c.Card.name))}; draw pile {string.Join(", ", DeckController.i.DrawPile.Select(c => c.name))}");
            Pointer.Press(card.gameObject);
            Play.Frames(2);
            Pointer.DragTo(target);
            Play.Frames(3);
            beforeRelease?.Invoke();
            Pointer.Release();
            Play.Frames(2);
            Until(() => !CardController.UsingCard);
        }
    }
}
