/*
 * Shared page for the collection screen: it renders the model's panels from a pool, stacks them
 * top to bottom, and sizes the scroll content to fit. Panels already placed glide to their new
 * positions, while fresh ones snap into place.
 */
using CodeWriter.Tweening;
using CodeWriter.ViewFramework;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.game.views.collection
{
    public abstract class CollectionPageView<T> : UIView<T> where T: ICollectionPageViewModel
    {
        public Canvas m_canvas;
        public Canvas canvas { get { return m_canvas; } }
        public ScrollRect m_scroll;
        public RectTransform m_scrollContent;
        public RectOffset m_offset;
        public CollectionPanelView m_knivesPanelPrefab;
        public RectTransform m_knivesPanelParent;
        private PooledKeyedViewList<CollectionPanelView, ICollectionPanelViewModel> m_panelViews;

        protected override void Activate()
        {
            // Every activation scrolls back to the top; a normalized value of 1 is the top edge.
            m_scroll.verticalNormalizedPosition = 1f;
            if ( m_panelViews == null )
                m_panelViews = new PooledKeyedViewList<CollectionPanelView, ICollectionPanelViewModel>
                (
                    model => m_knivesPanelPrefab,
                    m_knivesPanelParent
                );
        }

        protected override void Deactivate()
        {
            base.Deactivate();
            m_panelViews.RemoveAll();
        }

        protected override void Render()
        {
            RenderPanels();
        }

        private void RenderPanels()
        {
            m_panelViews.Render( this.model.panels.value );
            var tween = Tween.parallel();
            // Stacking example: with top offset 20 and panel heights 300 and 200, the panels land
            // at y = -20 and -320, and the content height becomes 520 plus the bottom offset.
            float current = m_offset.top;
            foreach ( var panelView in m_panelViews )
            {
                var pos = panelView.rectTransform.anchoredPosition;
                pos.y = -current;
                current += panelView.size.y;
                // A panel still at zero is treated as newly placed and snaps; the rest move
                // together over 0.3 seconds.
                if ( panelView.rectTransform.anchoredPosition == Vector2.zero )
                    panelView.rectTransform.anchoredPosition = pos;
                else tween.Add( Tween.moveRectTo( panelView.rectTransform, pos, 0.3f ) );
            }
            gameObject.StartTween( tween );
            var sd = m_scrollContent.sizeDelta;
            sd.y = current + m_offset.bottom;
            m_scrollContent.sizeDelta = sd;
        }
    }
}
