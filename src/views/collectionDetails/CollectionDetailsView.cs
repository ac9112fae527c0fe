/*
 * Renders a knife details model as a sprite, a rarity image, a price, speed markers and an
 * optional skill icon, and turns button clicks into model calls. Awake wires each button once to a
 * private handler that calls the matching On...Click on the model. Render reads the model's atoms
 * and sets what is shown.
 */
using CodeWriter.Extensions;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.game.views.collectionDetails
{
    public sealed class CollectionDetailsView : UIAnimatedView<ICollectionDetailsModel>
    {
        public GameObject m_activeGroup;
        public GameObject m_buyGroup;
        public GameObject m_useGroup;
        public Button m_prevButton;
        public Button m_nextButton;
        public Button m_closeButton;
        public Button m_buyButton;
        public Button m_useButton;
        public TMP_Text m_priceText;
        public Image m_knifeImage;
        public ImageSet m_rarityImageSet;
        public GameObject[] m_speeds;

        [Header("Skill")]
        public GameObject m_skillRoot;
        public Image m_skillImage;
        public Button m_skillButton;

        protected override void Awake()
        {
            base.Awake();

            m_prevButton.onClick.AddListener(PrevClick);
            m_nextButton.onClick.AddListener(NextClick);
            m_closeButton.onClick.AddListener(CloseClick);
            m_buyButton.onClick.AddListener(BuyClick);
            // The use button maps to selecting the knife.
            m_useButton.onClick.AddListener(SelectClick);
            m_skillButton.onClick.AddListener(OnSkillClick);
        }

        protected override void Render()
        {
            m_rarityImageSet.SetImage(model.knifeRarity.value);
            m_knifeImage.sprite = model.knifeSprite.value;
            m_prevButton.interactable = !model.isFirst.value;
            m_nextButton.interactable = !model.isLast.value;
            var revealed = model.revealed.value;
            var selected = model.selected.value;
            // The three groups never show together: revealed and selected shows the active group,
            // revealed but not selected shows the use group, and unrevealed shows the buy group
            // whatever selected is.
            m_activeGroup.SetActive(revealed && selected);
            m_useGroup.SetActive(revealed && !selected);
            m_buyGroup.SetActive(!revealed);

            // The price text is refreshed only while the buy group is shown.
            if (!revealed)
            {
                m_priceText.text = model.price.value;
            }

            var speeds = model.speeds.value;
            // The loop runs over m_speeds, so the model's array needs at least that many entries;
            // any extra entries are ignored.
            for (var i = 0; i < m_speeds.Length; i++)
            {
                m_speeds[i].SetActive(speeds[i]);
            }

            var skillIcon = model.skillIcon.value;
            // The skill root and image are optional, and the root shows only when there is an
            // icon.
            if (m_skillRoot) m_skillRoot.SetActive(skillIcon != null);
            if (m_skillImage) m_skillImage.sprite = skillIcon;
        }

        private void SelectClick()
        {
            model.OnSelectClick();
        }

        private void BuyClick()
        {
            model.OnBuyClick();
        }

        private void CloseClick()
        {
            model.OnCloseClick();
        }

        private void PrevClick()
        {
            model.OnPrevClick();
        }

        private void NextClick()
        {
            model.OnNextClick();
        }

        private void OnSkillClick()
        {
            model.OnSkillClick();
        }
    }
}
