/*
 * Renders one knife card: its sprite, rarity background, price, state labels, skill icon and a
 * centred row of speed icons. It also forwards select, buy and show clicks to the model. Which
 * buttons and labels appear follows from the revealed and active flags. The speed icons come from
 * a pool that is created on first activation and emptied on deactivation, so Render relies on an
 * earlier Activate.
 */
using CodeWriter.Async;
using CodeWriter.ViewFramework;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.game.views.collection
{
    public sealed class CollectionKnifeView: CollectionItemView<ICollectionKnifeViewModel>
    {
        public Vector2 size { get { return rectTransform.sizeDelta; } }
        public Image m_image;
        public ImageSet m_bgImageSet;
        
        [Header( "Speeds" )]
        public CollectionKnifeSpeedView m_speedViewPrefab;
        public RectTransform m_speedViewParent;
        public float m_speedViewPosY;
        public float m_speedsSpace;
        
        [Header( "Buttons" )]
        public Button m_selectButton;
        public Button m_buyButton;
        public Button m_showButton;

        [Header( "Texts" )]
        public TMP_Text m_price;
        public TMP_Text m_revealed;
        public GameObject m_newLabel;

        [Header( "Custom" )]
        public GameObject m_skillRoot;
        public Image m_skillImage;
        public GameObject m_lockRoot;
        
        private PooledStructViewList<CollectionKnifeSpeedView, int> m_speedViews;

        protected override void Awake()
        {
            base.Awake();
            // Buttons and several labels are optional, so one script serves card variants that
            // leave some of them out.
            if ( m_selectButton )
                m_selectButton.onClick.AddListener( OnSelectClick );
            if ( m_buyButton )
                m_buyButton.onClick.AddListener( OnBuyClick );
            if ( m_showButton )
                m_showButton.onClick.AddListener( OnShowClick );
        }

        protected override void Activate()
        {
            base.Activate();
            // The pool is created once and kept across activations; every speed value uses the
            // same prefab.
            if ( m_speedViews == null )
                m_speedViews = new PooledStructViewList<CollectionKnifeSpeedView, int>
                (
                    model => m_speedViewPrefab,
                    m_speedViewParent
                );
        }

        protected override void Deactivate()
        {
            base.Deactivate();
            m_speedViews.RemoveAll();
        }

        protected override void Render()
        {
            base.Render();
            m_image.sprite = this.model.sprite.value;
            var rarity = this.model.rarity.value;
            var rarityLocked = !this.model.revealed.value &&  !this.model.active.value;
            // A knife that is neither revealed nor active shows the grey variant of its rarity
            // background (for example, rare becomes rare_g) plus the lock overlay.
            if ( rarityLocked ) rarity += "_g";
            m_lockRoot.SetActive( rarityLocked );
            if ( m_bgImageSet )
                m_bgImageSet.SetImage( rarity );
            var revealed = this.model.revealed.value;
            var selected = this.model.active.value;
            // Price text is written only for unrevealed knives; revealed ones keep whatever text
            // was last set.
            if(!revealed)
                m_price.text = this.model.price.value;
            if ( m_revealed )
                m_revealed.gameObject.SetActive( revealed && (selected || (m_selectButton == null) ) );
            // Buy appears only while buying is allowed and the knife is still hidden; select
            // appears only for a revealed knife that is not already active.
            if ( m_buyButton )
                m_buyButton.gameObject.SetActive( this.model.canBuy.value && !revealed );
            if ( m_selectButton )
                m_selectButton.gameObject.SetActive( revealed && !selected );
            if ( m_newLabel )
                m_newLabel.SetActive( this.model.isNew.value );
            RenderSkill();
            RenderSpeeds();
        }

        private void RenderSkill()
        {
            var icon = this.model.skillIcon.value;
            // A null icon hides the skill root.
            if ( m_skillRoot )
                m_skillRoot.SetActive( icon != null );
            if ( m_skillImage )
                m_skillImage.sprite = icon;
        }
        
        private void RenderSpeeds()
        {
            var speeds = this.model.speeds.value;
            m_speedViews.Render( speeds );

            var panelWidth = rectTransform.sizeDelta.x;
            var speedWidth = m_speedViewPrefab.size.x;
            var totalSpeedsWidth = speedWidth * speeds.Length;
            var totalSpacesWidth = (speeds.Length - 1) * m_speedsSpace;
            var totalElementsWidth = totalSpeedsWidth + totalSpacesWidth;
            // Centres the row. For example, with panel width 300, icon width 40, three speeds and
            // spacing 10, the total is 120 + 20 = 140 and the offset is 80, giving x = 80, 130 and
            // 180.
            var offset = (panelWidth - totalElementsWidth) / 2;
            for ( int i = 0; i < speeds.Length; i++ )
            {
                var speedView = m_speedViews.GetViewAt( i );
                speedView.rectTransform.anchoredPosition = new Vector2
                (
                    x: offset + i * (speedWidth + m_speedsSpace),
                    y: m_speedViewPosY
                );
            }
        }
        
        private void OnShowClick()
        {
            this.model.OnOpenClick();
        }
        
        private void OnSelectClick()
        {
            this.model.OnSelectClick();
        }

        private void OnBuyClick()
        {
            this.model.OnBuyClick();
        }
    }
}
