// Stand-in for the Unity engine, not Unity's code: 2D physics as plain state. Bodies move by their
// velocity each fixed step (no gravity, no collisions); contacts are the host's to report.
using System.Collections.Generic;
using System.IO;
using System;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode2D { Force, Impulse }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float mass = 1;
        public float drag;
        public float angularDrag = 0.05f;
        public Vector2 centerOfMass;

        public Vector2 position
        {
            get { return transform.position; }
            set { transform.position = new Vector3(value.x, value.y, transform.position.z); }
        }

        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            // Force mode here changes velocity at once by force / mass * fixedDeltaTime; Unity
            // instead gathers the force and applies it during the next physics step.
            velocity += mode == ForceMode2D.Impulse ? force / mass : force / mass * Time.fixedDeltaTime;
        }
    }

    public class Collider2D : Behaviour
    {
        public Rigidbody2D attachedRigidbody { get { return GetComponentInParent<Rigidbody2D>(); } }
    }

    public class BoxCollider2D : Collider2D { }

    public class EdgeCollider2D : Collider2D
    {
        public Vector2[] points = new Vector2[0];
        public int pointCount { get { return points.Length; } }
    }

    public class PolygonCollider2D : Collider2D
    {
        public Vector2[] points = new Vector2[0];

        /// <summary>
        /// The index is ignored and the single points array is replaced by a copy; Unity's SetPath
        /// sets the path at that index, one of pathCount paths.
        /// </summary>
        public void SetPath(int index, Vector2[] points) { this.points = (Vector2[])points.Clone(); }
    }

    public struct ContactPoint2D
    {
        public ContactPoint2D(Vector2 point, Vector2 relativeVelocity) { this.point = point; this.relativeVelocity = relativeVelocity; }

        public Vector2 point { get; }
        public Vector2 relativeVelocity { get; }
    }

    // What the host reports with OnCollisionEnter2D, Stay and Exit: the other collider and the contacts.
    public class Collision2D
    {
        public Collision2D(Collider2D collider, params ContactPoint2D[] contacts) { this.collider = collider; this.contacts = contacts; }

        public Collider2D collider { get; }
        public Transform transform { get { return collider.transform; } }
        public ContactPoint2D[] contacts { get; }
    }

    public struct JointMotor2D
    {
        public float motorSpeed;
        public float maxMotorTorque;
    }

    public struct JointSuspension2D
    {
        public float dampingRatio;
        public float frequency;
        public float angle;
    }

    public class Joint2D : Behaviour
    {
        public Rigidbody2D connectedBody;
    }

    public class AnchoredJoint2D : Joint2D
    {
        public Vector2 anchor;
    }

    public class DistanceJoint2D : AnchoredJoint2D
    {
        public float distance = 1;
    }

    public class FixedJoint2D : AnchoredJoint2D { }

    public class HingeJoint2D : AnchoredJoint2D { }

    public class WheelJoint2D : AnchoredJoint2D
    {
        public JointMotor2D motor;
        public JointSuspension2D suspension;
    }

    public static class Physics2D
    {
        internal static readonly HashSet<(Collider2D, Collider2D)> ignored = new HashSet<(Collider2D, Collider2D)>();

        public static void IgnoreCollision(Collider2D collider1, Collider2D collider2, bool ignore = true)
        {
            ignored.Remove((collider2, collider1));
            if (ignore) ignored.Add((collider1, collider2));
            else ignored.Remove((collider1, collider2));
        }

        public static bool GetIgnoreCollision(Collider2D collider1, Collider2D collider2)
        {
            return ignored.Contains((collider1, collider2)) || ignored.Contains((collider2, collider1));
        }
    }

    public struct LayerMask
    {
        static string[] layers;

        // Reads the layer names from ProjectSettings/TagManager.asset; an unknown name gives -1.
        public static int NameToLayer(string layerName)
        {
            if (layers == null)
                layers = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "ProjectSettings", "TagManager.asset"))
                    .SkipWhile(line => line.Trim() != "layers:").Skip(1).TakeWhile(line => line.TrimStart().StartsWith("-"))
                    .Select(line => line.Trim().Substring(1).Trim()).ToArray();
            return string.IsNullOrEmpty(layerName) ? -1 : Array.IndexOf(layers, layerName);
        }
    }
}
