/*
 * Re-raises the Unity collision and trigger messages this GameObject receives as C# events, so
 * components elsewhere can react to its physics contacts. PlayerAction subscribes to the trigger
 * enter and exit events of its sight object. Each callback does nothing when no handler is
 * subscribed.
 */
using UnityEngine;

public class PhysicsEventDispatcher : MonoBehaviour
{
    public delegate void CollisionHandler(Collision collision);

    public delegate void TriggerHandler(Collider other);

    /// <summary>
    /// Collision events pass the Collision data, while the trigger events below pass the other
    /// Collider.
    /// </summary>
    public event CollisionHandler CollisionEnterHandler;
    public event CollisionHandler CollisionStayHandler;
    public event CollisionHandler CollisionExitHandler;
    public event TriggerHandler TriggerEnterHandler;
    public event TriggerHandler TriggerStayHandler;
    public event TriggerHandler TriggerExitHandler;

    void OnCollisionEnter(Collision collision)
    {
        if (CollisionEnterHandler != null)
            CollisionEnterHandler(collision);
    }

    void OnCollisionStay(Collision collision)
    {
        if (CollisionStayHandler != null)
            CollisionStayHandler(collision);
    }

    void OnCollisionExit(Collision collision)
    {
        if (CollisionExitHandler != null)
            CollisionExitHandler(collision);
    }

    void OnTriggerEnter(Collider other)
    {
        if (TriggerEnterHandler != null)
            TriggerEnterHandler(other);
    }

    void OnTriggerStay(Collider other)
    {
        if (TriggerStayHandler != null)
            TriggerStayHandler(other);
    }

    void OnTriggerExit(Collider other)
    {
        if (TriggerExitHandler != null)
            TriggerExitHandler(other);
    }
}
