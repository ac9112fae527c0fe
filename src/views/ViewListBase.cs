/*
 * Keeps a list of views in step with an array of models. Each render matches incoming models to
 * existing items by a subclass's equality rule, reuses matches, creates views for new models and
 * removes views whose models vanished, then swaps the two lists. A delayed variant handles one
 * model per timer tick, and a version counter abandons any pass once a newer render or RemoveAll
 * starts. Subclasses pick struct or key equality and either pool views or call supplied callbacks.
 */
using System;
using CodeWriter.Async;
using System.Collections;
using System.Collections.Generic;

using CodeWriter.Unity.Pools;

using UnityEngine;

namespace Assets.game.views {

	public abstract class ViewListBase<TView, TViewModel> : IEnumerable<TView> where TView : IView<TViewModel> {

		private class Item {
			public TView      view;
			public TViewModel model;
		}
		
		/// <summary>
		/// Bumped by every render and RemoveAll; a delayed pass compares its captured copy to see
		/// if it has been superseded.
		/// </summary>
		private int        m_version;
		private List<Item> m_items = new List<Item>();
		private List<Item> m_next  = new List<Item>();
		
		protected abstract bool AreModelsEquals(ref TViewModel a, ref TViewModel b);

		protected abstract TView OnAdded  (TViewModel model);
		protected abstract void  OnRemoved(TView view);

		public int Count => m_items.Count;

		public void Render(TViewModel[] models) {
			if (models == null) {
				throw new ArgumentNullException(nameof(models));
			}

			NextVersion();
			PrepareRender();

			for (int i = 0; i < models.Length; i++) {
				TViewModel model = models[i];

				// A matched item is taken out of m_items so it is neither matched twice nor
				// removed later. Example: items A, B, C and models B, D, B give B reused, D
				// created, and the second B created anew since the first took the only match; A
				// and C are then removed, leaving B, D, B.
				Item item = m_items.Find(o => AreModelsEquals(ref o.model, ref model));
				if (item == null) {
					TView view = OnAdded(model);
					view.SetModel(model);

					item = new Item() {
						model = model,
						view  = view
					};
				}
				else {
					m_items.Remove(item);
					// Only the item's stored model is updated, so later lookups compare against
					// the newest value.
					ChangeModel(item, model);
				}

				m_next.Add(item);
			}

			// What remains in m_items had no matching model; this also bumps the version, ending
			// any pending delayed pass.
			RemoveAll();
			
			var temp = m_items;
			m_items  = m_next;
			m_next   = temp;
		}

		public void RenderDelayed(TViewModel[] models, Action<TView> render = null, Action callback = null) {
			if (models == null) {
				throw new ArgumentNullException(nameof(models));
			}

			var v = NextVersion();
			PrepareRender();

			int index = 0;

			Action action = null;
			action = () => {
				// A newer render or RemoveAll changed m_version, so this chain stops and schedules
				// nothing more.
				if (v != m_version) {
					return;
				}

				if (index < models.Length) {
					TViewModel model = models[index++];
					Item       item  = m_items.Find(o => AreModelsEquals(ref o.model, ref model));

					if (item == null) {
						TView view = OnAdded(model);
						view.SetModel(model);

						item = new Item() {
							model = model,
							view  = view
						};
					}
					else {
						m_items.Remove(item);
						ChangeModel(item, model);
					}

					if (render != null) {
						render(item.view);
					}

					m_next.Add(item);
					// Each step schedules the next, spreading creation over timer ticks; the
					// render callback sees each view as it is placed.
					Timer.Run(action);
				}
				else {
					RemoveAll();

					var temp = m_items;
					m_items  = m_next;
					m_next   = temp;

					if (callback != null) {
						callback();
					}
				}
			};

			Timer.Run(action);
		}

		/// <summary>
		/// Bumps the version first so a pending delayed pass stops, then removes every view in
		/// m_items; views in m_next stay until the next pass prepares.
		/// </summary>
		public void RemoveAll() {
			NextVersion();
			RemoveAllAndClear(m_items);
		}

		/// <summary>
		/// Views left in m_next by an abandoned delayed pass are reset and removed here before a
		/// new pass begins.
		/// </summary>
		private void PrepareRender() {
			RemoveAllAndClear(m_next);
		}

		private void RemoveAllAndClear(List<Item> list) {
			if (list.Count == 0) {
				return;
			}

			foreach (var item in list) {
				// Each view loses its model before the subclass disposes of it, so it can later
				// take a new one.
				item.view.ResetModel();
				OnRemoved(item.view);
			}

			list.Clear();
		}

		private int NextVersion() {
			return ++m_version;
		}

		private void ChangeModel(Item item, TViewModel model) {
			item.model = model;
		}

		public IEnumerator<TView> GetEnumerator()
		{
			foreach (Item item in m_items)
				yield return item.view;
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		public TView GetViewAt(int index)
		{
			if (index < 0 || index >= m_items.Count)
				throw new ArgumentOutOfRangeException(nameof(index));

			return m_items[index].view;
		}
	}

	public static class PooledViewListUtils {
		public static TView Instantiate<TView, TViewModel>(TViewModel model, Func<TViewModel, TView> prefabSelector, Transform parent, bool worldPositionStays) where TView : IView<TViewModel> {
			var viewGO = GameObjectPool.Instantiate(prefabSelector(model).gameObject, parent, worldPositionStays);
			var view   = viewGO.GetComponent<TView>();

			// The anchored position is reset to zero for every instance, new or pooled; the view
			// is shown before ViewListBase sets its model.
			view.rectTransform.anchoredPosition = Vector2.zero;
			view.Show();
			return view;
		}

		public static void Destroy(IView view) {
			// Recycling waits for the hide future, so a hide animation can finish before the
			// object goes back to the pool.
			view.Hide().Then(() => GameObjectPool.Recycle(view.gameObject));
		}
	}

	public class PooledStructViewList<TView, TViewModel> : ViewListBase<TView, TViewModel>
		where TView : IView<TViewModel>
		where TViewModel : struct 
	{
		private readonly Func<TViewModel, TView> m_prefabSelector;
		private readonly Transform               m_parent;
		private readonly bool                    m_worldPositionStays;

		public PooledStructViewList(Func<TViewModel, TView> prefabSelector, Transform parent, bool worldPositionStays = false) {
			m_prefabSelector     = prefabSelector;
			m_parent             = parent;
			m_worldPositionStays = worldPositionStays;
		}

		protected override bool AreModelsEquals(ref TViewModel a, ref TViewModel b) {
			// Value equality: a changed field makes a model count as a different item, so its view
			// is replaced.
			return a.Equals(b);
		}

		protected override TView OnAdded(TViewModel model) {
			return PooledViewListUtils.Instantiate(model, m_prefabSelector, m_parent, m_worldPositionStays);
		}

		protected override void OnRemoved(TView view) {
			PooledViewListUtils.Destroy(view);
		}
	}

	public class PooledKeyedViewList<TView, TViewModel> : ViewListBase<TView, TViewModel>
		where TView : IView<TViewModel>
		where TViewModel : IHasKey 
	{
		private readonly Func<TViewModel, TView> m_prefabSelector;
		private readonly Transform               m_parent;
		private readonly bool                    m_worldPositionStays;

		public PooledKeyedViewList(Func<TViewModel, TView> prefabSelector, Transform parent, bool worldPositionStays = false) {
			m_prefabSelector     = prefabSelector;
			m_parent             = parent;
			m_worldPositionStays = worldPositionStays;
		}

		protected override bool AreModelsEquals(ref TViewModel a, ref TViewModel b) {
			// Key equality: a model with the same key reuses the view even when its other fields
			// differ.
			return a.key == b.key;
		}

		protected override TView OnAdded(TViewModel model) {
			return PooledViewListUtils.Instantiate(model, m_prefabSelector, m_parent, m_worldPositionStays);
		}

		protected override void OnRemoved(TView view) {
			PooledViewListUtils.Destroy(view);
		}
	}

	public class StructViewList<TView, TViewModel> : ViewListBase<TView, TViewModel> where TView : IView<TViewModel> where TViewModel : struct {

		public delegate TView ItemAdded  (TViewModel model);
		public delegate void  ItemRemoved(TView view);

		private readonly ItemAdded   m_onAdded;
		private readonly ItemRemoved m_onRemoved;

		/// <summary>
		/// Both callbacks are required; null throws at construction rather than at the first
		/// render.
		/// </summary>
		public StructViewList(ItemAdded onAdded, ItemRemoved onRemoved) {
			if (onAdded == null) {
				throw new ArgumentNullException(nameof(onAdded));
			}
			if (onRemoved == null) {
				throw new ArgumentNullException(nameof(onRemoved));
			}

			m_onAdded   = onAdded;
			m_onRemoved = onRemoved;
		}

		protected override bool AreModelsEquals(ref TViewModel a, ref TViewModel b) {
			return a.Equals(b);
		}

		protected override TView OnAdded(TViewModel model) {
			return m_onAdded(model);
		}

		protected override void OnRemoved(TView view) {
			m_onRemoved(view);
		}

	}

	public class KeyedViewList<TView, TViewModel> : ViewListBase<TView, TViewModel> where TView : IView<TViewModel> where TViewModel : IHasKey {

		public delegate TView ItemAdded  (TViewModel model);
		public delegate void  ItemRemoved(TView view);

		private readonly ItemAdded   m_onAdded;
		private readonly ItemRemoved m_onRemoved;

		public KeyedViewList(ItemAdded onAdded, ItemRemoved onRemoved) {
			if (onAdded == null) {
				throw new ArgumentNullException(nameof(onAdded));
			}
			if (onRemoved == null) {
				throw new ArgumentNullException(nameof(onRemoved));
			}

			m_onAdded   = onAdded;
			m_onRemoved = onRemoved;
		}

		protected override bool AreModelsEquals(ref TViewModel a, ref TViewModel b) {
			return a.key == b.key;
		}

		protected override TView OnAdded(TViewModel model) {
			return m_onAdded(model);
		}

		protected override void OnRemoved(TView view) {
			m_onRemoved(view);
		}

	}

}
