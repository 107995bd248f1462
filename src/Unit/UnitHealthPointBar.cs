/*
 * Draws a unit's health as a row of square images, one per point of maximum health.
 * UpdateHealthBar hides the squares beyond MHP and paints the rest as empty, filled, block or
 * incoming damage. SetGrid then lays them out according to MHP.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Unit
{
    public class UnitHealthPointBar : MonoBehaviour
    {
        [SerializeField] int smallGridSize = 3;
        [SerializeField] int bigGridSize = 5;
        [SerializeField] Image[] healthPoints;
        [SerializeField] GridLayoutGroup gridLayoutGroup;
        [SerializeField] Sprite emptyHealthSprite;
        [SerializeField] Sprite fillHealthSprite;
        [SerializeField] Sprite incomingDamageSprite;
        [SerializeField] Sprite blockSprite;

        public void UpdateHealthBar(UnitView unitView)
        {
            // Each of these lists is a range of the same array. Later sprite assignments in the
            // loop override earlier ones, so damage beats block, block beats filled, and filled
            // beats empty. Example: MHP 8, HP 6, BlockView 2, IncomingDamage 3, and both previews
            // 0. Squares 8 and up are hidden, 6–7 are empty, 0–2 are filled, and 3–5 show damage,
            // covering the block on 4–5.
            var unusedEmptyHealthSlides = healthPoints.Skip(unitView.MHP).ToList();
            var emptyHealthSlides = healthPoints.Take(unitView.MHP).ToList();
            var healthSlides = healthPoints.Take(unitView.HP + unitView.HealPreview).ToList();
            // The block squares are the last BlockView+BlockPreview of the filled ones. If that
            // sum exceeds HP+HealPreview, Skip gets a negative count and marks every filled square
            // as block.
            var blockSlides = healthSlides.Skip(unitView.HP + unitView.HealPreview -(unitView.BlockView + unitView.BlockPreview)).ToList();
            // BlockPreview is added back here, so previewed block shrinks the damage range. For
            // example, with HP 6, IncomingDamage 3 and BlockPreview 1, damage covers squares 4–5
            // only.
            var incomingDamageSlides = healthSlides.Skip(unitView.HP + unitView.HealPreview - unitView.IncomingDamage + unitView.BlockPreview).ToList();

            for (int i = 0; i < healthPoints.Length; i++)
            {
                Image currentHpImage = healthPoints[i];

                if (unusedEmptyHealthSlides.Contains(healthPoints[i]))
                {
                    currentHpImage.gameObject.SetActive(false);
                }
                else
                {
                    currentHpImage.gameObject.SetActive(true);
                }


                if (emptyHealthSlides.Contains(healthPoints[i]))
                {
                    currentHpImage.sprite = emptyHealthSprite;
                }

                if (healthSlides.Contains(healthPoints[i]))
                {
                    currentHpImage.sprite = fillHealthSprite;
                }

                if (blockSlides.Contains(healthPoints[i]))
                {
                    currentHpImage.sprite = blockSprite;
                }

                if (incomingDamageSlides.Contains(healthPoints[i]))
                {
                    currentHpImage.sprite = incomingDamageSprite;
                }

            }

            // The count passed here is min(MHP, number of squares), because Take stops at the end
            // of the array.
            SetGrid(emptyHealthSlides.Count());
        }

        /// <summary>
        /// Picks columns and cell size from the number of visible squares. More than 10 gives 10
        /// small columns; fewer than 5 gives one big column per square; 5 to 10 gives 5 big
        /// columns. Example: 4 squares get 4 columns and a left padding of 1, while 3 squares get 3
        /// columns and a padding of 0.
        /// </summary>
        private void SetGrid(int emptyHealthSize)
        {
            //caso maior que 10 diminuir os quadrados
            if (emptyHealthSize > 10)
            {
                gridLayoutGroup.constraintCount = 10;
                gridLayoutGroup.cellSize = Vector2.one * smallGridSize;
                gridLayoutGroup.padding.left = 1;
            }
            //caso menor que 5 aumentar os quadrados
            else if (emptyHealthSize < 5)
            {
                gridLayoutGroup.constraintCount = emptyHealthSize;
                gridLayoutGroup.cellSize = Vector2.one * bigGridSize;
                gridLayoutGroup.padding.left = emptyHealthSize % 2 == 0 ? 1 : 0;
            }
            //seta o originio
            else
            {
                gridLayoutGroup.constraintCount = 5;
                gridLayoutGroup.cellSize = Vector2.one * bigGridSize;
                gridLayoutGroup.padding.left = 0;
            }
        }

    }
}
