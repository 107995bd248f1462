/*
 * Asset for one enemy group: its enemies, gold reward and the inclusive room range iniGroupLevel
 * to endGroupLevel that EnemyGroupDatabase filters on.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Unit.Enemy
{
    [Serializable, CreateAssetMenu(fileName = "Novo Grupo de Inimigos", menuName = "Inimigo/Grupo de Inimigos")]
    public class EnemyGroupModel : ScriptableObject
    {
        public List<EnemyModel> enemies;
        public int goldReward;
        [Range(0, 15)] public int iniGroupLevel;
        [Range(0, 15)] public int endGroupLevel;
        [Range(0, 15)] public int groupLevel;
    }
}
