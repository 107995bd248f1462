/*
 * Shows one distinct card in a pile list, with how many copies of it the chosen pile holds, its
 * name in the current language, its artwork and its color tint. Create instantiates the "CardCell"
 * prefab and sets the model, scroll view and pile. Start and every LateUpdate then re-read that
 * pile through UpdateCard, so the count follows pile changes without any events. Pointer presses
 * open a card pop-up and pass drag events on to the enclosing scroll view.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using Assets.Scripts.InputFeatures;
using TMPro;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Assets.Scripts.Unit;
using System;
using Assets.Scripts.UI;
using Assets.Scripts.Controllers;

namespace Assets.Scripts.Cards {
    public class CardCellView : DraggableObject {
        public CardModel cardModel;
        [SerializeField] TextMeshProUGUI countTMP;
        [SerializeField] TextMeshProUGUI countOutlineTMP;
        [SerializeField] TextMeshProUGUI cardNameTMP;
        [SerializeField] Image artwork;
        [SerializeField] Image bgRight;
        [SerializeField] Outline outline;

        /// <summary>
        /// Indexed by the integer value of CardModel.Color, so it needs one entry per color value
        /// in enum order, or UpdateCard throws IndexOutOfRangeException.
        /// </summary>
        [SerializeField] Color[] colors;

        [SerializeField] ScrollRect parentScrollRect;

        [SerializeField] DeckPiles pile;

        List<CardModel> deckPiles = new List<CardModel>();

        /// <summary>
        /// Without a scroll view the cell ignores drags, and without a pile argument it counts
        /// copies in the player's deck.
        /// </summary>
        public static CardCellView Create( CardModel _cardModel, Transform parentTransform, ScrollRect _parentScrollRect = null, DeckPiles _piles = DeckPiles.Deck ) {
            var cc = Instantiate( GameController.GetPrefabByName( "CardCell" ), parentTransform ).GetComponent<CardCellView>();
            cc.cardModel = _cardModel;
            cc.parentScrollRect = _parentScrollRect;
            cc.pile = _piles;
            return cc;
        }
        private void Start() {
            UpdateCard();
        }
        private void LateUpdate() {
            UpdateCard();

        }

        public void UpdateCard() {
            switch( pile ) {
                case DeckPiles.Deck:
                    deckPiles = GameController.GetPlayer.Deck;
                    break;
                case DeckPiles.DrawPile:
                    deckPiles = DeckController.i.DrawPile;
                    break;
                case DeckPiles.DiscardPile:
                    deckPiles = DeckController.i.DiscardPile;
                    break;
                default:
                    break;
            }
            // Counts the entries equal to this model under ==, so a draw pile holding the model
            // three times shows "x3", and a pile without it shows "x0".
            var id = deckPiles.Where( p => p == cardModel );
            countTMP.text = string.Format( "x{0}", id.Count() );
            countOutlineTMP.text = string.Format( "x{0}", id.Count() );
            cardNameTMP.text = ( PlayerSettingsController.language == Languages.PT_BR ? cardModel.Name : cardModel.NameEUA );
            artwork.sprite = cardModel.Artwork;
            outline.effectColor = colors[(int)cardModel.Color];
            bgRight.color = colors[(int)cardModel.Color];
        }
        /// <summary>
        /// Passing drags to the scroll view lets a drag that starts on a cell still scroll the
        /// list.
        /// </summary>
        public override void OnDrag(PointerEventData eventData) {
            if( parentScrollRect != null ) {
                parentScrollRect.OnDrag( eventData );
            }
        }
        /// <summary>
        /// Pressing shows this card's pop-up to the left and starts the scroll drag. OnPointerUp
        /// hides the pop-up and ends the drag, so the two handlers must stay paired.
        /// </summary>
        public override void OnPointerDown(PointerEventData eventData) {
            PopUpWindow.PlaceInto( this.transform, cardModel, SpawnPos.Left );
            if( parentScrollRect != null ) {
                parentScrollRect.OnBeginDrag( eventData );
            }
        }

        public override void OnPointerUp(PointerEventData eventData) {
            PopUpWindow.Hide();
            if( parentScrollRect != null ) {
                parentScrollRect.OnEndDrag( eventData );
            }
        }
    }

    /// <summary>
    /// Per-color sprite set, found by GameController.GetCardColorView through its Color field.
    /// </summary>
    [System.Serializable]
    public class CardColorView {
        public CardColor Color;
        public Sprite BackGround;
        public Sprite Border;
        public Sprite ActionBorder;
    }
}
