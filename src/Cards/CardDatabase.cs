/*
 * Stores every card model in a ScriptableObject asset, reached through the GameController
 * instance, and returns the whole list or one random pick from it.
 */
using System.Collections.Generic;
using Assets.Scripts.Controllers;
using Assets.Scripts.Extensions;
using UnityEngine;

namespace Assets.Scripts.Cards {
    [System.Serializable]
    [CreateAssetMenu(fileName = "Novo Database de Cartas", menuName = "Database/Cards")]
    public class CardDatabase : ScriptableObject {
        public List<CardModel> allCardModels;

        public static List<CardModel> GetAll() {
            return GameController.i.cardDatabase.allCardModels;
        }

        public static CardModel GetRandomElement() {
            return GameController.i.cardDatabase.allCardModels.Random();
        }
    }
}
