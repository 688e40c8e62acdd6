
/// <summary>
/// Plain data holder for a slot number, an acquire time and a selection number that starts at -1
/// until something sets it.
/// </summary>
public class BaseStoreObject
{
	private int slotID;	
	private long acquireTime;
	private int selectID = -1;
	
	public long AcquireTime {
		get {
			return this.acquireTime;
		}
		set {
			acquireTime = value;
		}
	}
	
	public int SlotID {
		get {
			return this.slotID;
		}
		set {
			slotID = value;
		}
	}
	
	public int SelectID {
		get {
			return this.selectID;
		}
		set {
			selectID = value;
		}
	}
}
