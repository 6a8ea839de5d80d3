// Stand-in for Unity's UnityEngine Transform and RectTransform: local and world placement in a parent chain.
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal Transform m_Parent;
        internal readonly List<Transform> children = new List<Transform>();

        internal Transform()
        {
        }

        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;
        public Vector3 lossyScale => m_Parent == null ? localScale : Vector3.Scale(m_Parent.lossyScale, localScale);
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        public Vector3 position
        {
            get => m_Parent == null ? localPosition : m_Parent.TransformPoint(localPosition);
            set => localPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => m_Parent == null ? localRotation : m_Parent.rotation * localRotation;
            set => localRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value;
        }

        public Vector3 eulerAngles
        {
            set => rotation = Quaternion.Euler(value);
        }

        public Transform parent
        {
            get => m_Parent;
            set => SetParent(value, true);
        }

        public Transform root => m_Parent == null ? this : m_Parent.root;

        public bool IsChildOf(Transform parent) => ReferenceEquals(this, parent) || m_Parent != null && m_Parent.IsChildOf(parent);

        public Transform Find(string n)
        {
            Transform t = this;
            foreach (string part in n.Split('/'))
                t = t?.children.Find(c => c.gameObject.m_Name == part);
            return t;
        }

        /// <summary>
        /// A root object keeps its place here, where Unity moves it last among the scene's roots.
        /// </summary>
        public void SetAsLastSibling()
        {
            m_Parent?.children.Remove(this);
            m_Parent?.children.Add(this);
        }

        public void SetParent(Transform p) => SetParent(p, true);

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (ReferenceEquals(p, m_Parent))
                return;
            if (p != null && p.IsChildOf(this))
            {
                Debug.LogError("Cannot make " + name + " a child of its own child.");
                return;
            }
            Vector3 worldPosition = position, worldScale = lossyScale;
            Quaternion worldRotation = rotation;
            SceneData scene = gameObject.sceneData;
            Unlink();
            Link(p, scene);
            if (worldPositionStays)
            {
                position = worldPosition;
                rotation = worldRotation;
                localScale = p == null ? worldScale : Divide(worldScale, p.lossyScale);
            }
            EngineLoop.Refresh(gameObject);
        }

        internal void Unlink()
        {
            if (m_Parent != null)
                m_Parent.children.Remove(this);
            else
                gameObject.sceneData?.roots.Remove(gameObject);
            m_Parent = null;
        }

        internal void Link(Transform p, SceneData scene)
        {
            m_Parent = p;
            p?.children.Add(this);
            if (p == null)
                scene?.roots.Add(gameObject);
            gameObject.SetScene(p == null ? scene : p.gameObject.sceneData);
        }

        internal void CopyLocal(Transform source)
        {
            localPosition = source.localPosition;
            localRotation = source.localRotation;
            localScale = source.localScale;
            if (this is RectTransform rect && source is RectTransform other)
                rect.sizeDelta = other.sizeDelta;
        }

        /// <summary>
        /// relativeTo is ignored, so Space.World also turns about the local axis, unlike Unity.
        /// </summary>
        public void Rotate(Vector3 axis, float angle, Space relativeTo = Space.Self) => localRotation *= Quaternion.AngleAxis(angle, axis);

        public Vector3 TransformPoint(Vector3 point) => position + rotation * Vector3.Scale(lossyScale, point);

        public Vector3 InverseTransformPoint(Vector3 point) => Divide(Quaternion.Inverse(rotation) * (point - position), lossyScale);

        private static Vector3 Divide(Vector3 a, Vector3 b) =>
            new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);
    }

    public sealed class RectTransform : Transform
    {
        internal RectTransform()
        {
        }

        public Vector2 sizeDelta { get; set; }
    }
}
