/*
 * Shows one speed value as an image keyed by its decimal string, so speed 3 selects the image
 * named 3.
 */
using CodeWriter.ViewFramework;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.game.views.collection
{
    //Model is speed value
    public sealed class CollectionKnifeSpeedView: UIView<int>
    {
        public ImageSet m_imageSet;

        public Vector2 size { get { return rectTransform.sizeDelta; } }

        protected override void Render()
        {
            m_imageSet.SetImage( this.model.ToString() );
        }
    }
}
