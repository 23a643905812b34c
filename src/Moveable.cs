/*
 * A MonoBehaviour with an empty Start, holding no state or behaviour.
 */
using UnityEngine;

public class Moveable : MonoBehaviour
{

    void Start()
    {
    }
}
