/*
 * Runs one shared tooltip window through the static field i. Each PlaceInto overload reparents
 * that window under a UI element, fills its name, description, card preview or item icons, and
 * calls Show to anchor it beside the element and activate it. Hide detaches it back to the root,
 * drops the card preview and any extra window, and turns the name and description areas back on.
 * The card preview lives in the static spawnedObject, so only one exists at a time.
 */
using Assets.Scripts.Cards;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

namespace Assets.Scripts.UI
{
    public class PopUpWindow : MonoBehaviour
    {
        /// <summary>
        /// Every static method works on this instance, so nothing may be placed before a window's
        /// Start has run.
        /// </summary>
        public static PopUpWindow i;
        /// <summary>
        /// A second window's Start stores it here instead of replacing i; Hide destroys it.
        /// </summary>
        public static PopUpWindow tempInstance;
        private static GameObject spawnedObject;

        private RectTransform rectTransform;

        [Header("Nome")]
        [SerializeField] private GameObject nameAreaGameObject;
        [SerializeField] private TextMeshProUGUI nameTMP;

        [Header("Descrição")]
        [SerializeField] private GameObject descAreaGameObject;
        [SerializeField] private GameObject iconPlusDescGameObject;
        [SerializeField] private Image descAreaBG;
        [SerializeField] private TextMeshProUGUI descTextTMP;

        [Header("Misc")]
        [SerializeField] private LayoutElement layoutElement;
        [SerializeField] private Sprite baseWindow;
        [SerializeField] private Sprite middleWindow;
        [SerializeField] private Color colorText;
        [SerializeField] private float spacing;

        [SerializeField] private GameObject itemsParent;
        [SerializeField] private Image[] items;

        #region Init
        private void Start()
        {
            if (i == null)
                i = this;
            else
                tempInstance = this;

            rectTransform = GetComponent<RectTransform>();

            descTextTMP.color = colorText;
        }
        #endregion

        #region Place and show

        /// <summary>
        /// Shows plain text with an optional title; a title switches the background to the middle
        /// sprite, and no title uses the base sprite with the name area hidden.
        /// </summary>
        public static void PlaceInto(Transform parentTransform, string descResult, string name = null, SpawnPos spawnPos = SpawnPos.Up)
        {
            //Parenting
            i.rectTransform.SetParent(parentTransform);
            // Disabled here but enabled by the card-only and item overloads; the text-only
            // overload leaves it as the last call set it.
            i.layoutElement.enabled = false;

            //Título [Name]
            if (!string.IsNullOrEmpty(name))
            {
                i.nameTMP.text = name;
                i.descAreaBG.sprite = i.middleWindow;
                i.nameAreaGameObject.SetActive(true);
            }
            else
            {
                i.nameAreaGameObject.SetActive(false);
                i.descAreaBG.sprite = i.baseWindow;
            }

            //Description
            i.descTextTMP.text = descResult;

            Show(parentTransform, spawnPos);
        }

        public static void PlaceInto(Transform parentTransform, CardModel cardModel, string descResult, string name = null, SpawnPos spawnPos = SpawnPos.Up)
        {
            //Parenting
            i.rectTransform.SetParent(parentTransform);
            i.layoutElement.enabled = false;



            //Título [Name]
            i.nameTMP.text = name;
            i.nameAreaGameObject.SetActive(!string.IsNullOrEmpty(name));
            i.descAreaBG.sprite = (string.IsNullOrEmpty(name)) ? i.baseWindow : i.middleWindow;

            //Description
            i.descTextTMP.text = descResult;


            // Replaces any earlier preview, so repeated hovers never stack cards.
            if (spawnedObject != null)
                Destroy(spawnedObject);
            spawnedObject = CardObject.NewCardGameObject(cardModel, i.transform, Vector2.zero);
            // This sets the world position to the origin, after the card was created under the
            // window.
            spawnedObject.transform.position = Vector3.zero;

            Show(parentTransform, spawnPos);
        }


        public static void PlaceInto(Transform parentTransform, CardModel cardModel, SpawnPos spawnPos = SpawnPos.Up)
        {
            //Parenting
			i.rectTransform.SetParent(parentTransform);
			i.layoutElement.enabled = true;


			// Portuguese uses the card's Name, any other language NameEUA.
			var name = (PlayerSettingsController.language == Languages.PT_BR) ? cardModel.Name : cardModel.NameEUA;
            var descResult = CardObject.ShowBasePopUpInfo(cardModel);


            //Título [Name]
            if (!string.IsNullOrEmpty(name))
			{
				i.nameTMP.text = name;
				i.descAreaBG.sprite = i.middleWindow;
				i.nameAreaGameObject.SetActive(true);
			}
			else
			{
				i.nameAreaGameObject.SetActive(false);
				i.descAreaBG.sprite = i.baseWindow;
			}

            //Description
            i.descTextTMP.text = descResult;

			// The name area shows only with a name, as the branch above set it.
			i.nameAreaGameObject.SetActive(!string.IsNullOrEmpty(name));
			i.descAreaGameObject.SetActive(true);

			if (spawnedObject != null)
				Destroy(spawnedObject);
			spawnedObject = CardObject.NewCardGameObject(cardModel, i.transform, Vector2.zero);
			spawnedObject.transform.position = Vector3.zero;

			Show(parentTransform, spawnPos);
		}

        public static void PlaceInto(Transform parentTransform, string descText)
        {
            //Parenting
            i.rectTransform.SetParent(parentTransform);

            //Body
            i.descAreaBG.sprite = i.baseWindow;

            //Nome area
            i.nameAreaGameObject.SetActive(false);
            //Description
            i.descTextTMP.text = descText;
            // This overload takes no spawnPos, so the window always goes above the parent.
            i.descTextTMP.gameObject.SetActive(true);

            Show(parentTransform);
        }

        public static void PlaceInto(Transform parentTransform, Sprite[] itemSprites, string descText = null, SpawnPos spawnPos = SpawnPos.Up)
        {
            //Parenting
            i.rectTransform.SetParent(parentTransform);
            i.layoutElement.enabled = true;

            //Items:
            for (int a = 0; a < i.items.Count(); a++)
            {
                // Slots beyond the sprites are hidden: five slots and three sprites show slots 0
                // to 2 and hide 3 and 4; sprites beyond the slot count are dropped.
                if(a < itemSprites.Count())
                {
					i.items[a].sprite = itemSprites[a];
					i.items[a].gameObject.SetActive(true);
				}
                else
				{
					i.items[a].gameObject.SetActive(false);
				}
            }

            //Title [Name]
            i.nameAreaGameObject.SetActive(false);
            //Description
            i.descTextTMP.text = descText;
			i.descAreaBG.sprite = i.baseWindow;
			i.descAreaGameObject.SetActive(true);

			// The description icon shows only when there is description text.
			Show(parentTransform, spawnPos, true, !string.IsNullOrEmpty(descText));
        }

        private static void Show(Transform parentTransform, SpawnPos spawnPos = SpawnPos.Up, bool showItems = false, bool showDescIcon = true)
        {
            i.descTextTMP.maskable = true;
            i.iconPlusDescGameObject.SetActive(showDescIcon);
            i.itemsParent.SetActive(showItems);

            //Custom Place
            var parentRect = parentTransform.GetComponent<RectTransform>();
            // The offset is the parent's size plus spacing, so the window clears the parent by
            // exactly spacing units.
            float verticalDisplacement = parentRect.rect.height + i.spacing;
            float horizontalDisplacement = parentRect.rect.width + i.spacing;

            var middleLeft      = new Vector2(0, 0.5f);
            var middleRight     = new Vector2(1, 0.5f);
            var middleTop       = new Vector2(0.5f, 0);
            var middleUp        = new Vector2(0.5f, 1);

            switch (spawnPos)
			{
                case SpawnPos.Left:
					// Anchoring and pivoting at the same edge and then shifting by the parent's
					// width puts the window's right edge spacing units left of the parent's left
					// edge; width 100 and spacing 10 shift it 110 left.
					i.rectTransform.anchorMin = i.rectTransform.anchorMax = i.rectTransform.pivot = middleRight;
					i.rectTransform.anchoredPosition = new Vector2(horizontalDisplacement * -1, 0);
                    break;
				case SpawnPos.Up:
					// Anchor and pivot at the bottom centre, lifted by height plus spacing, put
					// the window's bottom edge spacing units above the parent's top.
					i.rectTransform.anchorMin = i.rectTransform.anchorMax = i.rectTransform.pivot = middleTop;
					i.rectTransform.anchoredPosition = new Vector2(0, verticalDisplacement);
					break;
				case SpawnPos.Right:
					i.rectTransform.anchorMin = i.rectTransform.anchorMax = i.rectTransform.pivot = middleLeft;
					i.rectTransform.anchoredPosition = new Vector2(horizontalDisplacement, 0);
					break;
				case SpawnPos.Down:
					i.rectTransform.anchorMin = i.rectTransform.anchorMax = i.rectTransform.pivot = middleUp;
					i.rectTransform.anchoredPosition = new Vector2(0, verticalDisplacement * -1);
					break;
				// Unknown positions fall back to the Up placement.
				default:
					i.rectTransform.anchorMin = i.rectTransform.anchorMax = i.rectTransform.pivot = middleTop;
					i.rectTransform.anchoredPosition = new Vector2(0, verticalDisplacement);
					break;
			}




            // The text ends up not maskable, so masks on the new parent do not clip it.
            i.descTextTMP.maskable = false;

            i.gameObject.SetActive(true);
        }

        #endregion

        public static void Hide()
        {
            if (tempInstance != null)
                Destroy(tempInstance.gameObject);

            // Moving back to the root means hiding or destroying the last parent does not take the
            // window with it.
            i.rectTransform.SetParent(i.rectTransform.root);

            Destroy(spawnedObject);

            i.gameObject.SetActive(false);

            // Both areas are turned back on so the next PlaceInto starts from a full layout.
            i.nameAreaGameObject.SetActive(true);
            i.descAreaGameObject.SetActive(true);
        }
    }
}
