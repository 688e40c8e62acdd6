/*
 * Spawns falling petal sprites while StartRaining is true, each with a random sprite name, start
 * column, drift and fall time, moved by a TweenPosition that calls TweenFinish on the petal when
 * done. Odd tenths of a second spawn nothing, so at most one petal appears per 0.2 seconds of game
 * time.
 */
using UnityEngine;

public class Raining : MonoBehaviour
{
	[SerializeField]
	private tk2dSprite sprite;
	[SerializeField]
	private string[] spriteName;
	
	bool dropped;
	bool startRaining;
	
	public bool StartRaining
	{
		get { return startRaining; } 
		set { startRaining = value; }
	}
	
	// Use this for initialization
	void Awake () 
	{
		dropped = false;
	}
	
	
	
	// Update is called once per frame
	void Update () 
	{
		if (startRaining)
		{
			// don't add petal too fast, otherwise will kill the FPS
			if ((int)(Time.time*10)%2 != 0)
			{
				dropped = false;
				return;
			}
			
			// dropped limits each even tenth-second window to one petal; the next odd window
			// clears it.
			if (dropped) return;
			dropped = true;
			
			tk2dSprite s = Instantiate(sprite) as tk2dSprite;
			s.SetSprite(spriteName[Random.Range(0, spriteName.Length)]);
			s.gameObject.transform.parent = gameObject.transform;
			s.transform.localScale = Vector3.one;
			
			TweenPosition tween = s.GetComponent<TweenPosition>();
			// Start x is one of five columns: with a 1000 pixel width that gives -500, -300, -100,
			// 100 or 300, and y starts at the top edge.
			tween.from = new Vector3(Screen.width/5*Random.Range(0,5) - Screen.width/2, Screen.height/2, 2);
			tween.to = new Vector3(tween.from.x + Random.Range(0,Screen.width/3), -Screen.height, 2);
			tween.gameObject.transform.localScale = Vector3.one;
			// Integer Random.Range excludes the max, so the fall takes 3 to 7 seconds.
			tween.duration = Random.Range(3, 8);
			tween.eventReceiver = s.gameObject;
			tween.callWhenFinished = "TweenFinish";
		}	
	}
}
