using System;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.game.views {

	/// <summary>
	/// Shows one of several named sprites on an image, e.g. a rarity background or a speed icon.
	/// </summary>
	public sealed class ImageSet : MonoBehaviour {

		[Serializable]
		public struct Item {
			public string name;
			public Sprite sprite;
		}

		public Image  m_image;
		public Item[] m_items;

		/// <summary>
		/// An unknown name only warns and leaves the image as it is.
		/// </summary>
		public void SetImage(string name) {
			foreach (var item in m_items) {
				if (item.name == name) {
					m_image.sprite = item.sprite;
					return;
				}
			}

			Debug.LogWarning("ImageSet " + gameObject.name + " has no image " + name);
		}
	}

}
