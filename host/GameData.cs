using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using Assets.Scripts;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Host
{
    /// <summary>
    /// The game data file (data/game.json) loaded into ScriptableObjects, as the project's assets.
    /// References are asset names; art and sound are blank placeholders made by name.
    /// </summary>
    public class GameData
    {
        static GameData current;
        public static GameData Current => current ?? (current = new GameData(Path.Combine(AppContext.BaseDirectory, "data", "game.json")));
        public static void Reload() => current = null;

        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        readonly JsonElement root;
        readonly List<ScriptableObject> assets = new List<ScriptableObject>();
        readonly Dictionary<string, Object> placeholders = new Dictionary<string, Object>();

        GameData(string path)
        {
            root = JsonDocument.Parse(File.ReadAllText(path)).RootElement;
            var gameTypes = typeof(Databases).Assembly.GetTypes();
            var entries = root.GetProperty("assets").EnumerateArray().ToList();
            foreach (var e in entries)
            {
                var asset = ScriptableObject.CreateInstance(gameTypes.Single(t => t.Name == e.GetProperty("type").GetString()));
                asset.name = e.GetProperty("name").GetString();
                assets.Add(asset);
            }
            for (int i = 0; i < entries.Count; i++) Fill(assets[i], entries[i]);
        }

        public List<T> All<T>() where T : ScriptableObject => assets.OfType<T>().ToList();
        public T Asset<T>(string name) where T : ScriptableObject => assets.OfType<T>().Single(a => a.name == name);
        public IEnumerable<string> Names(string list) => root.GetProperty(list).EnumerateArray().Select(e => e.GetString());
        public IEnumerable<(string, string)> Pairs(string map) => root.GetProperty(map).EnumerateObject().Select(p => (p.Name, p.Value.GetString()));

        public Sprite Sprite(string name) => Placeholder(name, () => new Sprite { rect = new Rect(0, 0, 32, 32) });
        public AudioClip Sound(string name) => Placeholder(name, () => new AudioClip { length = root.GetProperty("sounds").GetProperty(name).GetSingle() });
        public AnimationClip Animation(string name) => Placeholder(name, () => new AnimationClip { length = root.GetProperty("animations").GetProperty(name).GetSingle() });
        public RuntimeAnimatorController Controller(string name) => Placeholder(name, () => new RuntimeAnimatorController
        {
            layers = root.GetProperty("controllers").GetProperty(name).EnumerateArray()
                .Select(l => l.EnumerateArray().Select(s => Animation(s.GetString())).ToList()).ToArray()
        });

        T Placeholder<T>(string name, Func<T> make) where T : Object
        {
            var key = typeof(T).Name + ":" + name;
            if (!placeholders.TryGetValue(key, out var o))
            {
                o = make();
                o.name = name;
                placeholders[key] = o;
            }
            return (T)o;
        }

        void Fill(object target, JsonElement e)
        {
            foreach (var p in e.EnumerateObject().Where(p => p.Name != "type" && p.Name != "name"))
            {
                var field = target.GetType().GetField(p.Name, Fields) ?? throw new InvalidDataException($"{target.GetType().Name} has no field {p.Name}");
                field.SetValue(target, Convert(p.Value, field.FieldType, field.GetValue(target)));
            }
        }

        object Convert(JsonElement e, Type t, object existing)
        {
            if (e.ValueKind == JsonValueKind.Null) return null;
            if (t == typeof(Sprite)) return Sprite(e.GetString());
            if (t == typeof(AudioClip)) return Sound(e.GetString());
            if (t == typeof(AnimationClip)) return Animation(e.GetString());
            if (t == typeof(RuntimeAnimatorController)) return Controller(e.GetString());
            if (typeof(Object).IsAssignableFrom(t)) return assets.Single(a => a.name == e.GetString() && t.IsInstanceOfType(a));
            if (t == typeof(string)) return e.GetString();
            if (t.IsEnum) return Enum.Parse(t, e.GetString());
            if (t == typeof(bool)) return e.GetBoolean();
            if (t.IsPrimitive) return System.Convert.ChangeType(e.GetDouble(), t);
            if (t.IsArray)
            {
                var items = e.EnumerateArray().Select(x => Convert(x, t.GetElementType(), null)).ToArray();
                var array = Array.CreateInstance(t.GetElementType(), items.Length);
                Array.Copy(items, array, items.Length);
                return array;
            }
            if (typeof(IList).IsAssignableFrom(t))
            {
                var list = (IList)Activator.CreateInstance(t);
                foreach (var x in e.EnumerateArray()) list.Add(Convert(x, t.GetGenericArguments()[0], null));
                return list;
            }
            var value = existing ?? Activator.CreateInstance(t, true);
            Fill(value, e);
            return value;
        }
    }
}
