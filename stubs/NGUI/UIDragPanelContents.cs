// Stand-in for NGUI 2's UIDragPanelContents (the older name of UIDragScrollView, still used here).
public class UIDragPanelContents : UIDragScrollView
{
}
