/*
 * One cell of the roulette roller. position maps to the anchored y, and height reads the rect's
 * height; the roller uses both to stack cells. Render picks the layout from the type string: a
 * knife shows its sprite on a rarity background, while gold and ticket show an amount text with
 * the matching icon on the default background. RouletteRollerItemModel is the plain atom holder
 * for these values.
 */
using Assets.utils;
using CodeWriter.Async;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.game.views.roulette
{
    public sealed class RouletteRollerItemView : UIView<IRouletteRollerItemModel>
    {
        public TMP_Text m_amountText;
        public Image m_knifeImage;
        public Image m_goldImage;
        public Image m_ticketImage;
        public ImageSet m_backgroundImageSet;

        public float position
        {
            get
            {
                return rectTransform.anchoredPosition.y;
            }

            set
            {
                // Assigning replaces the whole anchored position, so x is always reset to 0.
                rectTransform.anchoredPosition = Vector2.up * value;
            }
        }

        public float height
        {
            get
            {
                return rectTransform.sizeDelta.y;
            }
        }

        protected override void Render()
        {
            string type = model.type.value;

            // Only "knife", "gold" and "ticket" are recognised. Any other type hides all four
            // elements and leaves the background, sprite and text as they were.
            bool isKnife = type == "knife";
            bool isGold = type == "gold";
            bool isTicket = type == "ticket";
            bool isAmount = isGold || isTicket;

            m_knifeImage.gameObject.SetActive(isKnife);
            m_amountText.gameObject.SetActive(isAmount);
            m_goldImage.gameObject.SetActive(isGold);
            m_ticketImage.gameObject.SetActive(isTicket);

            if (isKnife)
            {
                // The rarity string is used directly as the ImageSet key for the background.
                m_backgroundImageSet.SetImage(model.knifeRarity.value);
                m_knifeImage.sprite = model.knifeSprite.value;
            }
            else if (isAmount)
            {
                m_backgroundImageSet.SetImage("default");
                m_amountText.text = model.amount.value;
            }
        }
    }

    public class RouletteRollerItemModel : IRouletteRollerItemModel
    {
        public IAtom<string> amount { get; set; }
        public IAtom<string> knifeRarity { get; set; }
        public IAtom<Sprite> knifeSprite { get; set; }
        public IAtom<string> type { get; set; }
    }
}
