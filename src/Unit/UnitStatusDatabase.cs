/*
 * Asset listing every status asset. Its static lookups go through GameController.i rather than
 * Databases.instance. GetElementByName compares Name exactly and returns the first match, or null
 * when none matches.
 */
using Assets.Scripts.Controllers;
using Assets.Scripts.Extensions;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


namespace Assets.Scripts.Unit
{
    [System.Serializable]
    [CreateAssetMenu(fileName = "Novo Database de UnitStatus", menuName = "Database/Unit Status")]
    public class UnitStatusDatabase : ScriptableObject
    {
        public List<UnitStatus> allunitstatus;

        public static List<UnitStatus> GetAll()
        {
            return GameController.i.unitStatusDatabase.allunitstatus;
        }

        public static UnitStatus GetRandomElement()
        {
            return GameController.i.unitStatusDatabase.allunitstatus.Random();
        }

        public static UnitStatus GetElementByName(string name)
        {
            return GameController.i.unitStatusDatabase.allunitstatus.FirstOrDefault(p => p.Name == name);
        }
    }

}
