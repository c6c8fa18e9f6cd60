/*
 * Shows a character as a sphere primitive, a child raised half a unit above the root, and meets
 * ICharacter with methods that do nothing.
 */
using UnityEngine;

public class OptimizeActor : MonoBehaviour, ICharacter {
    GameObject body;
	void Awake () {
		body = GameObject.CreatePrimitive(PrimitiveType.Sphere);
		body.transform.SetParent(transform);
		CSTransform.Reset(body.transform);
		body.transform.localPosition = new Vector3(0,0.5f, 0);
	}

	public void Idle () {
	}
	

	public void Walk () {
	}
	

	public void Stop () {
	}
	

	public void Work () {
	}
}
