using UnityEngine;

/// <summary>
/// The quantity bar of a resource cell. ResourceCell sets numberOfSteps to its count + 1, so the
/// value snaps to whole counts, and reads UIProgressBar.current in its onChange handler.
/// </summary>
public class ResViewScrollBar : UISlider
{
}
