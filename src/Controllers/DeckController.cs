/*
 * Manages the cards for a battle: the player's permanent Deck list, and a DrawPile and DiscardPile
 * that are refilled from it for each battle. StartDrawPile copies and shuffles the deck.
 * DrawCardModel takes cards from the top and reshuffles the discards back in when the draw pile
 * runs out. The Add/RemoveFromDeck overloads change only the permanent deck.
 */
using Assets.Scripts.Cards;
using Assets.Scripts.Extensions;
using Assets.Scripts.Unit.Player;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Controllers
{
	public class DeckController : MonoBehaviour
	{
		private PlayerModel Player
		{
			get
            {
                return GameController.GetPlayer;
            }
		}
		public List<CardModel> DrawPile = new List<CardModel>();
		public List<CardModel> DiscardPile = new List<CardModel>();
        public List<CardModel> Deck 
		{
			get
            {
                return Player.Deck;
            }
		}

		public TextMeshProUGUI drawPileCountTMP, discardPileCountTMP;

		public static DeckController i
        {
			get
            {
                return GameController.i.deckController;
            }
		}

		void Update()
		{
			// Refreshes both pile counters every frame.
			drawPileCountTMP.text = DrawPile.Count().ToString();
			discardPileCountTMP.text = DiscardPile.Count().ToString();
		}

        public int TotalCardsInPiles => DrawPile.Count + DiscardPile.Count;


        #region Draw Pile

        public static void StartDrawPile()
		{
			i.DrawPile.Clear();
			i.DiscardPile.Clear();
			// The pile gets a copy of the list of card references, so drawing from it does not
			// remove cards from the deck.
			i.DrawPile.AddRange(i.Deck);
            i.DrawPile.Shuffle();
		}

		public static void AddToDrawPile(CardModel cardModel)
        {
			i.DrawPile.Add(cardModel);
			// A card added this way ends up in a random position, unlike AddToTopOfDrawPile.
			i.DrawPile.Shuffle();
        }

        public static void AddToTopOfDrawPile(CardModel cardModel)
        {
            i.DrawPile.Insert(0, cardModel);
        }

		public static CardModel DrawCardModel()
		{
            // Returns null only when both piles are empty.
            if (i.TotalCardsInPiles < 1)
                return null;

            // When the draw pile is empty, the discard pile is moved into it and shuffled before
            // drawing.
            if(i.DrawPile.Count < 1)
			{
                i.DrawPile.AddRange(i.DiscardPile);
				i.DiscardPile.Clear();
				i.DrawPile.Shuffle();
			}

			CardModel cardModel = i.DrawPile[0];
			i.DrawPile.RemoveAt(0);
			return cardModel;
		}
		#endregion

		#region Add/Remove Deck
		public static void AddToDeck(CardModel cardModel)
        {
			GameController.GetPlayer.Deck.Add(cardModel);
        }
        public static void AddToDeck(CardModel[] cardModels)
        {
            GameController.GetPlayer.Deck.AddRange(cardModels);
        }
        public static void AddToDeck(CardModel[][] cardModels)
        {
            foreach(CardModel[] array in cardModels)
            {
                GameController.GetPlayer.Deck.AddRange(array);
            }
        }

        public static void RemoveFromDeck(CardModel cardModel)
        {
            // List.Remove deletes only the first matching copy, so removing a card listed twice
            // leaves one copy in the deck.
            GameController.GetPlayer.Deck.Remove(cardModel);
        }
        public static void RemoveFromDeck(CardModel[] cardModels)
        {
            foreach (CardModel cartaModel in cardModels)
            {
                GameController.GetPlayer.Deck.Remove(cartaModel);
            }
        }
        public static void RemoveFromDeck(CardModel[][] cardModels)
        {
            foreach (CardModel[] array in cardModels)
            {
                foreach (CardModel cartaModel in array)
                {
                    GameController.GetPlayer.Deck.Remove(cartaModel);
                }
            }
        }
        #endregion
    }
}
