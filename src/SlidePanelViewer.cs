using UnityEngine;

public class SlidePanelViewer : MonoBehaviour {

    public UIPlayTween ShowToggle;
    public GameObject PanelContent;
    /// <summary>
    /// Does nothing if the content is already showing, so the tween is not replayed.
    /// </summary>
    public void Show(){
        if (PanelContent.activeSelf)
            return;
        ShowToggle.Play(true);
    }
    public void Hide()
    {
        // Plays the tween in reverse only when the content is active.
        if (PanelContent.activeSelf)
            ShowToggle.Play(false);
    }
    // Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
