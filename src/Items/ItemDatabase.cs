/*
 * An item registry reached through GameController.i.itemDatabase. Its static helpers return the
 * whole list, a random element through the Random extension, or the first item with a given Name.
 */
using System.Collections.Generic;
using Assets.Scripts.Controllers;
using Assets.Scripts.Extensions;
using UnityEngine;
using System.Linq;

namespace Assets.Scripts.Items
{
    [System.Serializable]
    [CreateAssetMenu(fileName = "Novo Database de Itens", menuName = "Database/Items")]
    public class ItemDatabase : UnityEngine.ScriptableObject
    {
        public List<ItemModel> allItemModels;

        public static List<ItemModel> GetAll()
        {
            return GameController.i.itemDatabase.allItemModels;
        }

        public static ItemModel GetRandomElement()
        {
            return GameController.i.itemDatabase.allItemModels.Random();
        }

        public static ItemModel GetElementByName(string name)
        {
            // Compares the item's Name field, not its asset name, and returns null when no item
            // matches.
            return GameController.i.itemDatabase.allItemModels.FirstOrDefault(p => p.Name == name);
        }
    }
}
