using System.Collections.Generic;
using UnityEngine;

namespace Assets.game.views.collection
{
    public sealed partial class CollectionPanelView
    {
        /// <summary>
        /// Lays the items out in lines of m_knivesPerLine below the top offset, each line centred
        /// in the panel, so 4 items at 3 per line give 3 + 1 (or 2 + 2 with
        /// m_drawFourElementsAsQuad). A panel with a separator prefab (a set) reads "A + B =
        /// award": a plus between items on one line and an equals before the last item.
        /// </summary>
        private void RenderKnives()
        {
            var items = this.model.items.value;
            m_itemViews.Render( items );

            var perLine = m_drawFourElementsAsQuad && items.Length == 4 ? 2 : m_knivesPerLine;
            var knifeSize = m_knifeViewPrefab.size;
            var width = rectTransform.sizeDelta.x;
            var centers = new Vector2[items.Length];
            for ( int i = 0; i < items.Length; i++ )
            {
                var line = i / perLine;
                var inLine = Mathf.Min( perLine, items.Length - line * perLine );
                var left = (width - inLine * knifeSize.x - (inLine - 1) * m_knifeSpace.x) / 2;
                var corner = new Vector2( left + (i % perLine) * (knifeSize.x + m_knifeSpace.x), -m_offset.top - line * (knifeSize.y + m_knifeSpace.y) );
                var itemRect = m_itemViews.GetViewAt( i ).rectTransform;
                itemRect.anchoredPosition = TopLeftCornerPositionToAnchored( corner, itemRect.pivot, knifeSize );
                centers[i] = corner + new Vector2( knifeSize.x, -knifeSize.y ) / 2;
            }

            var separators = new List<CollectionViewSeparatorType>();
            var separatorCenters = new List<Vector2>();
            for ( int i = 1; m_separatorPrefab && i < items.Length; i++ )
            {
                if ( i % perLine == 0 ) continue;
                separators.Add( i == items.Length - 1 ? CollectionViewSeparatorType.Equals : CollectionViewSeparatorType.Plus );
                separatorCenters.Add( (centers[i - 1] + centers[i]) / 2 + m_separatorOffset );
            }
            m_separatorViews.Render( separators.ToArray() );
            for ( int i = 0; i < separatorCenters.Count; i++ )
            {
                var separatorRect = m_separatorViews.GetViewAt( i ).rectTransform;
                var separatorSize = separatorRect.sizeDelta;
                separatorRect.anchoredPosition = TopLeftCornerPositionToAnchored( separatorCenters[i] + new Vector2( -separatorSize.x, separatorSize.y ) / 2, separatorRect.pivot, separatorSize );
            }
        }
    }
}
