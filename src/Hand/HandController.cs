/*
 * Manages the player's hand: its size limits, drawing cards from the deck into the hand, sliding
 * the hand on or off screen and discarding it. Most members are static and reach the single
 * instance through GameController.GetHandController, so that controller must exist. Drawn cards
 * are spawned as children of Hand, and the hand limit counts those children. DiscardHand raises
 * HandObject.DiscardingHand for the whole discard and first waits for any card still being played.
 */
using Assets.Scripts.Cards;
using Assets.Scripts.Controllers;
using Assets.Scripts.Unit;
using Assets.Scripts.UI;
using DG.Tweening;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;

namespace Assets.Scripts.Hand
{
    public class HandController : MonoBehaviour
    {
        public HandObject Hand;
        public int maxCards = 7;
        public int iniHand = 4;
        public int drawPerTurn = 2;
        public static CardObject ActiveCard;
        public Vector2 HidePos;
        public Vector2 ShowPos;

        //properties
        public static float ActiveCardPosY
        {
            get => GameController.GetHandController.Hand.ActiveCardPosY;
        }
        public float movementDuration { get => Hand.cardMovementDuration; }
        public static int MaxCards
        {
            get => GameController.GetHandController.maxCards;
        }
        public static int IniHand
        {
            get
            {
                int passiveHand = 0;
                if (GameController.GetPlayer.status.Contains(UnitStatusDatabase.GetElementByName("INIDRAW")))
                {
                    // Adds one for each status whose name contains INIDRAW, and the block below
                    // adds one for each DRAWPTURN status; for example, iniHand 4 with one of each
                    // gives 6.
                    passiveHand += GameController.GetPlayer.status.Where(p => p.name.Contains("INIDRAW")).Count();
                }
                if (GameController.GetPlayer.status.Contains(UnitStatusDatabase.GetElementByName("DRAWPTURN")))
                {
                    passiveHand += GameController.GetPlayer.status.Where(p => p.name.Contains("DRAWPTURN")).Count();
                }
                return GameController.GetHandController.iniHand + passiveHand;
            }
        }
        public static int DrawPerTurn
        {
            get
            {
                int passiveDraw = 0;
                if (GameController.GetPlayer.status.Contains(UnitStatusDatabase.GetElementByName("DRAWPTURN")))
                {
                    // Each status whose name contains DRAWPTURN adds one draw; for example,
                    // drawPerTurn 2 with two such statuses gives 4.
                    passiveDraw += GameController.GetPlayer.status.Where(p => p.name.Contains("DRAWPTURN")).Count();
                }
                return GameController.GetHandController.drawPerTurn + passiveDraw;
            }
        }

        void Start()
        {
            // The flag is static, so Start clears any value left over from earlier use.
            HandObject.DiscardingHand = false;
        }

        public async Task DrawCardFromDrawPile()
        {
            // The hand's children count as cards, so a hand of 7 with maxCards 7 stops here.
            if (Hand.transform.childCount >= MaxCards) return;

            CardModel toDraw = DeckController.DrawCardModel();

            if (toDraw == null) return;
            CardObject.NewCardGameObject(toDraw, Hand.transform, Hand.spawnCardPosition, .1f);
            // Waits half the movement duration in milliseconds, so consecutive draws are spaced
            // out; for example, 0.4 s gives 200 ms.
            await Task.Delay((int)(GameController.GetHandController.movementDuration * 500));
        }

        public async Task DrawCardFromDrawPile(int count)
        {
            // Draws run one after another and each one rechecks the limit, so 3 draws into a hand
            // of 6 with a max of 7 add only one card.
            for (int i = 0; i < count; i++)
            {
                await DrawCardFromDrawPile();
            }
        }

        public static void ReorderHand()
        {
            HandObject.forceReorder = true;
        }

        public static void HandVisibility(bool IsVisible)
        {
            HandController c = GameController.GetHandController;
            RectTransform rect = c.Hand.GetComponent<RectTransform>();
            var pos = IsVisible ? c.ShowPos : c.HidePos;
            rect.DOAnchorPos(pos, c.movementDuration);
        }

        public static async Task DiscardHand()
        {
            PopUpWindow.Hide();
            HandController c = GameController.GetHandController;
            HandObject.DiscardingHand = true;
            // A card still being played leaves the hand by itself, so the rest is discarded after
            // it has resolved.
            while (CardController.UsingCard) await Task.Yield();
            await c.Hand.DiscardAllHand();
            HandObject.DiscardingHand = false;
        }
    }
}
