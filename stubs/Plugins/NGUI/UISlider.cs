// Stand-in for the NGUI package: UISlider, a progress bar the user can drag.
public class UISlider : UIProgressBar
{
}
