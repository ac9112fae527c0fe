/*
 * Shows a separator between panel items: the plus image for Plus and the equals image for every
 * other value.
 */
using CodeWriter.Async;
using CodeWriter.ViewFramework;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.game.views.collection
{
    public sealed class CollectionPanelSeparatorView: UIView<CollectionViewSeparatorType>
    {
        public ImageSet m_imageSet;
        
        protected override void Render()
        {
            base.Render();
            m_imageSet.SetImage( this.model == CollectionViewSeparatorType.Plus ? "plus" : "equals" );
        }
    }
}
