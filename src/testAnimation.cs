/*
 * Plays a named clip on the Animation component of the same GameObject.
 */
using UnityEngine;

public class testAnimation : MonoBehaviour {
	
    public void PlayAnim(string name)
    {
        Animation anim = GetComponent<Animation>();
        anim.Play(name);
    }
}
