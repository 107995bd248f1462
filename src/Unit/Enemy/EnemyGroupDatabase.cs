/*
 * Static access to the enemy group assets in the database referenced by GameController.i, either
 * as the whole list or passed to the Random extension.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Controllers;
using Assets.Scripts.Extensions;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Assets.Scripts.Unit.Enemy
{
    [Serializable, CreateAssetMenu(fileName = "Novo Database de Grupo de Inimigos", menuName = "Database/Grupo de inimigos")]
    public class EnemyGroupDatabase : ScriptableObject
    {
        public List<EnemyGroupModel> allEnemyGroupModels;

        public static List<EnemyGroupModel> GetAll()
        {
            return GameController.i.enemyGroupDatabase.allEnemyGroupModels;
        }

        public static EnemyGroupModel GetRandomElement()
        {
            return GameController.i.enemyGroupDatabase.allEnemyGroupModels.Random();
        }

        public static EnemyGroupModel GetRandomElementByLevel()
        {
            // Keeps groups whose inclusive iniGroupLevel to endGroupLevel range holds the player's
            // float Room. With Room 3, a group spanning 2 to 3 stays and one spanning 4 to 6 is
            // dropped.
            return GameController.i
            .enemyGroupDatabase.allEnemyGroupModels.Where(p =>
            p.iniGroupLevel <= 
            GameController.GetPlayer.Room && 
            p.endGroupLevel >= 
            GameController.GetPlayer.Room).ToList().Random();
        }
    }
}
