// Stand-in for the engine's Transform and RectTransform (plain replacement, no rendering):
// parent/children with sibling order, local and world position, rotation and scale, and the
// rect layout of anchors, pivot, anchoredPosition and sizeDelta.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum Space
    {
        World = 0,
        Self = 1
    }

    public class Transform : Component
    {
        [SerializeField] internal Vector3 m_LocalPosition;
        [SerializeField] internal Quaternion m_LocalRotation = Quaternion.identity;
        [SerializeField] internal Vector3 m_LocalScale = Vector3.one;

        internal Transform m_parent;
        internal readonly List<Transform> m_children = new List<Transform>();

        internal Transform()
        {
        }

        internal virtual Vector3 LocalPositionValue
        {
            get { return m_LocalPosition; }
            set { m_LocalPosition = value; }
        }

        public Transform parent
        {
            get { return m_parent; }
        }

        public int childCount
        {
            get { return m_children.Count; }
        }

        public Transform GetChild(int index)
        {
            return m_children[index];
        }

        public Vector3 localPosition
        {
            get { return LocalPositionValue; }
            set { LocalPositionValue = value; }
        }

        public Vector3 position
        {
            get { return m_parent == null ? LocalPositionValue : m_parent.TransformPoint(LocalPositionValue); }
            set { LocalPositionValue = m_parent == null ? value : m_parent.InverseTransformPoint(value); }
        }

        public Quaternion localRotation
        {
            get { return m_LocalRotation; }
            set { m_LocalRotation = value; }
        }

        public Quaternion rotation
        {
            get { return m_parent == null ? m_LocalRotation : m_parent.rotation * m_LocalRotation; }
            set { m_LocalRotation = m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value; }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
        }

        public Vector3 localScale
        {
            get { return m_LocalScale; }
            set { m_LocalScale = value; }
        }

        internal Vector3 lossyScale
        {
            get { return m_parent == null ? m_LocalScale : Vector3.Scale(m_parent.lossyScale, m_LocalScale); }
        }

        public Vector3 up
        {
            get { return rotation * Vector3.up; }
        }

        public void Rotate(Vector3 axis, float angle)
        {
            m_LocalRotation = (m_LocalRotation * Quaternion.AngleAxis(angle, axis)).Normalized();
        }

        internal Vector3 TransformPoint(Vector3 point)
        {
            var p = LocalPositionValue + m_LocalRotation * Vector3.Scale(m_LocalScale, point);
            return m_parent == null ? p : m_parent.TransformPoint(p);
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            var p = m_parent == null ? point : m_parent.InverseTransformPoint(point);
            p = Quaternion.Inverse(m_LocalRotation) * (p - LocalPositionValue);
            return new Vector3(Div(p.x, m_LocalScale.x), Div(p.y, m_LocalScale.y), Div(p.z, m_LocalScale.z));
        }

        private static float Div(float a, float b)
        {
            return b == 0f ? 0f : a / b;
        }

        // worldPositionStays keeps the world position, rotation and scale; otherwise the local
        // values are kept under the new parent. Activation messages follow the new hierarchy.
        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (ReferenceEquals(parent, m_parent))
                return;
            for (var t = parent; (object)t != null; t = t.m_parent)
            {
                if (ReferenceEquals(t, this))
                    throw new InvalidOperationException("Can't parent " + name + " under itself");
            }
            var worldPos = position;
            var worldRot = rotation;
            var worldScale = lossyScale;
            SetParentSilently(parent);
            if (worldPositionStays)
            {
                rotation = worldRot;
                var ps = m_parent == null ? Vector3.one : m_parent.lossyScale;
                m_LocalScale = new Vector3(Div(worldScale.x, ps.x), Div(worldScale.y, ps.y), Div(worldScale.z, ps.z));
                position = worldPos;
            }
            SceneRuntime.Refresh(m_gameObject);
        }

        internal void SetParentSilently(Transform parent)
        {
            if ((object)m_parent != null)
                m_parent.m_children.Remove(this);
            m_parent = parent;
            if ((object)parent != null)
                parent.m_children.Add(this);
        }

        public void SetAsFirstSibling()
        {
            SetSiblingIndex(0);
        }

        public void SetAsLastSibling()
        {
            SetSiblingIndex(int.MaxValue);
        }

        private void SetSiblingIndex(int index)
        {
            // A root transform keeps its place in this stub, unlike Unity, where the sibling index
            // also orders the root objects of a scene.
            if (m_parent == null)
                return;
            var list = m_parent.m_children;
            list.Remove(this);
            list.Insert(Math.Max(0, Math.Min(index, list.Count)), this);
        }
    }

    // The local x/y position of a RectTransform follows from its anchors inside the parent's rect:
    // localPosition.xy = parentRect.min + parentRect.size * Lerp(anchorMin, anchorMax, pivot)
    // + anchoredPosition. Its size is parentSize * (anchorMax - anchorMin) + sizeDelta.
    public sealed class RectTransform : Transform
    {
        [SerializeField] internal Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f);
        [SerializeField] internal Vector2 m_AnchorMax = new Vector2(0.5f, 0.5f);
        [SerializeField] internal Vector2 m_AnchoredPosition;
        [SerializeField] internal Vector2 m_SizeDelta = new Vector2(100f, 100f);
        [SerializeField] internal Vector2 m_Pivot = new Vector2(0.5f, 0.5f);

        internal RectTransform()
        {
        }

        public Vector2 anchorMin
        {
            get { return m_AnchorMin; }
            set { m_AnchorMin = value; }
        }

        public Vector2 anchorMax
        {
            get { return m_AnchorMax; }
            set { m_AnchorMax = value; }
        }

        public Vector2 anchoredPosition
        {
            get { return m_AnchoredPosition; }
            set { m_AnchoredPosition = value; }
        }

        public Vector2 sizeDelta
        {
            get { return m_SizeDelta; }
            set { m_SizeDelta = value; }
        }

        public Vector2 pivot
        {
            get { return m_Pivot; }
        }

        public Vector2 offsetMin
        {
            get { return m_AnchoredPosition - Vector2.Scale(m_SizeDelta, m_Pivot); }
            set
            {
                var offset = value - offsetMin;
                m_SizeDelta -= offset;
                m_AnchoredPosition += Vector2.Scale(offset, Vector2.one - m_Pivot);
            }
        }

        public Vector2 offsetMax
        {
            get { return m_AnchoredPosition + Vector2.Scale(m_SizeDelta, Vector2.one - m_Pivot); }
            set
            {
                var offset = value - offsetMax;
                m_SizeDelta += offset;
                m_AnchoredPosition += Vector2.Scale(offset, m_Pivot);
            }
        }

        // Size of the rect in local units.
        internal Vector2 RectSize
        {
            get
            {
                var parentSize = ParentRect(out _);
                return Vector2.Scale(parentSize, m_AnchorMax - m_AnchorMin) + m_SizeDelta;
            }
        }

        private Vector2 ParentRect(out Vector2 parentMin)
        {
            var p = m_parent as RectTransform;
            // Without a RectTransform parent, the rect is laid out against a zero-size rect at the
            // parent's origin; in Unity a root Canvas takes its rect from the screen or camera
            // instead.
            if (p == null)
            {
                parentMin = Vector2.zero;
                return Vector2.zero;
            }
            var size = p.RectSize;
            parentMin = Vector2.Scale(p.m_Pivot, size) * -1f;
            return size;
        }

        private Vector2 AnchorReference()
        {
            Vector2 parentMin;
            var parentSize = ParentRect(out parentMin);
            var anchor = new Vector2(
                m_AnchorMin.x + (m_AnchorMax.x - m_AnchorMin.x) * m_Pivot.x,
                m_AnchorMin.y + (m_AnchorMax.y - m_AnchorMin.y) * m_Pivot.y);
            return parentMin + Vector2.Scale(parentSize, anchor);
        }

        internal override Vector3 LocalPositionValue
        {
            get
            {
                var xy = AnchorReference() + m_AnchoredPosition;
                return new Vector3(xy.x, xy.y, m_LocalPosition.z);
            }
            set
            {
                m_AnchoredPosition = new Vector2(value.x, value.y) - AnchorReference();
                m_LocalPosition = new Vector3(0f, 0f, value.z);
            }
        }

        // Corners in world space: bottom left, top left, top right, bottom right.
        public void GetWorldCorners(Vector3[] fourCorners)
        {
            if (fourCorners == null || fourCorners.Length < 4)
            {
                Debug.LogError("Calling GetWorldCorners with an array that is null or has less than 4 elements.");
                return;
            }
            var size = RectSize;
            var min = Vector2.Scale(m_Pivot, size) * -1f;
            var max = min + size;
            fourCorners[0] = TransformPoint(new Vector3(min.x, min.y, 0f));
            fourCorners[1] = TransformPoint(new Vector3(min.x, max.y, 0f));
            fourCorners[2] = TransformPoint(new Vector3(max.x, max.y, 0f));
            fourCorners[3] = TransformPoint(new Vector3(max.x, min.y, 0f));
        }
    }
}
