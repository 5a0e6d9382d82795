// Stand-in for UnityEngine's Transform and RectTransform: a parent and child hierarchy with world values.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        private Transform _parent;
        internal readonly List<Transform> children = new List<Transform>();

        /// <summary>Position relative to the parent (made for the host's scene building).</summary>
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = new Vector3(1, 1, 1);

        public Vector3 position
        {
            // Parent scale is ignored here, unlike Unity, whose world position also applies each
            // parent's scale.
            get { return _parent == null ? localPosition : _parent.position + _parent.rotation * localPosition; }
            set { localPosition = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * (value - _parent.position); }
        }

        public Quaternion rotation
        {
            get { return _parent == null ? localRotation : _parent.rotation * localRotation; }
            set { localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
        }

        public Transform parent
        {
            get { return _parent; }
            set { SetParent(value); }
        }

        internal Transform parentDirect
        {
            set { _parent = value; }
        }

        public void SetParent(Transform newParent)
        {
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            if (_parent == null)
            {
                Engine.Roots.Remove(gameObject);
            }
            else
            {
                _parent.children.Remove(this);
            }
            _parent = newParent;
            if (_parent == null)
            {
                Engine.Roots.Add(gameObject);
            }
            else
            {
                _parent.children.Add(this);
            }
            position = worldPosition;
            rotation = worldRotation;
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public Transform Find(string path)
        {
            Transform found = this;
            foreach (string part in path.Split('/'))
            {
                found = found?.children.FirstOrDefault(child => child.name == part);
            }
            return found;
        }

        public Transform FindChild(string path)
        {
            return Find(path);
        }

        public IEnumerator GetEnumerator()
        {
            return children.ToList().GetEnumerator();
        }
    }

    public class RectTransform : Component
    {
        public Vector2 sizeDelta;

        public Rect rect
        {
            // Only the width is filled, straight from sizeDelta; Unity computes rect from the
            // anchors as well, so the two agree only when the anchors meet.
            get { return new Rect { width = sizeDelta.x }; }
        }
    }

    public struct Rect
    {
        public float width;
    }
}
