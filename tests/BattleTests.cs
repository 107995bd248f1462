using System.Linq;
using Assets.Scripts;
using Assets.Scripts.Controllers;
using Assets.Scripts.Map;
using Assets.Scripts.UI;
using Assets.Scripts.Unit.Player;
using Host;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class BattleTests : Game
    {
        [Fact]
        public void WinningTheLastEnemyAdvancesHalfARoomAndReturnsToPreBattle()
        {
            NewBattle("Slimes", "Whirlwind", "Whirlwind", "Whirlwind");
            for (int i = 0; i < 3 && Enemies.Count > 0; i++) PlayCard("Whirlwind", Player.gameObject);
            Until(() => BattleController.i.battleState == GameState.PreStart, 20);
            Assert.Equal(0.5f, GameController.GetPlayer.Room);
            Assert.Equal(2, GameController.GetPlayer.MonsterDefeated);
            Assert.Equal(0.5f, PlayerController.LoadPlayerData().Room);
            Assert.Equal("prebattle screen", ScreensController.i.activeScreen);
            Assert.Equal(0, Debug.Errors);
        }
    }
}
