/*
 * Drives the running game through xUnit facts that check what the battle HUD, aiming arrow, map,
 * music fader and health bar show, along with the results of a few helper methods. Each fact
 * builds state through the inherited game helpers, advances frames or waits with Until, then reads
 * scene objects by name. The three static helpers locate parts. Part takes a component from a
 * named object. Text searches every scene object for a named label lying under a given root.
 * IsUnder decides that ancestry.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts;
using Assets.Scripts.BattleArea;
using Assets.Scripts.Controllers;
using Assets.Scripts.Extensions;
using Assets.Scripts.Items;
using Assets.Scripts.Map;
using Assets.Scripts.Unit;
using Assets.Scripts.Unit.Player;
using Host;
using UnityEngine;
using UnityEngine.Tilemaps;
using UnityEngine.UI;
using Xunit;
using Pointer = UnityEngine.Pointer;

namespace Tests
{
    public class HudTests : Game
    {
        static T Part<T>(string name) => Play.Find(name).GetComponent<T>();
        /// <summary>
        /// Text takes the first match in scene order, so a root holding two labels of that name
        /// yields whichever comes first; First throws if none lies under g.
        /// </summary>
        static string Text(GameObject g, string name) => Engine.SceneObjects().First(o => o.name == name && IsUnder(o, g)).GetComponent<TMPro.TextMeshProUGUI>().text;
        /// <summary>
        /// The walk starts at o itself, so an object counts as under itself, and it stops when
        /// parent becomes null at the top of the hierarchy.
        /// </summary>
        static bool IsUnder(GameObject o, GameObject g) { for (var t = o.transform; t != null; t = t.parent) if (t.gameObject == g) return true; return false; }

        [Fact]
        public void TheBattleShowsHealthBlockIncomingDamageIntentsAndStatuses()
        {
            NewGame();
            // Two additions of SPIKES are expected to end up as one Status object with amount 4,
            // as checked below.
            GameController.GetPlayer.status.Add(UnitStatusDatabase.GetElementByName("SPIKES"));
            GameController.GetPlayer.status.Add(UnitStatusDatabase.GetElementByName("SPIKES"));
            var camera = Camera.main.transform.position;
            // The background offset is read before the battle so that a changed uvRect.x
            // afterwards shows the sky moved.
            var sky = Part<RawImage>("Background 1").uvRect.x;
            StartBattle("Slimes", "Guard");
            Assert.NotEqual(sky, Part<RawImage>("Background 1").uvRect.x);
            Assert.Contains(Engine.SceneObjects(), g => g.name == "Floor 1(Clone)" || g.name == "Floor 2(Clone)");
            Assert.Equal("30/30", Part<TMPro.TextMeshProUGUI>("HP").text);
            // Incoming damage is 4 before any block; after Guard it reads 1, so the block takes 3
            // off the shown value.
            Assert.Equal(4, Player.unitView.IncomingDamage);
            Assert.Equal(4, Engine.SceneObjects().First(g => g.name == "Incoming Damage Slider" && IsUnder(g, Player.gameObject)).GetComponent<Slider>().value);
            var status = Engine.SceneObjects().First(g => g.name == "Status" && IsUnder(g, Player.gameObject)).GetComponent<UnitStatusObject>();
            Assert.Equal("SPIKES", status.statusModel.Name);
            Assert.Equal(4, status.amount);
            var slime = Enemies.First();
            Assert.Equal("GOSMA", Text(slime.gameObject, "Enemy Name"));
            Assert.True(slime.attackIntentObject.activeSelf);
            Assert.False(slime.noneIntentObject.activeSelf);
            PlayCard("Guard", Player.gameObject);
            Play.Frames(2);
            Assert.True(Engine.SceneObjects().First(g => g.name == "Block" && IsUnder(g, Player.gameObject)).activeSelf);
            Assert.Equal(1, Player.unitView.IncomingDamage);
            Play.Click("End Turn");
            // Waits up to 20 for the enemy turn to lower the player's HP.
            Until(() => Player.unitView.HP < 30, 20);
            // Every enemy must then reach 8 - 2 * 2 = 4 HP within 5.
            Until(() => Enemies.All(e => e.unitView.HP == 8 - 2 * 2), 5);
            Play.Frames(1);
            // The camera position saved at the start must differ now, showing the camera moved
            // during the turn.
            Assert.NotEqual(camera, Camera.main.transform.position);
            Assert.Contains(Engine.SceneObjects(), g => g.name == "DamagePopUp(Clone)");
            Assert.Contains(Engine.SceneObjects(), g => g.name == "Hit VFX(Clone)" && g.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("RedHit"));
        }

        [Fact]
        public void AimingDrawsTheArrowInTheIdealTargetColour()
        {
            NewBattle("Slimes", "Strike");
            // The front enemy is the one with the smallest x position.
            var front = Enemies.OrderBy(e => e.transform.position.x).First();
            var card = HandCards.First(c => c.Card.name == "Strike");
            Pointer.Press(card.gameObject);
            Play.Frames(1);
            Assert.Contains(Engine.SceneObjects(), g => g.name == "Touch VFX(Clone)");
            Pointer.DragTo(front.gameObject);
            Play.Frames(3);
            var line = Part<LineRenderer>("Arrow");
            Assert.True(line.enabled);
            // The arrow is drawn through 13 points; point 6 is the middle one, and its being
            // higher than point 0 shows the line bows upward instead of running straight.
            Assert.Equal(13, line.positionCount);
            Assert.True(line.GetPosition(6).y > line.GetPosition(0).y);
            Assert.Equal(Color.red, line.endColor);
            Assert.Contains(Engine.SceneObjects(), g => g.name == "SelectElement(Clone)");
            Pointer.Release();
        }

        [Fact]
        public void TheMapColoursNodesAndTheRewardArrowPingPongs()
        {
            NewGame();
            // Setting Room to 4 and waiting two frames lets the map redraw its node colours for
            // that room.
            GameController.GetPlayer.Room = 4;
            Play.Frames(2);
            var nodes = Enumerable.Range(1, 6).Select(i => Part<Node>($"Node {i}")).ToList();
            Assert.Equal(Color.green, nodes[0].backgroundImage.color);
            Assert.Equal(Color.red, nodes[4].backgroundImage.color);
            // Node index 5 is expected in a darker red with gray content, distinct from the plain
            // red of node index 4.
            Assert.Equal(new Color(0.5f, 0, 0), nodes[5].backgroundImage.color);
            Assert.Equal(Color.gray, nodes[5].contentColor);
            var arrow = Part<RectTransform>("Reward Arrow");
            var seen = new HashSet<float>();
            // Play.Until runs the lambda each frame for up to 3, recording every x. It stops only
            // once 48 has been seen, more than two distinct values exist and the arrow is back at
            // 40, which together show a swing out and back rather than a jump.
            Play.Until(() => { seen.Add(arrow.anchoredPosition.x); return seen.Contains(48) && seen.Count > 2 && arrow.anchoredPosition.x == 40; }, 3);
            Assert.Contains(48f, seen);
            Assert.Contains(40f, seen);
        }

        [Fact]
        public void MusicCrossFadesToTheNextClip()
        {
            var audio = AudioManager.instance;
            Play.Frames(3);
            // The volume must match the maximum to three decimal places once the title music has
            // settled.
            Assert.Equal(audio.BgmMaxVolume, audio.BgmVolume, 3);
            AudioManager.PlayBgm("Battle");
            Play.Frames(3);
            // After Battle is requested, the volume falls while the Title clip still plays, so the
            // old clip fades out first; the Until then needs both full volume and the new clip.
            Assert.True(audio.BgmVolume < audio.BgmMaxVolume);
            Assert.Equal("Title LOOP", audio.GetComponentInChildren<AudioSource>().clip.name);
            Until(() => audio.BgmVolume == audio.BgmMaxVolume && audio.GetComponentInChildren<AudioSource>().clip.name == "Battle LOOP", 3);
        }

        [Fact]
        public void TheHealthPointBarLayersEmptyFillBlockAndIncoming()
        {
            NewBattle();
            var bar = Part<UnitHealthPointBar>("Health Points");
            // Trace: MHP 8 gives 8 active cells of the 40 children. HP 5 less incoming 3 leaves 2
            // fill cells, the next 3 are incoming, and the 3 missing points are empty. Block 2
            // changes none of these sprites.
            bar.UpdateHealthBar(new UnitView { MHP = 8, HP = 5, BlockView = 2, IncomingDamage = 3 });
            var images = Enumerable.Range(0, 40).Select(i => bar.transform.GetChild(i).GetComponent<Image>()).ToList();
            Assert.Equal(8, images.Count(i => i.gameObject.activeSelf));
            Assert.Equal(new[] { "HP Fill", "HP Fill", "HP Incoming", "HP Incoming", "HP Incoming", "HP Empty", "HP Empty", "HP Empty" }, images.Take(8).Select(i => i.sprite.name));
            Assert.Equal(5, bar.GetComponent<GridLayoutGroup>().constraintCount);
        }

        [Fact]
        public void HelpersNothingCallsComputeRight()
        {
            NewGame();
            var tile = ScriptableObject.CreateInstance<AnimatedTile>();
            tile.sprites = new[] { GameData.Current.Sprite("Tile A"), GameData.Current.Sprite("Tile B") };
            tile.animationSpeed = 2;
            var data = new TileData();
            // Each tile call gets a fresh ITilemap; only the chosen sprite is checked, and it must
            // be one of the two assigned.
            tile.GetTileData(new Vector3Int(0, 0, 0), new ITilemap(), ref data);
            Assert.Contains(data.sprite, tile.sprites);
            var animation = new TileAnimationData();
            Assert.True(tile.GetTileAnimationData(new Vector3Int(0, 0, 0), new ITilemap(), ref animation));
            Assert.Equal(2, animation.animationSpeed);
            Assert.Contains(animation.animationStartTime, new[] { 0f, 0.5f });
            Assert.Equal(1, PlayerController.i.GetPlayerAttack());
            Assert.Equal(3, PlayerInventory.GetAllSlots(GameController.GetPlayerInventory()).Count());
            Assert.Equal(2, PlayerInventory.GetUnequipedSlots(GameController.GetPlayerInventory()).Count());
            Assert.Equal(0, PlayerManager.PlayerBonusAttack());
            Assert.Equal(2, ItemCombosDatabase.GetElementByName("Twin Swords").requiredItems.Count);
            // An unknown combo name gives null rather than an exception.
            Assert.Null(ItemCombosDatabase.GetElementByName("Nothing"));
            var list = new List<int> { 1, 2, 3, 4 };
            var picked = list.GetRandomElements(3);
            // Three distinct values from three picks show that no element is picked twice.
            Assert.Equal(3, picked.Distinct().Count());
            // Asking for 9 from a 4-item list returns all 4 instead of failing.
            Assert.Equal(4, list.GetRandomElements(9).Count);
            DeckController.AddToDrawPile(Card("Curse"));
            Assert.Contains(DeckController.i.DrawPile, c => c.name == "Curse");
        }
    }
}
