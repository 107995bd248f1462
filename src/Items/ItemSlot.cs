/*
 * One inventory position with its slot type and item; it is full whenever an item is set.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.Items
{
    [Serializable]
    public class ItemSlot
    {
        public PossibleSlots Slot;
        public ItemModel itemModel;
        public int space;

        public bool IsFull => itemModel != null;
    }
}
