/*
 * Maps a unit's statuses onto a fixed pool of icon objects. Objects stay active only for statuses
 * that exist, and the rest are deactivated.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Assets.Scripts.Unit
{
    public class UnitStatusManager : MonoBehaviour
    {
 
        [SerializeField]
        List<UnitStatusObject> objects = new List<UnitStatusObject>();
        [SerializeField]
        List<UnitStatus> statuses = new List<UnitStatus>();

        public void Initialize(List<UnitStatus> _statuses)
        {
            statuses.Clear();
            // Keeps only icon-bearing statuses, without repeats, in the order they first appear.
            // Statuses beyond the number of objects get no icon.
            statuses.AddRange(_statuses.Where(p => p.ShowIcon).Distinct());

            for (int i = 0; i < objects.Count; i++)
            {
                if (i < statuses.Count())
                {
                    objects[i].statusModel = statuses[i];
                    // The amount is the number of same-named entries in the input times the
                    // database entry's Amount. Three copies of a status whose database Amount is 2
                    // show 6. The name must exist in the database.
                    objects[i].amount = _statuses.Where(p => p.Name == statuses[i].Name).Count() * UnitStatusDatabase.GetElementByName(statuses[i].Name).Amount;
                    objects[i].gameObject.SetActive(true);
                }
                else
                {
                    objects[i].gameObject.SetActive(false);
                }
            }
        }
    }
}
