/*
 * Fills a scroll list with one CardCellView per distinct card of the deck, draw pile or discard
 * pile chosen by pileView, ordered by card color. It also sets a title and the pile's total size.
 * OnEnable rebuilds the list from scratch, and Update calls OnEnable again whenever NeedUpdate
 * finds that the distinct, sorted pile differs from the one shown. SetViewToDrawPile and
 * SetViewToDiscardPile only switch the field, so the shown cells change on a later Update that
 * finds a difference, or on re-enable.
 */
using Assets.Scripts.Cards;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.Scripts.Controllers {
    public class DeckInCellController : MonoBehaviour {
        [SerializeField] RectTransform rectTransform;
        [SerializeField] List<CardModel> deck;
        /// <summary>
        /// Each access builds a new list with duplicates removed and then sorted by color. A deck
        /// of A, B, A where B's color sorts lower gives [B, A].
        /// </summary>
        [SerializeField] List<CardModel> realDeck => GameController.GetPlayer.Deck.Distinct().OrderBy(p => p.Color).ToList();
        [SerializeField] List<CardModel> realDrawPile => DeckController.i.DrawPile.Distinct().OrderBy(p => p.Color).ToList();
        [SerializeField] List<CardModel> realDiscardPile => DeckController.i.DiscardPile.Distinct().OrderBy(p => p.Color).ToList();
        public DeckPiles pileView;
        [SerializeField] ScrollRect scrollRect;

        [SerializeField] TextMeshProUGUI titleTMP;
        [SerializeField] TextMeshProUGUI pileCountTMP;

        [SerializeField] List<CardCellView> cardCellObjects = new List<CardCellView>();
        List<CardModel> pile = new List<CardModel>();

        void OnEnable() {
            DestroyChildren();
            var distinctPile = new List<CardModel>();
            int _pileCount = 0;
            string pileTitle = "";
            switch (pileView) {
                case DeckPiles.Deck:
                    distinctPile = realDeck;
                    // The total counts every copy, so a pile of 5 cards with 3 distinct ones shows
                    // "x5" above 3 cells. For Deck, the total comes from DeckController while the
                    // cells come from the player's deck.
                    _pileCount = DeckController.i.Deck.Count;
                    pileTitle = "Deck";
                    break;
                case DeckPiles.DrawPile:
                    distinctPile = realDrawPile;
                    _pileCount = DeckController.i.DrawPile.Count;
                    pileTitle = PlayerSettingsController.language == Languages.PT_BR ? "Pilha de Compras" : "Draw Pile";
                    break;
                case DeckPiles.DiscardPile:
                    distinctPile = realDiscardPile;
                    _pileCount = DeckController.i.DiscardPile.Count;
                    pileTitle = PlayerSettingsController.language == Languages.PT_BR ? "Pilha de Descarte" : "Discard Pile";
                    break;
                default:
                    break;
            }
            if( pileCountTMP != null )
                pileCountTMP.text = string.Format( "x{0}", _pileCount );
            if( titleTMP != null )
                titleTMP.text = pileTitle;
            // The distinct, sorted list kept here is what NeedUpdate compares against.
            deck = distinctPile;
            if( deck.Count > 0 ) {
                SetNewCardCells();
            }
        }
        void OnDisable() {
            DestroyChildren();
        }

        void Update() {
            if( NeedUpdate() ) {
                OnEnable();
            }
        }
        /// <summary>
        /// Unity defers Destroy to the end of the frame, so childCount stays fixed while this loop
        /// walks the children by index.
        /// </summary>
        void DestroyChildren() {
            cardCellObjects.Clear();
            deck.Clear();
            UI.PopUpWindow.Hide();
            for( int i = 0 ; i < rectTransform.childCount ; i++ ) {
                Destroy( rectTransform.GetChild( i ).gameObject );
            }
        }
        void SetNewCardCells() {
            for( int i = 0 ; i < deck.Count ; i++ ) {
                cardCellObjects.Add( CardCellView.Create( deck[i], rectTransform, scrollRect, pileView ) );
            }

        }
        bool NeedUpdate() {
            switch( pileView ) {
                case DeckPiles.Deck:
                    pile = realDeck;
                    break;
                case DeckPiles.DrawPile:
                    pile = realDrawPile;
                    break;
                case DeckPiles.DiscardPile:
                    pile = realDiscardPile;
                    break;
                default:
                    break;
            }

            // The check compares by position, so a change in order, in list length or in which
            // cards appear triggers a rebuild. A change only in the number of copies of a card
            // already shown does not, since each cell refreshes its own count.
            if( deck.Count != pile.Count ) return true;

            for( int i = 0 ; i < pile.Count ; i++ ) if( deck[i] != pile[i] ) return true;

            return false;
        }

        public void SetViewToDrawPile() {
            pileView = DeckPiles.DrawPile;
        }
        public void SetViewToDiscardPile() {
            pileView = DeckPiles.DiscardPile;
        }
    }
}
