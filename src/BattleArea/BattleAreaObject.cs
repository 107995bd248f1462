/*
 * Reports whether GameController's held card sits higher on y than areaTransform, treating
 * anything above it as inside the area.
 */
using Assets.Scripts.Controllers;
using System;
using UnityEngine;

namespace Assets.Scripts.BattleArea {
  [Serializable]
  public class BattleAreaObject {
    public Transform areaTransform;
    public Transform gameObjectsGroupTransform;

    public bool IsCardInside() {
      var card = GameController.ActiveHoldingCard;
      if(card == null) return false;
      return card.transform.position.y > areaTransform.transform.position.y;
    }
  }
}
