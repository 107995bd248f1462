/*
 * Draws the run's room map. Each frame it numbers the nodes and marks every BigNodeAt-th node,
 * plus the last one, as big with its icon shown. It also colours each node by whether its room is
 * passed, current or ahead of the player's Room value, and shows only the first MaxShowedRooms
 * nodes. ActiveNode floors the same Room value to index Nodes.
 */
using System.Linq;
using UnityEngine;

namespace Assets.Scripts.Map
{
    public class MapObject : UnityEngine.MonoBehaviour
    {
        /// <summary>
        /// Set in Awake, so it refers to the most recently awakened map.
        /// </summary>
        public static MapObject i;

        [Range(0, 15)]
        public int MaxRooms = 10;
        [Range(4, 15)]
        public int MaxShowedRooms = 5;
        [Range(3, 5)]
        public int BigNodeAt = 5;

        [UnityEngine.SerializeField]
        private Node[] Nodes;

        [UnityEngine.SerializeField]
        private Color nonVisitedDotColor;
        [UnityEngine.SerializeField]
        private Color nonVisitedBigDotColor;
        [UnityEngine.SerializeField]
        private Color nonVisitedContentColor;
        [UnityEngine.SerializeField]
        private Color visitedContentColor;
        [UnityEngine.SerializeField]
        private Color passedDotColor;
        [UnityEngine.SerializeField]
        private Color actualDotColor;
        [UnityEngine.SerializeField]
        private Color actualBigDotColor;
        
        public Node ActiveNode
        {
            get
            {
                // Room is floored, so Room 2.5 gives Nodes[2]. Room must stay below Nodes.Length.
                return Nodes[Mathf.FloorToInt(CurrentRoom)];
            }
        }
        public float CurrentRoom
        {
            get
            {
                return Controllers.GameController.GetPlayer.Room;
            }
        }

        void Awake()
        {
            i = this;
            SetDotColors();
        }

        private void Update()
        {
            SetDotColors();
        }

        void SetDotColors()
        {
            var showedNodes = Nodes.Take(MaxShowedRooms).ToList();
            for (var i = 0; i < Nodes.Length; i++)
            {
                // Displayed numbers are one-based.
                Nodes[i].nodeIndex = i + 1;
                // Set Big nodes
                if ((i + 1) % BigNodeAt == 0 | i == Nodes.Length - 1)
                {
                    // showIcon is only ever turned on here. Small nodes keep whatever showIcon
                    // value they already had.
                    Nodes[i].bigNode = Nodes[i].showIcon = true;
                }
                else
                {
                    Nodes[i].bigNode = false;
                }

                // Each later assignment overrides the one before it. With Room 2, nodes 0 and 1
                // get the passed colour, node 2 gets the current colour (or the big current colour
                // if it is big), and later nodes get the non-visited colour, or the big
                // non-visited colour when big. A fractional Room matches no index exactly, so no
                // node gets the current colour.
                Nodes[i].backgroundImage.color = i < CurrentRoom ? passedDotColor : nonVisitedDotColor;
                Nodes[i].backgroundImage.color = Nodes[i].bigNode && i > CurrentRoom ? nonVisitedBigDotColor : Nodes[i].backgroundImage.color;
                Nodes[i].contentColor = i > CurrentRoom ? nonVisitedContentColor : visitedContentColor;
                Nodes[i].backgroundImage.color = i == CurrentRoom ? actualDotColor : Nodes[i].backgroundImage.color;
                Nodes[i].backgroundImage.color = Nodes[i].bigNode && i == CurrentRoom ? actualBigDotColor : Nodes[i].backgroundImage.color;
                // Visibility depends only on position: a node is shown when it is among the first
                // MaxShowedRooms entries.
                Nodes[i].gameObject.SetActive(showedNodes.Contains(Nodes[i]));
            }
        }
    }
}
