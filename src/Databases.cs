/*
 * Gathers the game's data assets on one scene component and publishes the most recently awakened
 * one through a static field. Static lookups such as PlayerClassesDatabase.GetAll read their lists
 * through that field.
 */
using Assets.Scripts.Cards;
using Assets.Scripts.Items;
using Assets.Scripts.Unit;
using Assets.Scripts.Unit.Enemy;
using Assets.Scripts.Unit.Player;
using UnityEngine;

namespace Assets.Scripts
{
    public class Databases : MonoBehaviour
    {
        public static Databases instance;
        public EnemyGroupDatabase enemyGroupDatabase;
        public PlayerClassesDatabase playerClassesDatabase;
        public CardDatabase cardDatabase;
        public ItemDatabase itemDatabase;
        public ItemCombosDatabase ItemCombosDatabase;
        public UnitStatusDatabase unitStatusDatabase;

        void Awake()
        {
            instance = this;
        }
    }
}
