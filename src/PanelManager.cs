using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Keeps named popups in show order and places one shared backdrop just behind the newest popup so
/// touches cannot reach anything under it.
/// </summary>
public class PanelManager : MonoBehaviour {
	/// <summary>
	/// The panel group information.
	/// This is just a hash map to store the pairs of any panel group name (as a unique key) and 
	/// panel group script (the instance of UIPanelGroup).
	/// </summary>
	private Dictionary<string ,UIPanelGroup> panelGroup;
	/// <summary>
	/// The panel sequence.
	/// The panel sequence is a list of panel group name key, representing the sequential order of showing panel group. The most 
	/// recent showing panel group will be at the end of the list.
	/// </summary>
	private List<string> panelSequence;
	/// <summary>
	/// The root of screen plane.
	/// The screen prefab, this is the plane who prevents user to touch the GUI outside the last pop-up. 
	/// I left it public because of the issue: the anchor problem
	/// </summary>
	public GameObject screenPlane;
	/// <summary>
	/// The screen plane clone.
	/// Because we need to create the new screen plane and follow the last pop-up, we need to create the clone(instance) 
	/// of the prefab.
	/// </summary>
	private GameObject screenPlaneClone;
	/// <summary>
	/// The tween alpha.
	/// A fading tweener on the child of screen plane 
	/// </summary>
	private TweenAlpha tweenAlpha;
	/// <summary>
	/// The panel diff is a reminder saying that we should refine the panel-depth solution later. Use camera-depth instead
	/// of panel-depth.
	/// </summary>
	private const int panelDiff = 5;
	private Vector2 size = new Vector2(1280, 720);
	private bool showPlane;

	/// <summary>
	/// [For coding debug only], this is how programmer can know how many pop-ups we have. Because we only need to avoid touch 
	/// GUI when more than one pop-up.
	/// </summary>
	/// <value>The screen plane clone.</value>
	public GameObject ScreenPlaneClone {
		get {
			return screenPlaneClone;
		}
		set {
			screenPlaneClone = value;
		}
	}

	/// <summary>
	/// Will be called automatically when script awakes.
	/// </summary>
	public void Awake(){
		panelGroup = new Dictionary<string ,UIPanelGroup>();
		panelSequence = new List<string>();
		
		// The backdrop is cloned once and kept across scene loads, so one instance serves every
		// scene; reset leaves it hidden until a popup is shown.
		screenPlaneClone = (GameObject) Instantiate(screenPlane);
		screenPlaneClone.name = screenPlane.name;
		tweenAlpha = screenPlaneClone.GetComponentInChildren<TweenAlpha>();
		ResetPanelManager();//for safety
		GameObject.DontDestroyOnLoad(screenPlaneClone);
	}

	/// <summary>
	/// Add the specific key value pairs to our table for future displaying usage. Note that the key is arbitraty. But you should
	/// have the corresponding arguments when you want to use /ref AddPanel function.
	/// </summary>
	/// <param name="name">Name of the key</param>
	/// <param name="panelGroup">The script attached to the root of pop-up</param>
	public void AddPanel(string name,UIPanelGroup panelGroup)
	{
		// A name already present is overwritten, so the latest registration wins.
		if(!this.panelGroup.ContainsKey(name))
		{
			this.panelGroup.Add(name, panelGroup);

		}
		else
		{
			this.panelGroup[name] = panelGroup;
		}
		
	}
	
	/// <summary>
	/// Shows the specific pop-up panel. Note that the root of the panel should be a child of 
	/// screenPlaneClone. 
	/// </summary>
	/// <param name="name">Name.</param>
	public void ShowPanel(string name)
	{
		//Show pop-up
		panelGroup[name].Show();
		
		//Record the most recent showing pop-up
		panelSequence.Add (name);

		//Set the depth
		Vector3 depth = panelGroup[name].transform.localPosition;
		// Each popup sits 5 units closer than the previous one, e.g. the third open popup gets z =
		// -15.
		depth.z = -panelDiff*panelSequence.Count;
		panelGroup[name].transform.localPosition = depth; 
		
		//Show/Move the screen plane
		depth = screenPlaneClone.transform.position;
		// The backdrop goes 0.5 behind the popup it blocks, so it stays under that popup yet over
		// every earlier one.
		depth.z = panelGroup[name].transform.position.z + 0.5f;
		screenPlaneClone.transform.position = depth;
		screenPlaneClone.SetActive(true);
		
	}
		
	/// <summary>
	/// Closes the specific panel. But the rest panels and screen plane (child) will still be open. Usually you don't need to use this function.
	/// </summary>
	/// <param name="name">Name.</param>
	public void ClosePanel(string name)
	{
		panelGroup[name].Hide();
	}
	
	/// <summary>
	/// Closes the last showing panel, and checks whether we still have last pop-up exist. If so, screen place will appear at the position in front of the
	/// most recent one. Otherwise, it will disappear.
	/// </summary>
	public void CloseLastPanel()
	{
		// Hide and Remove pop-up
		if(panelSequence.Count > 0)
		{	
			panelGroup[panelSequence[panelSequence.Count-1]].Hide();
			panelSequence.RemoveAt(panelSequence.Count-1);
		}
		
		//Do we have the rest of panels?
		if(panelSequence.Count > 0)
		{
				//Set the depth
				Vector3 depth = panelGroup[panelSequence[panelSequence.Count-1]].transform.localPosition;
				// This sets local z to -5 per popup, as ShowPanel does, so a popup revealed here
				// gets the depth it had when first shown.
				depth.z = -panelDiff*panelSequence.Count; //I changed the depth system a little bit. 
				panelGroup[panelSequence[panelSequence.Count-1]].transform.localPosition = depth; 
				panelGroup[panelSequence[panelSequence.Count-1]].Show();
				
				//Show/Move the screen plane
				depth = screenPlaneClone.transform.position;
				depth.z = panelGroup[panelSequence[panelSequence.Count-1]].transform.position.z + 0.5f;
				screenPlaneClone.transform.position = depth;
				// This activates the prefab, not the clone; the clone stays as it was, active from
				// the earlier show.
				screenPlane.SetActive(true);
				
		}
		else
		{
			screenPlaneClone.SetActive(false);
		}

	}
	
	/// <summary>
	/// Resets the panel manager. If we still have panels exist, you can also use this to clear.
	/// </summary>
	public void ResetPanelManager()
	{
		if (screenPlaneClone != null)
		{	
			if(panelSequence!=null) panelSequence.Clear();

			screenPlaneClone.transform.position = Vector3.zero;
			screenPlaneClone.SetActive(false);
		}
	}
	
	/// <summary>
	/// Fades out screen plane. If the screen plane is fading, I will ignore this function call. With few-seconds-passed parameters
	/// (receiver) Send a message to the receiver object when the tweening finishes
	/// </summary>
	/// <param name="receiver">Screen plane itself.</param>
	/// <param name="function">"OnFadingFinishActiveObject" in our code.</param>
	public void FadeOut(GameObject receiver, string function)
	{
		if (tweenAlpha)
		{
			// A fade-out already running is left alone and this call is dropped; FadeIn has no
			// such guard and restarts the tween.
			if(!tweenAlpha.enabled)
			{
				screenPlaneClone.SetActive(true);
				
				tweenAlpha.from = 1f;
				tweenAlpha.to = 0f;
				tweenAlpha.eventReceiver = receiver;
				tweenAlpha.callWhenFinished = function;
				// Rewinding before enabling makes the tween start from its from value instead of
				// where it last stopped.
				tweenAlpha.ResetToBeginning();
				tweenAlpha.enabled = true;
			}
		}
	}
	
	/// <summary>
	/// Fades in.
	/// </summary>
	/// <param name="receiver">Receiver.</param>
	/// <param name="function">Function.</param>
	public void FadeIn(GameObject receiver, string function)
	{
		if (tweenAlpha)
		{
			screenPlaneClone.SetActive(true);
			tweenAlpha.from = 0f;
			tweenAlpha.to = 1f;
			tweenAlpha.eventReceiver = receiver;
			tweenAlpha.callWhenFinished = function;
			tweenAlpha.ResetToBeginning();
			tweenAlpha.enabled = true;
		}
	}

	public void OnGui2()
	{
		if (GUI.Button(new Rect(0, 0, size.x, size.y), string.Empty))
		if (showPlane)
		{
			showPlane = false;
		}


		
		if (!showPlane)
		{
			if (GUI.Button(new Rect(0, 0, 200, 80), "1024x768"))
			{
				size = new Vector2(1024, 768);
			}
			
			if (GUI.Button(new Rect(0, 0, 200, 80), "1280x720"))
			{
				size = new Vector2(1280, 720);
			}
		}
	}
}
