/*
 * Asset that lists every player class model. Its static helpers reach the instance registered on
 * Databases, not the asset they are called through.
 */
using Assets.Scripts.Cards;
using Assets.Scripts.Items;
using Assets.Scripts.Controllers;
using Assets.Scripts.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


namespace Assets.Scripts.Unit.Player
{
    [Serializable]
    [CreateAssetMenu(fileName = "Nova Database de Classes", menuName = "Player/Classes Database")]
    public class PlayerClassesDatabase : ScriptableObject
    {
        public List<PlayerModel> allPlayerModels;

        public static List<PlayerModel> GetAll()
        {
            return Databases.instance.playerClassesDatabase.allPlayerModels;
        }

        public static PlayerModel GetRandomElement()
        {
            // Skips any model whose asset name contains "Template", so templates never come up as
            // random picks. Random comes from the project's extension methods.
            return Databases.instance.playerClassesDatabase.allPlayerModels.Where(p => !p.name.Contains("Template")).ToList().Random();
        }

        public static PlayerModel GetByName(string name)
        {
            // Matches by substring and returns the first hit in list order, or null if none
            // matches. Unlike GetRandomElement, this method does not exclude templates.
            return Databases.instance.playerClassesDatabase.allPlayerModels.FirstOrDefault(p => p.name.Contains(name));
        }

    }

}
