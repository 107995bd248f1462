/*
 * A serializable container holding the list of ItemTypeSlot entries.
 */
using System.Collections.Generic;

namespace Assets.Scripts.Items
{
    [System.Serializable]
    public class ItemController
    {
        public List<ItemTypeSlot> typeSlotsSprites;
    }
}
