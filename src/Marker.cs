/*
 * Component exposing an inspector-assigned integer id through a read-only property.
 */
using UnityEngine;

public class Marker : MonoBehaviour
{
    [SerializeField] private int id;

    public int Id
    {
        get { return id; }
    }
}
