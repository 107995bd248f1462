/*
 * Base asset type holding a unit's starting health, maximum health, block and attack, plus a list
 * of extra statuses.
 */
using System.Collections.Generic;
using UnityEngine;


namespace Assets.Scripts.Unit
{
    [System.Serializable]
    [SerializeField]
    public class UnitModel : ScriptableObject
    {
        [Header("Unit Model")]
        public int health;
        public int maxHealth;
        public int block;
        public int attack;
        [Header("Extra Stats")]
        public List<UnitStatus> status;
    }
}
