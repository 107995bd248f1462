/*
 * Holds every combo asset and answers lookups against the shared database instance, either by
 * asset name or by which combos a set of equipped items fulfils.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

namespace Assets.Scripts.Items
{
    [System.Serializable]
    [CreateAssetMenu(fileName = "Novo Banco de dados de Combinação", menuName = "Item/Banco de dados de Combinação")]
    public class ItemCombosDatabase : UnityEngine.ScriptableObject
    {
        public List<ItemCombos> allCombos;
        public static ItemCombos GetElementByName(string name)
        {
            // Matches the Unity asset name, not displayName, and returns null when nothing
            // matches.
            return Databases.instance.ItemCombosDatabase.allCombos.FirstOrDefault(p => p.name == name);
        }

        public static List<ItemCombos> GetCurrentCombos(List<ItemModel> equipedItems)
        {
            var list = new List<ItemCombos>();
            var AllCombos = Databases.instance.ItemCombosDatabase.allCombos;
            for (var i = 0; i < AllCombos.Count; i++)
            {
                var howManyItemsHave = equipedItems.Where(p => AllCombos[i].requiredItems.Contains(p)).ToList();
                // Each required item must be equipped at least as many times as it is listed. For
                // required [A, A, B] and equipped [A, B], A counts 1 against 2, so the combo
                // fails. A combo with an empty requiredItems passes both checks and always
                // matches.
                if (AllCombos[i].requiredItems.All(x => equipedItems.Count(y => x == y) >= AllCombos[i].requiredItems.Count(y => x == y))
                    && howManyItemsHave.Count >= AllCombos[i].requiredItems.Count)
                {
                    list.Add(AllCombos[i]);
                }
            }
            return list;
        }
    }
}
