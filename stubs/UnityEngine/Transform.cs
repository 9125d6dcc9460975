// Stand-in for Unity's Transform / RectTransform (headless, nothing drawn): the hierarchy and local/world TRS.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal Transform m_parent;
        internal readonly List<Transform> children = new List<Transform>();
        Vector3 m_localPosition;
        Quaternion m_localRotation = Quaternion.identity;
        Vector3 m_localScale = Vector3.one;

        internal Transform() { }

        public Transform parent { get => m_parent; set => SetParent(value, true); }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        public Vector3 localPosition { get => m_localPosition; set => m_localPosition = value; }
        public Vector3 localScale { get => m_localScale; set => m_localScale = value; }

        public Vector3 position
        {
            get => m_parent is null ? m_localPosition : m_parent.TransformPoint(m_localPosition);
            set => m_localPosition = m_parent is null ? value : m_parent.InverseTransformPoint(value);
        }
        public Quaternion rotation
        {
            get => m_parent is null ? m_localRotation : m_parent.rotation * m_localRotation;
            set => m_localRotation = m_parent is null ? value : Quaternion.Inverse(m_parent.rotation) * value;
        }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 lossyScale => m_parent is null ? m_localScale : Vector3.Scale(m_parent.lossyScale, m_localScale);

        public Vector3 TransformPoint(Vector3 p)
        {
            var v = m_localPosition + m_localRotation * Vector3.Scale(m_localScale, p);
            return m_parent is null ? v : m_parent.TransformPoint(v);
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            var v = Quaternion.Inverse(m_localRotation) * ((m_parent is null ? p : m_parent.InverseTransformPoint(p)) - m_localPosition);
            return new Vector3(v.x / m_localScale.x, v.y / m_localScale.y, v.z / m_localScale.z);
        }

        public void Rotate(Vector3 eulers) => m_localRotation = m_localRotation * Quaternion.Euler(eulers);
        public void Rotate(float xAngle, float yAngle, float zAngle) => Rotate(new Vector3(xAngle, yAngle, zAngle));

        public void SetParent(Transform p) => SetParent(p, true);

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == m_parent) return;
            bool was = go.activeInHierarchy;
            Vector3 wp = position, ws = lossyScale;
            Quaternion wr = rotation;
            m_parent?.children.Remove(this);
            m_parent = p;
            p?.children.Add(this);
            if (worldPositionStays)
            {
                position = wp;
                rotation = wr;
                m_localScale = p is null ? ws : new Vector3(ws.x / p.lossyScale.x, ws.y / p.lossyScale.y, ws.z / p.lossyScale.z);
            }
            if (go.live && was != go.activeInHierarchy) go.Propagate(!was);
        }

        List<Transform> Siblings => m_parent?.children;
        public void SetSiblingIndex(int index)
        {
            var s = Siblings;
            // A root transform is left where it is here, while Unity reorders root objects within
            // the scene.
            if (s == null) return;
            s.Remove(this);
            s.Insert(Mathf.Clamp(index, 0, s.Count), this);
        }
        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);

        // AddComponent<RectTransform>() on a plain Transform replaces it, as Unity.
        internal RectTransform ToRect()
        {
            var rt = new RectTransform { go = go, m_parent = m_parent, m_localPosition = m_localPosition, m_localRotation = m_localRotation, m_localScale = m_localScale };
            rt.children.AddRange(children);
            foreach (var c in children) c.m_parent = rt;
            if (m_parent != null) m_parent.children[m_parent.children.IndexOf(this)] = rt;
            go.components[0] = rt;
            destroyed = true;
            return rt;
        }
    }

    // Anchors are taken at the parent's centre and the pivot at the centre: anchoredPosition is localPosition.
    public sealed class RectTransform : Transform
    {
        internal RectTransform() { }
        public Vector2 sizeDelta { get; set; }
        public Vector2 anchoredPosition { get => localPosition; set => localPosition = new Vector3(value.x, value.y, localPosition.z); }
        public Vector3 anchoredPosition3D { get => localPosition; set => localPosition = value; }
        public Rect rect => new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y);
    }

    public sealed class RectTransformUtility
    {
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            Vector3 world = cam == null ? (Vector3)screenPoint : cam.ScreenToWorldPoint(screenPoint);
            world.z = rect.position.z;
            localPoint = rect.InverseTransformPoint(world);
            // This always reports true, while Unity projects a ray onto the rectangle's plane and
            // returns false when the ray does not meet it.
            return true;
        }
    }
}
