/*
 * Holds only a configurable time value, 4 by default, for other code to read.
 */
using UnityEngine;

public class InternalSplash : MonoBehaviour 
{
    public float time = 4;
}
