/*
 * One collection panel: a header with title, revealed text and state image, above a grid of mixed
 * item views in rows of m_knivesPerLine. Item and separator views come from pools that are created
 * on first activation, emptied on deactivation, and parented under m_itemViewParent. Render
 * resizes the panel from its item count before drawing the header and items, and the page reads
 * the same size to stack panels.
 */
using System;
using CodeWriter.Async;
using CodeWriter.ViewFramework;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.game.views.collection
{
    public sealed partial class CollectionPanelView: UIView<ICollectionPanelViewModel>
    {
        public TMP_Text m_title;
        public TMP_Text m_revealedText;
        public ImageSet m_headerImageSet;
        public GameObject m_headerRevealed;
        public CollectionKnifeView m_knifeViewPrefab;
        public CollectionBonusView m_bonusViewPrefab;
        public CollectionCurrencyView m_currencyViewPrefab;
        public RectTransform m_itemViewParent;
        public Vector2 m_knifeSpace;
        public int m_knivesPerLine = 3;
        public RectOffset m_offset;
        public CollectionPanelSeparatorView m_separatorPrefab;
        public Vector2 m_separatorOffset;
        public bool m_drawFourElementsAsQuad;
        
        public Vector2 size
        {
            get
            {
                var defSize = rectTransform.sizeDelta;
                var knifeSize = m_knifeViewPrefab.size;
                // Row count rounds up, and every row uses the knife prefab's height whatever the
                // items are. For example, 7 items at 3 per line give 3 rows, so height = vertical
                // offset + 3 knife heights + 2 row gaps.
                var lines = Mathf.CeilToInt( (float)this.model.items.value.Length / (float)m_knivesPerLine );
                defSize.y = m_offset.vertical + lines * knifeSize.y + (lines-1) * m_knifeSpace.y;
                return defSize;
            }
        }

        private PooledKeyedViewList<ICollectionItemView, ICollectionItemViewModel> m_itemViews;
        private PooledStructViewList<CollectionPanelSeparatorView, CollectionViewSeparatorType> m_separatorViews;

        protected override void Activate()
        {
            base.Activate();
            // The factory picks a prefab by model interface, checked in the order knife, bonus,
            // currency; any other model throws ArgumentException.
            if ( m_itemViews == null )
                m_itemViews = new PooledKeyedViewList<ICollectionItemView, ICollectionItemViewModel>
                (
                    model => model is ICollectionKnifeViewModel ? m_knifeViewPrefab :
                        model is ICollectionBonusViewModel ? m_bonusViewPrefab as ICollectionItemView :
                        model is ICollectionCurrencyViewModel ? m_currencyViewPrefab as ICollectionItemView :
                        throw new ArgumentException(),
                    m_itemViewParent
                );
            if ( m_separatorViews == null )
                m_separatorViews = new PooledStructViewList<CollectionPanelSeparatorView, CollectionViewSeparatorType>
                (
                    model => m_separatorPrefab,
                    m_itemViewParent
                );
        }

        protected override void Deactivate()
        {
            base.Deactivate();
            m_itemViews.RemoveAll();
            m_separatorViews.RemoveAll();
        }

        protected override void Render()
        {
            // Size is applied first, so the panel's height matches its rows before content is
            // drawn.
            rectTransform.sizeDelta = size;
            RenderTitle();
            RenderKnives();
        }

        private void RenderTitle()
        {
            // The header image key depends only on the revealed flag.
            m_title.text = this.model.title.value;
            m_revealedText.text = this.model.revealedTitle.value;
            m_headerImageSet.SetImage( this.model.revealed.value ? "revealed" : "locked" );
            if ( m_headerRevealed )
                m_headerRevealed.SetActive( this.model.revealed.value );
        }

        private static Vector2 TopLeftCornerPositionToAnchored( Vector2 position, Vector2 pivot, Vector2 size)
        {
            // Converts a top-left position to an anchored position for the given pivot: position
            // (10, -20), pivot (0.5, 0.5) and size (100, 60) give (60, -50).
            return position + new Vector2(size.x * pivot.x, -size.y * (1f - pivot.y));
        }
    }
}
