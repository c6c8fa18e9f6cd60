/*
 * Keeps the object on the ground. Each frame it casts a vertical line at the object's x and z,
 * from startOffset down to endOffset, against the named layer, and moves the object's height to
 * the hit point either smoothly or at once.
 */
using UnityEngine;

public class HighController : MonoBehaviour {
    [Range(0,10)]
    public float startOffset = 5;
    [Range(-10, 0)]
    public float endOffset = -5;
    public string LayerName = "Ground";
    public bool Smooth = true;

    private float SmoothVel ;
    private float SmoothingFactor = 0.08f;
    private Vector3 currentPos = Vector3.zero;
    private Vector3 from = Vector3.zero;
    private Vector3 to = Vector3.zero;


    RaycastHit hitInfo;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        currentPos = transform.position;
        from.x = currentPos.x; from.y = startOffset; from.z = currentPos.z;
        to.x = currentPos.x; to.y = endOffset; to.z = currentPos.z;
        Debug.DrawLine(from, to, Color.red);
        // The offsets are world heights, not heights relative to the object, and with no hit the
        // height stays unchanged.
        if (Physics.Linecast(from,to,out hitInfo, 1 << LayerMask.NameToLayer(LayerName)))
        {
            if (Smooth)
            {
                // SmoothVel carries the damping velocity between frames, and SmoothingFactor of
                // 0.08 is roughly the time in seconds to settle on the ground.
                currentPos.y = Mathf.SmoothDamp(currentPos.y, hitInfo.point.y, ref SmoothVel, SmoothingFactor);
            }
            else
            {                
                currentPos.y = hitInfo.point.y;
            }
        }
        transform.position = currentPos;
	}
}
