/*
 * Vertical slot-style roller. Activate lays out six pooled item views one item height apart in a
 * container placed relative to m_rollerCenter, then subscribes OnRoll to model.roll. A roll runs a
 * state machine in Update on unscaled time, moving from Rolling to Back to Delay to None. Rolling
 * eases the container down by a fixed distance plus a random stop offset; Back eases to the exact
 * distance and fires m_onReward; Delay lights up, then ends with OnRollEnd and m_onSpin(false). As
 * the container scrolls, Rotate recycles the top view with a new model, handing out the won item
 * at a fixed count. Deactivate stops any roll, unsubscribes and returns views to the pool.
 */
using Assets.utils;
using CodeWriter.Async;
using CodeWriter.Unity.Pools;
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

namespace Assets.game.views.roulette
{
    public sealed class RouletteRollerView : UIView<IRouletteRollerModel>
    {
        [Header("Roll")]
        public int m_rollScrolledItemCount = 30;
        public float m_rollDuration = 5f;
        public float m_rollBackDuration = 0.2f;
        public float m_rollAfterStopDelay = 0.5f;

        public UnityEvent m_onItemAdded = new UnityEvent();

        public RectTransform m_itemsContainer;
        public RouletteRollerItemView m_itemPrefab;
        public RectTransform m_rollerCenter;
        public AnimationCurve m_rollCurve;
        public AnimationCurve m_rollBackCurve;

        [Range(0f, 1f)]
        public float m_rollStopOffsetMin;

        [Range(0f, 1f)]
        public float m_rollStopOffsetMax;

        public GameObject m_lights;

        [SerializeField]
        UnityEvent m_onReward = new UnityEvent();

        [SerializeField]
        SpinEvent m_onSpin;

        /// <summary>
        /// Fixed page size; m_itemsCount starts from half of it.
        /// </summary>
        int m_itemsPerPage = 6;
        RouletteRollerItemView[] m_itemViews;
        float m_itemHeight;
        Vector2 m_containerCenterPosition;
        int m_itemsCount;
        RollData m_data;
        RollState m_rollState;

        protected override void Activate()
        {
            m_data = new RollData();
            // Starts the counter at 3. With the default 30, the won model is therefore assigned on
            // the 27th rotation of a roll. OnRoll's modulo brings a count of 33, reached after
            // thirty rotations, back to 3.
            m_itemsCount = m_itemsPerPage / 2;
            m_itemHeight = m_itemPrefab.height;
            // Example: a center y of 300 and a container height of 1000 give -(300 - 500), an
            // anchored y of 200.
            m_containerCenterPosition = Vector2.up * -(m_rollerCenter.anchoredPosition.y - m_itemsContainer.sizeDelta.y * 0.5f);
            m_itemsContainer.anchoredPosition = m_containerCenterPosition;

            CreateItems();
            // Paired with the unsubscribe in Deactivate, so a view that is not active receives no
            // rolls.
            model.roll += OnRoll;
        }

        protected override void Deactivate()
        {
            m_rollState = RollState.None;
            model.roll -= OnRoll;
            DestroyItems();
        }

        private void CreateItems()
        {
            // The array is allocated once and reused across activations; DestroyItems only clears
            // its entries.
            if (m_itemViews == null)
                m_itemViews = new RouletteRollerItemView[m_itemsPerPage];

            for (int i = 0; i < m_itemsPerPage; i++)
            {
                m_itemViews[i] = GameObjectPool.Instantiate(m_itemPrefab.gameObject, m_itemsContainer, false).GetComponent<RouletteRollerItemView>();
                // View i sits at i item heights up the container, so index 0 is the lowest.
                m_itemViews[i].position = i * m_itemHeight;
                m_itemViews[i].SetModel(model.GetRandomItem());
            }

            m_itemPrefab.gameObject.SetActive(false);
        }

        private void DestroyItems()
        {
            foreach (var itemView in m_itemViews)
            {
                // The model is detached before the object goes back to the pool.
                itemView.ResetModel();
                GameObjectPool.Recycle(itemView.gameObject, true);
            }

            Array.Clear(m_itemViews, 0, m_itemViews.Length);
        }

        private void OnRoll()
        {
            float halfItemHeight = m_itemHeight * 0.5f;
            // Gives a stop point between -h/2 and +h/2 of an item when the range is 0 to 1.
            // Example: with h = 100 and a random value of 0.7, the offset is -50 + 70 = 20.
            float stopOffset = -halfItemHeight + m_itemHeight * UnityEngine.Random.Range(m_rollStopOffsetMin, m_rollStopOffsetMax);
            float distance = m_rollScrolledItemCount * m_itemHeight;

            // Keeps the counter from carrying past m_rollScrolledItemCount into the next roll, so
            // the won item is again reached at the same point.
            m_itemsCount = m_itemsCount % m_rollScrolledItemCount;

            // A fresh RollData resets lastPosition to 0, which the per-frame delta calculation
            // relies on.
            m_data = new RollData
            {
                stopOffset = stopOffset,
                distanceWithOffset = distance + stopOffset,
                distanceWithoutOffset = distance,
                startTime = Time.unscaledTime,
            };

            // Update picks up the new state from the next frame on.
            m_rollState = RollState.Rolling;

            model.OnRollBegin();

            m_onSpin.Invoke(true);
        }

        private void Update()
        {
            if (m_rollState == RollState.None)
                return;

            switch(m_rollState)
            {
                case RollState.Rolling:
                    UpdateRolling();
                    break;
                case RollState.Back:
                    UpdateBackRolling();
                    break;
                case RollState.Delay:
                    UpdateDelay();
                    break;
            }
        }

        private void UpdateRolling()
        {
            // Time is normalised and clamped to 0..1 before the curve is evaluated. The phase ends
            // only once the curve value reaches 1, so m_rollCurve must end at 1 or higher.
            float rollProgress = m_rollCurve.Evaluate(Mathf.Clamp01((Time.unscaledTime - m_data.startTime) / m_rollDuration));
            float position = Mathf.Lerp(0f, m_data.distanceWithOffset, rollProgress);
            // Only the change since the last frame is applied, so the container's own offset from
            // Rotate is preserved.
            float delta = position - m_data.lastPosition;
            m_data.lastPosition = position;
            m_itemsContainer.anchoredPosition += Vector2.down * delta;

            Rotate();
            
            if (rollProgress >= 1f)
            {
                m_rollState = RollState.Back;
                m_data.startTime = Time.unscaledTime;
            }
        }

        private void UpdateBackRolling()
        {
            float rollBackProgress = m_rollBackCurve.Evaluate(Mathf.Clamp01((Time.unscaledTime - m_data.startTime) / m_rollBackDuration));
            // Moves from the overshoot to the exact distance. Example: distance 3000 and offset 20
            // go from 3020 to 3000, a delta of -20 that moves the container back up. A negative
            // offset moves it forward instead.
            float position = Mathf.Lerp(m_data.distanceWithOffset, m_data.distanceWithoutOffset, rollBackProgress);
            float delta = position - m_data.lastPosition;
            m_data.lastPosition = position;
            m_itemsContainer.anchoredPosition += Vector2.down * delta;

            Rotate();

            if (rollBackProgress >= 1f)
            {
                m_rollState = RollState.Delay;
                m_data.startTime = Time.unscaledTime;
                // The reward fires once, at the moment the roller settles, before the lights delay
                // begins.
                m_onReward.Invoke();
            }
        }

        private void UpdateDelay()
        {
            float delta = Time.unscaledTime - m_data.startTime;
            // The lights stay on for m_rollAfterStopDelay seconds after settling and are switched
            // off when the roll ends.
            if (delta > m_rollAfterStopDelay)
            {
                m_lights.SetActive(false);
                m_rollState = RollState.None;
                model.OnRollEnd();
                m_onSpin.Invoke(false);
            }
            else if (!m_lights.activeSelf)
            {
                m_lights.SetActive(true);
            }
        }

        private void Rotate()
        {
            bool itemRotated = false;

            // A loop rather than a single check, so a large frame step can recycle several items
            // at once.
            while (m_itemsContainer.anchoredPosition.y <= -m_itemHeight)
            {
                // Lifting the container by one item height offsets moving every view down one slot
                // below, so nothing jumps on screen.
                m_itemsContainer.anchoredPosition += Vector2.up * m_itemHeight;
                m_itemViews.ShiftLeft();

                // The incremented counter equal to m_rollScrolledItemCount marks the won item;
                // every other slot gets a random item.
                IRouletteRollerItemModel itemModel = ++m_itemsCount == m_rollScrolledItemCount
                    ? model.GetLastWinnedItem()
                    : model.GetRandomItem();

                var view = m_itemViews.Last();
                // The outgoing model is handed back to the model before the view is unbound from
                // it.
                model.ReuseModel(view.model);
                view.ResetModel();
                view.SetModel(itemModel);
                // Sibling order is kept in step with the array order.
                view.rectTransform.SetAsLastSibling();

                itemRotated = true;

                m_onItemAdded.Invoke();
            }

            if (itemRotated)
            {
                // Re-lays every view at index times item height after the array order changed.
                for (int i = 0; i < m_itemViews.Length; i++)
                    m_itemViews[i].position = i * m_itemHeight;
            }
        }

        /// <summary>
        /// A concrete non-generic subclass lets Unity serialize the bool event for the inspector.
        /// </summary>
        [Serializable]
        class SpinEvent : UnityEvent<bool>
        {
        }

        struct RollData
        {
            public float startTime;
            public float distanceWithOffset;
            public float distanceWithoutOffset;
            public float stopOffset;
            /// <summary>
            /// The roll distance already applied to the container, used to compute each frame's
            /// delta.
            /// </summary>
            public float lastPosition;
        }

        enum RollState
        {
            None,
            Rolling,
            Back,
            Delay,
        }
    }
}
