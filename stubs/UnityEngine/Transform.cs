// Stand-in for the Unity engine's Transform (not the engine): local pose, parent/child tree,
// world pose computed through the parents.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum Space { World, Self }

    public class Transform : Component
    {
        internal Transform 父;
        internal readonly List<Transform> 子物体 = new List<Transform>();
        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        internal IEnumerable<Transform> 子树()
        {
            yield return this;
            foreach (Transform c in 子物体.ToList())
                foreach (Transform t in c.子树()) yield return t;
        }

        public Transform parent { get => 父; set => SetParent(value); }
        public Transform root => 父 == null ? this : 父.root;

        public Vector3 position
        {
            get => 父 == null ? localPosition : 父.TransformPoint(localPosition);
            set => localPosition = 父 == null ? value : 父.InverseTransformPoint(value);
        }
        public Quaternion rotation
        {
            get => 父 == null ? localRotation : 父.rotation * localRotation;
            set => localRotation = 父 == null ? value : Quaternion.Inverse(父.rotation) * value;
        }
        /// <summary>
        /// In this stub lossyScale is the parent's lossyScale times localScale, component by
        /// component, with rotation ignored. Unity derives lossyScale from the whole world matrix,
        /// so the two can differ under a rotated parent with non-uniform scale.
        /// </summary>
        public Vector3 lossyScale => 父 == null ? localScale : Vector3.Scale(父.lossyScale, localScale);
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 localEulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }
        public Vector3 up => rotation * Vector3.up;
        public Vector3 right => rotation * Vector3.right;
        public Vector3 forward => rotation * Vector3.forward;

        public void SetPositionAndRotation(Vector3 position, Quaternion rotation)
        {
            this.position = position;
            this.rotation = rotation;
        }

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 local = localPosition + localRotation * Vector3.Scale(localScale, p);
            return 父 == null ? local : 父.TransformPoint(local);
        }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 inParent = 父 == null ? p : 父.InverseTransformPoint(p);
            Vector3 v = Quaternion.Inverse(localRotation) * (inParent - localPosition);
            return new Vector3(除(v.x, localScale.x), 除(v.y, localScale.y), 除(v.z, localScale.z));
        }
        static float 除(float a, float b) => b == 0f ? 0f : a / b;
        public Vector3 TransformDirection(Vector3 d) => rotation * d;

        public void Rotate(Vector3 eulers, Space relativeTo = Space.Self)
        {
            if (relativeTo == Space.Self) localRotation = localRotation * Quaternion.Euler(eulers);
            else rotation = Quaternion.Euler(eulers) * rotation;
        }

        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            父?.子物体.Remove(this);
            父 = p;
            p?.子物体.Add(this);
            if (worldPositionStays)
            {
                Vector3 ps = p == null ? Vector3.one : p.lossyScale;
                // When the world pose is kept, the new localScale here is the old lossy scale
                // divided component by component by the parent's lossy scale, with rotation
                // ignored. Unity does not work it out this way under rotated, non-uniformly scaled
                // parents.
                localScale = new Vector3(除(scale.x, ps.x), 除(scale.y, ps.y), 除(scale.z, ps.z));
                position = pos;
                rotation = rot;
            }
            if (gameObject != null && !gameObject.已销毁) StandInEngine.刷新生命周期(gameObject);
        }

        /// <summary>A child by name, or a path of names separated by '/'.</summary>
        public Transform Find(string n)
        {
            Transform t = this;
            foreach (string part in n.Split('/'))
            {
                t = t.子物体.FirstOrDefault(c => c.name == part);
                if (t == null) return null;
            }
            return t;
        }
    }
}
