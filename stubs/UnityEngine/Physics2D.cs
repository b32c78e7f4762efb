// Stand-in for the Unity engine: 2D physics (Rigidbody2D, the colliders and joints, Collision2D,
// Physics2D). There is no physics step: bodies, colliders and joints hold the values set on them,
// forces move nothing, and collisions reach a component only when the start program or a test
// delivers them (OnCollisionEnter2D and the like, by name). Of the queries, a point finds the
// active collider whose shape (a circle) holds it; rays and circles hit nothing.
namespace UnityEngine {
  public enum ForceMode2D { Force, Impulse }
  public enum RigidbodyType2D { Dynamic, Kinematic, Static }

  [System.Flags]
  public enum RigidbodyConstraints2D {
    None = 0, FreezePositionX = 1, FreezePositionY = 2, FreezeRotation = 4, FreezePosition = 3, FreezeAll = 7
  }

  public sealed class Rigidbody2D : Component {
    public Vector2 velocity { get; set; }
    public float angularVelocity { get; set; }
    public RigidbodyType2D bodyType { get; set; }
    public RigidbodyConstraints2D constraints { get; set; }
    public float gravityScale { get; set; } = 1;
    public bool simulated { get; set; } = true;

    /// <summary>The body sits where its transform is.</summary>
    public Vector2 position { get => transform.position; set => transform.position = new Vector3(value.x, value.y, transform.position.z); }
    public float rotation {
      get => transform.eulerAngles.z;
      set { var e = transform.eulerAngles; transform.eulerAngles = new Vector3(e.x, e.y, value); }
    }

    public void MovePosition(Vector2 position) { this.position = position; }
    public void MoveRotation(float angle) { rotation = angle; }

    public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force) { }
    public void AddRelativeForce(Vector2 relativeForce, ForceMode2D mode = ForceMode2D.Force) { }
    public void AddForceAtPosition(Vector2 force, Vector2 position, ForceMode2D mode = ForceMode2D.Force) { }
    public void AddTorque(float torque, ForceMode2D mode = ForceMode2D.Force) { }

    public bool IsTouchingLayers(int layerMask = ~0) => false;
  }

  public class Collider2D : Behaviour {
    public bool isTrigger { get; set; }
    public Bounds bounds => new Bounds(transform.position, Vector3.zero);

    /// <summary>The body on this object or on the nearest parent that has one.</summary>
    public Rigidbody2D attachedRigidbody => GetComponentInParent<Rigidbody2D>();

    /// <summary>Whether the collider's shape holds the world point; a collider of no shape holds none.</summary>
    internal virtual bool holds(Vector2 point) => false;
  }

  public sealed class CircleCollider2D : Collider2D {
    public float radius { get; set; } = 0.5f;

    /// <summary>Around the object's position, the radius scaled as the object is (its larger axis).</summary>
    internal override bool holds(Vector2 point) {
      var scale = transform.lossyScale;
      return (point - (Vector2) transform.position).magnitude <= radius * Mathf.Max(Mathf.Abs(scale.x), Mathf.Abs(scale.y));
    }
  }

  public struct ContactPoint2D {
    public Vector2 point { get; set; }
    public Vector2 normal { get; set; }
  }

  /// <summary>What a delivered collision tells the component: the other side and the contacts.</summary>
  public class Collision2D {
    public Collider2D collider { get; set; }
    Rigidbody2D _rigidbody;
    /// <summary>The other side's body: the one set, else the collider's.</summary>
    public Rigidbody2D rigidbody { get => _rigidbody ?? collider?.attachedRigidbody; set => _rigidbody = value; }
    public ContactPoint2D[] contacts { get; set; } = new ContactPoint2D[0];
    /// <summary>As in Unity, the other body's object, else the other collider's.</summary>
    public GameObject gameObject => rigidbody != null ? rigidbody.gameObject : collider?.gameObject;
    public Transform transform => gameObject?.transform;
  }

  public struct RaycastHit2D {
    public Collider2D collider { get; set; }
    public Rigidbody2D rigidbody => collider != null ? collider.attachedRigidbody : null;
    public Vector2 point { get; set; }
    public Vector2 normal { get; set; }
    public float distance { get; set; }
  }

  public static class Physics2D {
    /// <summary>No physics scene is kept, so a ray hits nothing.</summary>
    public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = ~0) =>
      default;

    /// <summary>The first active collider, on a layer of the mask, that holds the point; else null.</summary>
    public static Collider2D OverlapPoint(Vector2 point, int layerMask = ~0) =>
      System.Array.Find(Object.FindObjectsOfType<Collider2D>(),
        c => c.isActiveAndEnabled && (layerMask & (1 << c.gameObject.layer)) != 0 && c.holds(point));
    public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask = ~0) => new Collider2D[0];

    /// <summary>Nothing collides on its own here, so there is nothing to ignore.</summary>
    public static void IgnoreCollision(Collider2D collider1, Collider2D collider2, bool ignore = true) { }
  }

  public struct JointMotor2D {
    public float motorSpeed { get; set; }
    public float maxMotorTorque { get; set; }
  }

  public class Joint2D : Behaviour {
    public Rigidbody2D connectedBody { get; set; }
  }

  public class AnchoredJoint2D : Joint2D {
    public bool autoConfigureConnectedAnchor { get; set; } = true;
    public Vector2 anchor { get; set; }
    public Vector2 connectedAnchor { get; set; }
  }

  public sealed class HingeJoint2D : AnchoredJoint2D {
    public bool useMotor { get; set; }
    public JointMotor2D motor { get; set; }
    public float jointAngle => 0;
    public float jointSpeed => 0;
  }

  public sealed class WheelJoint2D : AnchoredJoint2D {
    public bool useMotor { get; set; }
    public JointMotor2D motor { get; set; }
    public float jointSpeed => 0;
  }

  public sealed class SliderJoint2D : AnchoredJoint2D {
    public bool useMotor { get; set; }
    public JointMotor2D motor { get; set; }
    public float jointTranslation => 0;
  }

  public sealed class DistanceJoint2D : AnchoredJoint2D {
    public float distance { get; set; }
    public bool autoConfigureDistance { get; set; } = true;
    public bool maxDistanceOnly { get; set; }
  }
}
