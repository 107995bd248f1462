using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using Assets.Scripts;
using Assets.Scripts.Controllers;
using Host;
using UnityEngine;
using Xunit;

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

        /// <summary>Title → New Game (no score file) → PreBattle → Start, until the player's turn can end.</summary>
        protected void NewBattle()
        {
            Play.Click("Touch");
            Play.Click("New Game");
            Until(() => GameController.i != null && BattleController.i.battleState == GameState.PreStart);
            Play.Frames(2);
            Play.Click("Start");
            Until(() => BattleController.i.endTurnButton.interactable);
        }
    }
}
