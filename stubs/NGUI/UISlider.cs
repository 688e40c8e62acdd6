// Stand-in for NGUI's UISlider: a progress bar the player drags (the value is set by code here).
public class UISlider : UIProgressBar
{
}
