// Stand-in for Unity's Transform (UnityEngine): position, rotation and scale in a parent/child hierarchy.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Local position, rotation and scale relative to the parent; world values are composed up the parent chain.
    /// </summary>
    public class Transform : Component
    {
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        private Vector3 localPos = Vector3.zero;
        private Quaternion localRot = Quaternion.identity;
        private Vector3 localScl = Vector3.one;

        internal Transform()
        {
        }

        /// <summary>Set whenever the transform changes; the game clears it.</summary>
        public bool hasChanged { get; set; }

        /// <summary>The parent; setting it keeps the world position.</summary>
        public Transform parent
        {
            get { return parentTransform; }
            set { SetParent(value, true); }
        }

        internal Transform root { get { return parentTransform == null ? this : parentTransform.root; } }

        /// <summary>The number of children.</summary>
        public int childCount { get { return children.Count; } }

        /// <summary>Position relative to the parent.</summary>
        public Vector3 localPosition
        {
            get { return localPos; }
            set { localPos = value; hasChanged = true; }
        }

        /// <summary>Rotation relative to the parent.</summary>
        public Quaternion localRotation
        {
            get { return localRot; }
            set { localRot = value; hasChanged = true; }
        }

        /// <summary>Scale relative to the parent.</summary>
        public Vector3 localScale
        {
            get { return localScl; }
            set { localScl = value; hasChanged = true; }
        }

        /// <summary>World position.</summary>
        public Vector3 position
        {
            get { return parentTransform == null ? localPos : parentTransform.TransformPoint(localPos); }
            set { localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
        }

        /// <summary>World rotation.</summary>
        public Quaternion rotation
        {
            get { return parentTransform == null ? localRot : parentTransform.rotation * localRot; }
            set { localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
        }

        /// <summary>World rotation as Euler angles in degrees (0..360).</summary>
        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        /// <summary>Local rotation as Euler angles in degrees (0..360).</summary>
        public Vector3 localEulerAngles
        {
            get { return localRot.eulerAngles; }
            set { localRotation = Quaternion.Euler(value); }
        }

        internal Vector3 lossyScale
        {
            get { return parentTransform == null ? localScl : Vector3.Scale(parentTransform.lossyScale, localScl); }
        }

        /// <summary>Sets the parent, keeping the world position, rotation and scale.</summary>
        public void SetParent(Transform p) { SetParent(p, true); }

        /// <summary>Sets the parent; with worldPositionStays false the local values are kept instead.</summary>
        public void SetParent(Transform p, bool worldPositionStays)
        {
            bool wasActive = go.activeInHierarchy;
            Vector3 pos = position;
            Quaternion rot = rotation;
            Vector3 scale = lossyScale;
            parentTransform?.children.Remove(this);
            parentTransform = p;
            p?.children.Add(this);
            if (worldPositionStays)
            {
                Vector3 ps = p == null ? Vector3.one : p.lossyScale;
                position = pos;
                rotation = rot;
                localScale = new Vector3(scale.x / ps.x, scale.y / ps.y, scale.z / ps.z);
            }
            hasChanged = true;
            if (wasActive != go.activeInHierarchy)
            {
                Engine.Cascade(go);
            }
        }

        /// <summary>The child at the index, in sibling order.</summary>
        public Transform GetChild(int index) { return children[index]; }

        /// <summary>The descendant at the name or "a/b" path (inactive ones too), or null.</summary>
        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                t = t?.children.Find(c => c.name == part);
            }
            return t;
        }

        /// <summary>The old name of Find.</summary>
        public Transform FindChild(string path) { return Find(path); }

        /// <summary>Turns a point from this transform's local space into world space.</summary>
        public Vector3 TransformPoint(Vector3 point)
        {
            Vector3 v = localRot * Vector3.Scale(point, localScl) + localPos;
            return parentTransform == null ? v : parentTransform.TransformPoint(v);
        }

        internal Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 v = parentTransform == null ? point : parentTransform.InverseTransformPoint(point);
            v = Quaternion.Inverse(localRot) * (v - localPos);
            return new Vector3(v.x / localScl.x, v.y / localScl.y, v.z / localScl.z);
        }

        /// <summary>Turns the forward axis toward the world point, keeping world up.</summary>
        public void LookAt(Vector3 worldPosition)
        {
            Vector3 direction = worldPosition - position;
            if (direction != Vector3.zero)
            {
                rotation = Quaternion.LookRotation(direction, Vector3.up);
            }
        }

        /// <summary>Rotates by the angle in degrees around the axis in local space.</summary>
        public void Rotate(Vector3 axis, float angle) { Rotate(axis, angle, Space.Self); }

        /// <summary>Rotates by the angle in degrees around the axis in local or world space.</summary>
        public void Rotate(Vector3 axis, float angle, Space relativeTo)
        {
            Quaternion turn = Quaternion.AngleAxis(angle, axis);
            if (relativeTo == Space.Self)
            {
                localRotation = localRot * turn;
            }
            else
            {
                rotation = turn * rotation;
            }
        }

        /// <summary>Puts the other transform in this one's place: same object, parent slot, children and local values.</summary>
        internal void ReplaceWith(Transform other)
        {
            other.CopyFrom(this);
            other.parentTransform = parentTransform;
            if (parentTransform != null)
            {
                parentTransform.children[parentTransform.children.IndexOf(this)] = other;
            }
            other.children.AddRange(children);
            children.ForEach(c => c.parentTransform = other);
            other.go = go;
            go.components[go.components.IndexOf(this)] = other;
            go.tr = other;
            destroyed = true;
        }

        internal void CopyFrom(Transform source)
        {
            localPos = source.localPos;
            localRot = source.localRot;
            localScl = source.localScl;
            if (this is RectTransform rt && source is RectTransform rs)
            {
                rt.sizeDelta = rs.sizeDelta;
            }
        }
    }
}
