// Stand-in for UnityEngine.Transform and RectTransform, written for this project: headless, not Unity.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        [NonSerialized] private Transform _parent;
        [NonSerialized] internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent
        {
            get => _parent;
            set => SetParent(value, true);
        }

        public Transform root => _parent == null ? this : _parent.root;

        public int childCount => children.Count;

        public Transform GetChild(int index) => children[index];

        /// <summary>
        /// A root transform reports 0 here, where Unity gives its index among the scene's root
        /// objects.
        /// </summary>
        public int GetSiblingIndex() => _parent == null ? 0 : _parent.children.IndexOf(this);

        public Vector3 lossyScale => _parent == null ? localScale : Vector3.Scale(_parent.lossyScale, localScale);

        public Vector3 position
        {
            get => _parent == null ? localPosition : _parent.TransformPoint(localPosition);
            set => localPosition = _parent == null ? value : _parent.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => _parent == null ? localRotation : _parent.rotation * localRotation;
            set => localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value;
        }

        public Vector3 eulerAngles
        {
            get => rotation.eulerAngles;
            set => rotation = Quaternion.Euler(value);
        }

        public Vector3 localEulerAngles
        {
            get => localRotation.eulerAngles;
            set => localRotation = Quaternion.Euler(value);
        }

        public Vector3 forward
        {
            get => rotation * Vector3.forward;
            set => rotation = Quaternion.LookRotation(value);
        }

        public Vector3 TransformPoint(Vector3 local) => position + rotation * Vector3.Scale(lossyScale, local);

        public Vector3 InverseTransformPoint(Vector3 world)
        {
            Vector3 local = Quaternion.Inverse(rotation) * (world - position);
            Vector3 s = lossyScale;
            return new Vector3(local.x / s.x, local.y / s.y, local.z / s.z);
        }

        public void SetPositionAndRotation(Vector3 position, Quaternion rotation)
        {
            this.position = position;
            this.rotation = rotation;
        }

        public void LookAt(Transform target) => LookAt(target.position);

        public void LookAt(Vector3 worldPosition)
        {
            Vector3 dir = worldPosition - position;
            if (dir.sqrMagnitude > 0f) rotation = Quaternion.LookRotation(dir);
        }

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            // Nothing stops a transform from being parented under itself or one of its
            // descendants, which Unity refuses with an error.
            if (newParent == _parent) return;
            Vector3 pos = position;
            Quaternion rot = rotation;
            bool wasActive = gameObject.activeInHierarchy;

            _parent?.children.Remove(this);
            _parent = newParent;
            _parent?.children.Add(this);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
            }

            if (_parent != null && _parent.gameObject.isAsset && !gameObject.isAsset) gameObject.MarkAsPrefab();
            if (wasActive != gameObject.activeInHierarchy) Engine.HierarchyActiveChanged(gameObject, !wasActive);
        }

        internal void SetParentSilently(Transform newParent)
        {
            _parent?.children.Remove(this);
            _parent = newParent;
            _parent?.children.Add(this);
        }

        internal IEnumerable<GameObject> SelfAndDescendants()
        {
            yield return gameObject;
            foreach (Transform child in children.ToArray())
                foreach (GameObject go in child.SelfAndDescendants())
                    yield return go;
        }

        internal T FindInChildren<T>()
        {
            if (!gameObject.activeInHierarchy) return default;
            T own = gameObject.GetComponent<T>();
            if (own != null) return own;
            foreach (Transform child in children)
            {
                T found = child.FindInChildren<T>();
                if (found != null) return found;
            }
            return default;
        }

        internal void ReplaceWith(Transform other)
        {
            other.CopyFrom(this);
            other._parent = _parent;
            if (_parent != null) _parent.children[_parent.children.IndexOf(this)] = other;
            foreach (Transform child in children)
            {
                child._parent = other;
                other.children.Add(child);
            }
            children.Clear();
            _parent = null;
        }

        internal virtual void CopyFrom(Transform other)
        {
            localPosition = other.localPosition;
            localRotation = other.localRotation;
            localScale = other.localScale;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta = new Vector2(100f, 100f);

        public Vector2 anchoredPosition
        {
            // Here it is just localPosition's x and y, with no anchors or pivot, while Unity
            // measures it from the anchor reference point.
            get => new Vector2(localPosition.x, localPosition.y);
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }

        internal override void CopyFrom(Transform other)
        {
            base.CopyFrom(other);
            if (other is RectTransform rect) sizeDelta = rect.sizeDelta;
        }
    }
}
