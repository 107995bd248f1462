/*
 * Drives the game from text commands. Start points saves at a folder, fixes a 640 by 360 screen,
 * registers the two scene builders and loads the title scene. Run then turns each typed line into
 * a click, a pointer press, drag or release, a timed wait or a text dump of what is on screen.
 * Click, press and drag reach objects through Find, so an unknown or inactive name raises an
 * ArgumentException, which Run prints before carrying on. Frames, Wait and Until move the game
 * forward by calling Engine.Step.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Assets.Scripts.Cards;
using Assets.Scripts.Items;
using Assets.Scripts.TitleScreen;
using Assets.Scripts.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>The start and the player's commands: click, press, drag, release, wait, show.</summary>
    public static class Play
    {
        public static void Start(string saveFolder)
        {
            // SaveSystem builds each file path by appending its key to persistentDataPath, so the
            // folder set here decides where every save goes.
            Directory.CreateDirectory(saveFolder);
            Application.persistentDataPath = saveFolder;
            // The stub Camera converts between screen and world with these sizes. With
            // orthographicSize 5 that gives 360 / 10 = 36 pixels a unit, and screen x 320 lands on
            // the camera's x.
            UnityEngine.Screen.width = 640;
            UnityEngine.Screen.height = 360;
            // The names registered here are the ones LoadScene accepts. The title scene is the one
            // built first.
            Engine.RegisterScene("Title_Scene", TitleScene.Build);
            Engine.RegisterScene("Game_Scene", GameScene.Build);
            Engine.LoadScene("Title_Scene");
        }

        /// <summary>NAME is a GameObject name; NAME#n is the n-th active one of that name in hierarchy order.</summary>
        public static GameObject Find(string name)
        {
            // n starts at 1, and a '#' at index 0 is not treated as a suffix. "Card(Clone)#3"
            // becomes name "Card(Clone)" with n 3, so two matches are skipped. For "A#x", TryParse
            // fails and sets n to 0, and the name stays "A#x"; Skip(-1) then skips nothing, so the
            // first match is returned.
            int n = 1, hash = name.LastIndexOf('#');
            if (hash > 0 && int.TryParse(name.Substring(hash + 1), out n)) name = name.Substring(0, hash);
            return Engine.SceneObjects().Where(g => g.name == name && g.activeInHierarchy).Skip(n - 1).FirstOrDefault()
                ?? throw new ArgumentException($"no active object {name}" + (n > 1 ? $"#{n}" : ""));
        }

        /// <summary>
        /// A count of zero or less runs no frame.
        /// </summary>
        public static void Frames(int count) { for (int i = 0; i < count; i++) Engine.Step(); }
        public static void Wait(float seconds)
        {
            // The do-while runs at least one frame even for zero or negative seconds. The deadline
            // is wall-clock time, so the number of frames depends on how fast the host runs.
            var end = DateTime.Now.AddSeconds(seconds);
            do Engine.Step(); while (DateTime.Now < end);
        }
        /// <summary>Runs frames until the condition holds; false when it did not within the time.</summary>
        public static bool Until(Func<bool> condition, float seconds = 10)
        {
            var end = DateTime.Now.AddSeconds(seconds);
            // The condition is tested before each frame, so a condition that already holds returns
            // true with no frame run. The deadline is checked only while the condition is false.
            while (!condition()) { if (DateTime.Now > end) return false; Engine.Step(); }
            return true;
        }

        /// <summary>Runs the Button's onClick, only while it is active and interactable.</summary>
        public static bool Click(string name)
        {
            Engine.Use();
            var button = Find(name).GetComponent<Button>() ?? throw new ArgumentException($"{name} is not a button");
            // An inactive, disabled or non-interactable button is left unclicked and gives false,
            // which Run reports as "not interactable".
            if (!button.isActiveAndEnabled || !button.interactable) return false;
            button.onClick.Invoke();
            return true;
        }
        public static void Press(string name) => Pointer.Press(Find(name));
        public static void Drag(string name) => Pointer.DragTo(Find(name));
        public static void Release() => Pointer.Release();

        public static string Show()
        {
            var o = new StringWriter();
            // The game scene's controller is tried first, then the title's. When neither exists or
            // the name is empty, "none" is printed.
            var screen = ScreensController.i != null ? ScreensController.i.activeScreen : TitleScreensController.i != null ? TitleScreensController.i.activeScreen : "";
            o.WriteLine($"screen: {(string.IsNullOrEmpty(screen) ? "none" : screen)}");
            var shown = Engine.SceneObjects().Where(Shown).ToList();
            // A button is listed only when both it and its Graphic are enabled; a non-interactable
            // one is tagged rather than left out.
            o.WriteLine("buttons: " + string.Join(", ", shown.Select(g => g.GetComponent<Button>()).Where(b => b != null && b.enabled && b.GetComponent<Graphic>().enabled)
                .Select(b => b.name + (b.interactable ? "" : " (not interactable)"))));
            o.WriteLine("texts:");
            // Empty texts are skipped, and newlines become spaces so each text stays on one output
            // line.
            foreach (var t in shown.Select(g => g.GetComponent<TextMeshProUGUI>()).Where(t => t != null && t.text != ""))
                o.WriteLine($"  {t.name}: {t.text.Replace("\n", " ")}");
            // Cards are numbered in hierarchy order in Find's NAME#n form. Find counts every
            // active card while this list counts only shown ones, so the numbers agree when no
            // card sits under a hidden group.
            var cards = shown.Where(g => g.name == "Card(Clone)").ToList();
            if (cards.Count > 0)
                o.WriteLine("cards: " + string.Join(", ", cards.Select((g, i) => $"Card(Clone)#{i + 1} {g.GetComponent<CardObject>().Card?.NameEUA}")));
            // Only slots that hold an item model are listed.
            var items = shown.Select(g => g.GetComponent<ItemSlotObject>()).Where(i => i != null && i.itemSlot.itemModel != null).ToList();
            if (items.Count > 0)
                o.WriteLine("items: " + string.Join(", ", items.Select(i => $"{i.name} {i.itemSlot.itemModel.NameEUA}")));
            return o.ToString();
        }

        /// <summary>Active, and not under a hidden canvas group or a disabled canvas.</summary>
        static bool Shown(GameObject g)
        {
            // The walk goes from the object up to the root. Since && binds tighter than ||, a
            // CanvasGroup with alpha at or below 0 on any level hides it, and so does a disabled
            // Canvas on any level.
            if (!g.activeInHierarchy) return false;
            for (var t = g.transform; t != null; t = t.parent)
                if (t.GetComponent<CanvasGroup>() is CanvasGroup cg && cg.alpha <= 0 || t.GetComponent<Canvas>() is Canvas c && !c.enabled) return false;
            return true;
        }

        /// <summary>Runs one typed command; false on quit.</summary>
        public static bool Run(string line, TextWriter output)
        {
            // Splitting at most once keeps spaces inside the argument. "click  New Game" gives
            // "click" and " New Game", which is trimmed to "New Game".
            var parts = line.Trim().Split(' ', 2);
            var arg = parts.Length > 1 ? parts[1].Trim() : "";
            try
            {
                switch (parts[0])
                {
                    case "": break;
                    case "click": if (!Click(arg)) output.WriteLine($"{arg} is not interactable"); break;
                    case "press": Press(arg); break;
                    case "drag": Drag(arg); break;
                    case "release": Release(); break;
                    // The invariant culture makes "0.5" parse as half a second whatever the
                    // machine's locale.
                    case "wait": Wait(float.Parse(arg, System.Globalization.CultureInfo.InvariantCulture)); break;
                    case "show": output.Write(Show()); break;
                    case "quit": return false;
                    default: output.WriteLine($"unknown command: {parts[0]} (click, press, drag, release, wait, show, quit)"); break;
                }
            }
            catch (ArgumentException e) { output.WriteLine(e.Message); }
            // Every command other than quit, including one that printed an error, keeps the loop
            // going.
            return true;
        }
    }
}
