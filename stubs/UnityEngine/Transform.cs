// Stand-in for UnityEngine.Transform and RectTransform: the parent/child tree with local and world positions and
// scales. Rotation is not modelled (nothing reads it), so LookAt changes nothing.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform _parent;
        internal readonly List<Transform> _children = new List<Transform>();
        internal Vector3 _localPosition = Vector3.zero;
        internal Vector3 _localScale = Vector3.one;

        public Vector3 localPosition
        {
            get { return _localPosition; }
            set { _localPosition = value; }
        }

        public Vector3 localScale
        {
            get { return _localScale; }
            set { _localScale = value; }
        }

        public Vector3 lossyScale
        {
            get
            {
                Vector3 p = _parent == null ? Vector3.one : _parent.lossyScale;
                return new Vector3(p.x * _localScale.x, p.y * _localScale.y, p.z * _localScale.z);
            }
        }

        public Vector3 position
        {
            get { return _parent == null ? _localPosition : _parent.TransformPoint(_localPosition); }
            set { _localPosition = _parent == null ? value : _parent.InverseTransformPoint(value); }
        }

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 s = lossyScale;
            return position + new Vector3(p.x * s.x, p.y * s.y, p.z * s.z);
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 s = lossyScale;
            Vector3 d = p - position;
            return new Vector3(Div(d.x, s.x), Div(d.y, s.y), Div(d.z, s.z));
        }

        static float Div(float a, float b) { return b == 0f ? 0f : a / b; }

        // Assigning the parent keeps the world position and scale, as in Unity.
        public Transform parent
        {
            get { return _parent; }
            set
            {
                if (value == _parent)
                    return;
                Vector3 world = position;
                Vector3 scale = lossyScale;
                if (_parent != null)
                    _parent._children.Remove(this);
                _parent = value;
                if (value != null)
                    value._children.Add(this);
                position = world;
                Vector3 ps = value == null ? Vector3.one : value.lossyScale;
                _localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
                Engine.RefreshActive(gameObject);
            }
        }

        public int childCount { get { return _children.Count; } }

        public Transform GetChild(int index) { return _children[index]; }

        /// <summary>
        /// Only the names of direct children are matched. Unity's Find also takes a path such as
        /// "a/b" and walks down through grandchildren.
        /// </summary>
        public Transform Find(string n)
        {
            foreach (Transform c in _children)
            {
                if (c.gameObject.name == n)
                    return c;
            }
            return null;
        }

        public Transform FindChild(string n) { return Find(n); }

        public void LookAt(Vector3 worldPosition) { }

        public IEnumerator GetEnumerator()
        {
            return new List<Transform>(_children).GetEnumerator();
        }

        internal RectTransform ToRect()
        {
            RectTransform r = new RectTransform();
            r._gameObject = _gameObject;
            r._parent = _parent;
            if (_parent != null)
                _parent._children[_parent._children.IndexOf(this)] = r;
            r._children.AddRange(_children);
            foreach (Transform c in _children)
                c._parent = r;
            r._localPosition = _localPosition;
            r._localScale = _localScale;
            _gameObject.ReplaceTransform(this, r);
            return r;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; }
    }
}
