/*
 * Starts a new game into its first battle and checks the opening player turn. The chosen enemy
 * group must suit level 0 and every enemy in it must be alive. The hand must hold the initial card
 * count, the model and the player object must agree on action points, and End Turn must be usable.
 * No screen may be open and no error may have been logged.
 */
using System.Linq;
using Assets.Scripts;
using Assets.Scripts.Controllers;
using Assets.Scripts.Hand;
using Assets.Scripts.Unit.Player;
using Host;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class StartTests : Game
    {
        [Fact]
        public void NewGameFromTheTitleReachesTheFirstPlayerTurn()
        {
            NewBattle();
            var battle = BattleController.i;
            Assert.Equal(GameState.PlayerTurn, battle.battleState);
            // Only groups whose level range covers 0 are valid for the first battle.
            Assert.Contains(battle.EnemyGroup, Databases.instance.enemyGroupDatabase.allEnemyGroupModels.Where(g => g.iniGroupLevel <= 0 && g.endGroupLevel >= 0));
            Assert.Equal(battle.EnemyGroup.enemies.Count, battle.Enemies.Count(e => e.unitView.HP > 0));
            Assert.Equal(HandController.IniHand, GameController.GetHandController.Hand.transform.childCount);
            Assert.Equal(GameController.GetPlayer.actionPoints, GameController.GetPlayerObject.actionPoints);
            Assert.True(battle.endTurnButton.interactable);
            Assert.Contains("screen: none", Play.Show());
            Assert.Equal(0, Debug.Errors);
        }
    }
}
