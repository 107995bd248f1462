/*
 * Lays out the cards that are children of this object in a centred horizontal row, and animates
 * cards off to the discard or draw position. Update reruns the layout only when the child count
 * differs from the cached handSize. A set forceReorder invalidates that cache so the layout reruns
 * on the next frame. The layout also rebuilds cardsInHand in child order, which DiscardAllHand
 * then walks.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using DG.Tweening;
using TMPro;
using UnityEngine;
using Assets.Scripts.Cards;
using Assets.Scripts.Controllers;

namespace Assets.Scripts.Hand
{
    public class HandObject : MonoBehaviour
    {
        [SerializeField] private int MaxHandWidth = 140;
        [SerializeField] private int CardWidth = 32;
        [SerializeField] private int Spacing = 10;
        [SerializeField] private int MinAmountFixedSpacing = 6;
        [SerializeField] private int MinSpacing = 10;
        public Vector2 spawnCardPosition = new Vector2(-193, -14);
        public Vector2 discardCardPosition = new Vector2(-193, -14);
        public float ActiveCardPosY = 12;
        public RectTransform discardPileObject;
        public RectTransform handRT;
        public List<CardObject> cardsInHand = new List<CardObject>();
        public float cardMovementDuration = 10;
        public int handSize;
        public static bool forceReorder;
        public static bool DiscardingHand;

        private float CalcHandWidth(int quantityOfCards)
        {
            // Total row width. It reads the current Spacing, so RearrangeCards sets Spacing before
            // calling this.
            int width = quantityOfCards * CardWidth;
            int spacingTotal = (quantityOfCards - 1) * Spacing;

            return width + spacingTotal;
        }

        private void Update()
        {
            RearrangeCards();

            if (forceReorder)
            {
                // -10 never equals a child count, so the next frame's RearrangeCards runs. It is
                // set after this frame's call has already happened.
                handSize = -10;
            }

            forceReorder = false;
        }

        public void RearrangeCards()
        {
            if (handSize == gameObject.transform.childCount)
            {
                return;
            }

            handSize = gameObject.transform.childCount;

            if (handSize == 0)
            {
                cardsInHand.Clear();
                return;
            }

            // From MinAmountFixedSpacing cards on, spacing shrinks so the card centres span
            // MaxHandWidth. With the defaults and 8 cards, 140/7 - 32 = -12, so the cards overlap.
            Spacing = handSize < MinAmountFixedSpacing
                ? MinSpacing
                : (MaxHandWidth / (handSize - 1)) - CardWidth;

            float handWidth = CalcHandWidth(gameObject.transform.childCount);
            int halfHandWidth = (int)handWidth / 2;

            cardsInHand.Clear();

            // Left card centre. For 8 cards the width is 8*32 + 7*(-12) = 172, giving 16 - 86 =
            // -70, and each later card steps right by 20, up to 70.
            int xPos = CardWidth / 2 + (halfHandWidth * -1);
            for (int i = 0; i < gameObject.transform.childCount; i++)
            {
                RectTransform rt = gameObject.transform.GetChild(i).GetComponent<RectTransform>();
                CardObject cardObject = gameObject.transform.GetChild(i).GetComponent<CardObject>();
                cardsInHand.Add(cardObject);

                int xPosCard = xPos + (CardWidth * i) + (Spacing * i);
                int yPos = 0;

                Vector2 newPos = new Vector2(xPosCard, yPos);

                Vector2 distance = rt.anchoredPosition - newPos;

                int error = 4;

                // The card being hovered or held keeps its own position and scale.
                if (CardController.ActiveCard != cardObject && GameController.ActiveHoldingCard != cardObject)
                {
                    // A card sitting about ActiveCardPosY above its slot, within 4 units, snaps
                    // straight back instead of tweening.
                    if (distance.y <= ActiveCardPosY + error && distance.y >= ActiveCardPosY - error && distance.x <= error && distance.x >= -error)
                    {
                        rt.anchoredPosition = newPos;
                    }
                    else
                    {
                        DOTweenModuleUI.DOAnchorPos(rt, newPos, cardMovementDuration);
                    }
                    rt.DOScale(1, cardMovementDuration * .75f);
                }
            }
        }

        public async Task DiscardAllHand()
        {
            // Yields first, then recounts the children so that an empty hand returns before any
            // animation.
            await Task.Yield();
            handSize = gameObject.transform.childCount;
            if (handSize == 0) return;
            for (int i = 0; i < cardsInHand.Count; i++)
            {
                RectTransform cardRT = cardsInHand[i].gameObject.GetComponent<RectTransform>();
                // Cards leave one after another, each move awaited, and are added to the discard
                // pile in hand order. None is destroyed until all have moved.
                await DiscardCard(cardRT);
                GameController.i.deckController.DiscardPile.Add(cardsInHand[i].Card);
            }
            for (int i = 0; i < cardsInHand.Count; i++)
            {
                Destroy(cardsInHand[i].gameObject);
            }
        }

        public async Task DiscardCard(RectTransform cardRT, bool toDrawPile = false)
        {
            // The shrink runs over the full duration, but only the move, which takes half as long,
            // is awaited.
            cardRT.DOScale(0, cardMovementDuration);
            await cardRT.DOAnchorPos(toDrawPile ? spawnCardPosition : discardCardPosition, cardMovementDuration / 2).AsyncWaitForCompletion();
        }
    }


}
