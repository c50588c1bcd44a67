// Stand-in for the Unity engine: only the vector math and physics that src/ uses. Physics casts
// every ray against one ground plane that a caller may set, flat ground at y = 0 by default.
using System;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public float magnitude => MathF.Sqrt(x * x + y * y);

        public void Normalize()
        {
            float length = magnitude;
            if (length > 0)
            {
                x /= length;
                y /= length;
            }
        }

        public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public float magnitude => MathF.Sqrt(Dot(this, this));

        public Vector3 normalized
        {
            get
            {
                float length = magnitude;
                return length > 0 ? new Vector3(x / length, y / length, z / length) : zero;
            }
        }

        public static Vector3 zero => new Vector3(0, 0, 0);

        public static Vector3 up => new Vector3(0, 1, 0);

        public static Vector3 down => new Vector3(0, -1, 0);

        public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);

        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);

        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
    }

    public static class Mathf
    {
        public const float Rad2Deg = (float)(180 / Math.PI);

        public static float Acos(float f) => MathF.Acos(f);

        public static float Clamp(float value, float min, float max) => value < min ? min : (value > max ? max : value);
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public Vector3 normal;
    }

    public static class Physics
    {
        /// <summary>
        /// The one ground plane, as a point on it and its unit normal.
        /// </summary>
        public static Vector3 groundPoint = Vector3.zero;
        public static Vector3 groundNormal = Vector3.up;

        /// <summary>
        /// Tests the ray against the one plane and ignores layerMask; Unity's Physics.Raycast tests
        /// the scene's colliders on the layers that layerMask lets through.
        /// </summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default;
            direction = direction.normalized;
            float facing = Vector3.Dot(direction, groundNormal);
            if (facing == 0)
                return false;
            float distance = Vector3.Dot(groundPoint - origin, groundNormal) / facing;
            if (distance < 0 || distance > maxDistance)
                return false;
            hitInfo.point = origin + direction * distance;
            hitInfo.normal = groundNormal;
            return true;
        }
    }

    public class Transform
    {
        public Vector3 position;

        /// <summary>
        /// Fixed axes, as this stub has no rotation; Unity's Transform.right and forward turn with
        /// the transform's rotation.
        /// </summary>
        public Vector3 right => new Vector3(1, 0, 0);

        public Vector3 forward => new Vector3(0, 0, 1);
    }
}
