// Stand-in for UnityEngine's Transform, RectTransform and RectTransformUtility.
using System;
using System.Collections;
using System.Collections.Generic;
using Rotation = System.Numerics.Quaternion;
using Numeric = System.Numerics.Vector3;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        private Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        internal Rotation rotation = Rotation.Identity;

        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1, 1, 1);

        public Transform parent
        {
            get { return parentTransform; }
            set { SetParent(value); }
        }

        public Transform root
        {
            get { return parentTransform == null ? this : parentTransform.root; }
        }

        public int childCount
        {
            get { return children.Count; }
        }

        /// <summary>
        /// Unity's SetParent keeps the world position by default; this stub keeps localPosition, so
        /// the world position moves with the new parent.
        /// </summary>
        public void SetParent(Transform newParent)
        {
            parentTransform?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public IEnumerator GetEnumerator()
        {
            return new List<Transform>(children).GetEnumerator();
        }

        public Vector3 position
        {
            // Unity also applies the parents' rotation and scale here; this stub only adds their
            // positions.
            get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
            set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
        }

        public Vector3 eulerAngles
        {
            get
            {
                Vector3 f = forward;
                Vector3 r = right;
                Vector3 u = Turn(new Vector3(0, 1, 0));
                float pitch = MathF.Asin(Math.Clamp(-f.y, -1f, 1f));
                float yaw = MathF.Atan2(f.x, f.z);
                float roll = MathF.Atan2(r.y, u.y);
                return new Vector3(Degrees(pitch), Degrees(yaw), Degrees(roll));
            }
            set
            {
                rotation = FromEuler(value);
            }
        }

        public Vector3 forward
        {
            get { return Turn(new Vector3(0, 0, 1)); }
        }

        public Vector3 right
        {
            get { return Turn(new Vector3(1, 0, 0)); }
        }

        public void Rotate(Vector3 axis, float angle)
        {
            Numeric n = Numeric.Normalize(new Numeric(axis.x, axis.y, axis.z));
            rotation = Rotation.Normalize(rotation * Rotation.CreateFromAxisAngle(n, angle * MathF.PI / 180f));
        }

        public void Rotate(Vector3 eulers)
        {
            rotation = Rotation.Normalize(rotation * FromEuler(eulers));
        }

        internal void RotateWorld(Vector3 radiansPerAxis)
        {
            Numeric n = new Numeric(radiansPerAxis.x, radiansPerAxis.y, radiansPerAxis.z);
            float angle = n.Length();
            if (angle > 0)
            {
                rotation = Rotation.Normalize(Rotation.CreateFromAxisAngle(n / angle, angle) * rotation);
            }
        }

        internal Vector3 Turn(Vector3 v)
        {
            Numeric n = Numeric.Transform(new Numeric(v.x, v.y, v.z), rotation);
            return new Vector3(n.X, n.Y, n.Z);
        }

        private static Rotation FromEuler(Vector3 e)
        {
            const float toRadians = MathF.PI / 180f;
            return Rotation.CreateFromYawPitchRoll(e.y * toRadians, e.x * toRadians, e.z * toRadians);
        }

        private static float Degrees(float radians)
        {
            float d = radians * 180f / MathF.PI % 360f;
            return d < 0 ? d + 360f : d;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition
        {
            get { return new Vector2(localPosition.x, localPosition.y); }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }
    }

    public static class RectTransformUtility
    {
        /// <summary>
        /// Unity projects the point through the camera onto the rectangle's plane and returns false
        /// when it misses. This stub ignores the camera, rotation and pivot, subtracts the rect's
        /// position and always returns true.
        /// </summary>
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera camera, out Vector2 localPoint)
        {
            Vector3 origin = rect == null ? Vector3.zero : rect.position;
            localPoint = new Vector2(screenPoint.x - origin.x, screenPoint.y - origin.y);
            return true;
        }
    }
}
