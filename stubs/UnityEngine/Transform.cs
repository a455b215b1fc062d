// Stand-in for Unity's Transform: a real hierarchy with local and world position, rotation and scale.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum Space { World = 0, Self = 1 }

    public class Transform : Component, IEnumerable
    {
        internal Transform p;
        internal readonly List<Transform> kids = new List<Transform>();
        Vector3 lp, ls = Vector3.one;
        Quaternion lr = Quaternion.identity;

        internal Transform() { }

        public Vector3 localPosition { get { return lp; } set { lp = value; } }
        public Quaternion localRotation { get { return lr; } set { lr = Norm(value); } }
        public Vector3 localScale { get { return ls; } set { ls = value; } }

        public Vector3 position
        {
            get { return p is null ? lp : p.TransformPoint(lp); }
            set { lp = p is null ? value : p.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return p is null ? lr : p.rotation * lr; }
            set { lr = Norm(p is null ? value : Quaternion.Inverse(p.rotation) * value); }
        }

        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        /// <summary>
        /// This multiplies the parents' scales axis by axis and ignores their rotations; Unity
        /// derives lossyScale from the full world matrix, so the two differ under a rotated,
        /// non-uniformly scaled parent.
        /// </summary>
        public Vector3 lossyScale { get { return p is null ? ls : Vector3.Scale(p.lossyScale, ls); } }
        public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }
        public Vector3 up { get { return rotation * Vector3.up; } }

        public Transform parent { get { return p; } set { SetParent(value); } }

        // Keeps the world pose by default, as Unity's parent setter does.
        public void SetParent(Transform np, bool worldPositionStays = true)
        {
            if (ReferenceEquals(np, p)) return;
            for (Transform t = np; !(t is null); t = t.p) if (ReferenceEquals(t, this)) return;
            Vector3 wp = position, ws = lossyScale;
            Quaternion wr = rotation;
            p?.kids.Remove(this);
            p = np;
            np?.kids.Add(this);
            if (worldPositionStays)
            {
                position = wp;
                rotation = wr;
                ls = np is null ? ws : Div(ws, np.lossyScale);
            }
            Engine.SyncTree(go);
        }

        internal void CopyPose(Transform s, Transform np)
        {
            lp = s.lp; lr = s.lr; ls = s.ls;
            p = np;
            np?.kids.Add(this);
        }

        public Transform root { get { Transform t = this; while (!(t.p is null)) t = t.p; return t; } }
        public int childCount { get { return kids.Count; } }
        public Transform GetChild(int index) { return kids[index]; }

        // Path "a/b/c" below this transform; inactive children are found too.
        public Transform Find(string name)
        {
            Transform t = this;
            foreach (string part in name.Split('/'))
            {
                Transform next = null;
                foreach (Transform k in t.kids) if (k.name == part) { next = k; break; }
                if (next is null) return null;
                t = next;
            }
            return t;
        }

        public Transform FindChild(string name) { return Find(name); }

        public Vector3 TransformPoint(Vector3 v)
        {
            Vector3 r = lr * Vector3.Scale(ls, v) + lp;
            return p is null ? r : p.TransformPoint(r);
        }

        public Vector3 InverseTransformPoint(Vector3 v)
        {
            if (!(p is null)) v = p.InverseTransformPoint(v);
            return Div(Quaternion.Inverse(lr) * (v - lp), ls);
        }

        public Vector3 TransformDirection(Vector3 d) { return rotation * d; }
        public Vector3 InverseTransformDirection(Vector3 d) { return Quaternion.Inverse(rotation) * d; }

        public void LookAt(Vector3 worldPosition) { LookAt(worldPosition, Vector3.up); }
        public void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            Vector3 d = worldPosition - position;
            if (d.sqrMagnitude > 1e-12f) rotation = Quaternion.LookRotation(d, worldUp);
        }

        public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z), Space.Self); }
        public void Rotate(Vector3 eulers, Space relativeTo = Space.Self)
        {
            Quaternion q = Quaternion.Euler(eulers);
            if (relativeTo == Space.Self) lr = Norm(lr * q);
            else rotation = q * rotation;
        }

        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            Quaternion q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }

        // The old Unity 3 forms: a world axis through the own position, and a local axis; angle in radians.
        public void RotateAround(Vector3 axis, float angle) { rotation = Quaternion.AngleAxis(angle * Mathf.Rad2Deg, axis) * rotation; }
        public void RotateAroundLocal(Vector3 axis, float angle) { lr = Norm(lr * Quaternion.AngleAxis(angle * Mathf.Rad2Deg, axis)); }

        public IEnumerator GetEnumerator() { return kids.ToArray().GetEnumerator(); }

        // This transform and every one below it, depth first.
        internal IEnumerable<Transform> All()
        {
            yield return this;
            foreach (Transform k in kids.ToArray())
                foreach (Transform t in k.All()) yield return t;
        }

        static Vector3 Div(Vector3 a, Vector3 b)
        {
            return new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);
        }

        static Quaternion Norm(Quaternion q)
        {
            float m = (float)Math.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
            return m < 1e-6f ? Quaternion.identity : new Quaternion(q.x / m, q.y / m, q.z / m, q.w / m);
        }
    }
}
