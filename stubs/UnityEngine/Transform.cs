// Stand-in for Unity's Transform and RectTransform: the hierarchy and local/world poses.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        [NonSerialized] internal Transform parentT;
        [NonSerialized] internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        Quaternion localRot = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Quaternion localRotation { get => localRot; set => localRot = value.Unit(); }
        public Transform parent { get => parentT; set => SetParent(value, true); }
        public Transform root => parentT == null ? this : parentT.root;
        public int childCount => children.Count;
        public Transform GetChild(int i) => children[i];
        public IEnumerator GetEnumerator() => new List<Transform>(children).GetEnumerator();
        public void SetAsLastSibling()
        {
            if (parentT == null) return;
            parentT.children.Remove(this);
            parentT.children.Add(this);
        }

        public Transform Find(string path)
        {
            Transform t = this;
            foreach (var part in path.Split('/'))
            {
                t = t.children.Find(c => c.name == part);
                if (t == null) return null;
            }
            return t;
        }

        internal void Attach(Transform p)
        {
            parentT?.children.Remove(this);
            parentT = p;
            p?.children.Add(this);
        }

        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p is object && p.destroyed) p = null;
            Vector3 pos = position; Quaternion rot = rotation; Vector3 scale = lossyScale;
            bool wasActive = go.activeInHierarchy;
            Attach(p);
            if (worldPositionStays)
            {
                position = pos; rotation = rot;
                Vector3 ps = p == null ? Vector3.one : p.lossyScale;
                localScale = new Vector3(scale.x / ps.x, scale.y / ps.y, scale.z / ps.z);
            }
            if (wasActive != go.activeInHierarchy) Engine.ActiveChanged(go, !wasActive);
        }

        public Vector3 lossyScale => parentT == null ? localScale : Vector3.Scale(parentT.lossyScale, localScale);

        public Vector3 position
        {
            get => parentT == null ? localPosition : parentT.TransformPoint(localPosition);
            set => localPosition = parentT == null ? value : parentT.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => parentT == null ? localRot : parentT.rotation * localRot;
            set => localRotation = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value.Unit();
        }

        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 localEulerAngles { get => localRot.eulerAngles; set => localRotation = Quaternion.Euler(value); }
        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 up => rotation * Vector3.up;
        public Vector3 right => rotation * Vector3.right;

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 v = localPosition + localRot * Vector3.Scale(localScale, p);
            return parentT == null ? v : parentT.TransformPoint(v);
        }
        public Vector3 TransformPoint(float x, float y, float z) => TransformPoint(new Vector3(x, y, z));

        public Vector3 InverseTransformPoint(Vector3 w)
        {
            Vector3 v = parentT == null ? w : parentT.InverseTransformPoint(w);
            v = Quaternion.Inverse(localRot) * (v - localPosition);
            return new Vector3(v.x / localScale.x, v.y / localScale.y, v.z / localScale.z);
        }

        public Vector3 TransformDirection(Vector3 d) => rotation * d;
        public Vector3 TransformDirection(float x, float y, float z) => rotation * new Vector3(x, y, z);
        public Vector3 InverseTransformDirection(Vector3 d) => Quaternion.Inverse(rotation) * d;

        public void LookAt(Transform target) => LookAt(target.position, Vector3.up);
        public void LookAt(Transform target, Vector3 worldUp) => LookAt(target.position, worldUp);
        public void LookAt(Vector3 point) => LookAt(point, Vector3.up);
        public void LookAt(Vector3 point, Vector3 worldUp)
        {
            Vector3 d = point - position;
            if (d.sqrMagnitude > 1e-10f) rotation = Quaternion.LookRotation(d, worldUp);
        }

        public void Rotate(Vector3 eulers) => localRotation = localRot * Quaternion.Euler(eulers);
        public void Rotate(float x, float y, float z) => Rotate(new Vector3(x, y, z));

        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            Quaternion q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }

        public void Translate(Vector3 t) => position += TransformDirection(t);
        public void Translate(float x, float y, float z) => Translate(new Vector3(x, y, z));
    }

    public class RectTransform : Transform
    {
        /// <summary>
        /// These are plain fields that never move the transform or feed into position.
        /// </summary>
        public Vector2 anchoredPosition, sizeDelta, anchorMin, anchorMax, offsetMin, offsetMax;
        /// <summary>
        /// Empty: there is no layout to recompute.
        /// </summary>
        public void ForceUpdateRectTransforms() { }
    }
}
