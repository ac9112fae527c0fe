/*
 * Binds a fixed list of offer views to the model's items by index when activated, and resets them
 * when deactivated.
 */
using UnityEngine;
using UnityEngine.Assertions;

namespace Assets.game.views.store {
    public class StoreView: UIAnimatedView<IStoreModel> {

        public StoreItemView[] m_itemViews;

        protected override void Activate() {
            // model.items must be at least as long as m_itemViews; any surplus items get no view.
            for (int i = 0; i < m_itemViews.Length; i++) {
                m_itemViews[i].SetModel(model.items[i]);
            }
        }

        protected override void Deactivate() {
            for (int i = 0; i < m_itemViews.Length; i++) {
                m_itemViews[i].ResetModel();
            }
        }
    }
}
