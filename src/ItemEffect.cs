/*
 * Animates an item icon and its glow through three phases with NGUI tweens: a pop-in appearance, a
 * looping pulse while the buff lasts, and a shrink-out that destroys the object. SetupEffect sets
 * the icon and starts the appearance; StartLoopBuff and EndBuff reuse the tween components that
 * StartAppearEffect caches, so it must run before either of them. Each phase rewrites the from and
 * to values, curves and styles, then resets and enables the tweens to restart them.
 */
using UnityEngine;

public class ItemEffect : MonoBehaviour
{
    [SerializeField]
    private UISprite effect;
    private TweenScale effectTweenScale;
    
    [SerializeField]
    private UISprite effectGlow;
    private TweenScale glowTweenScale;
    private TweenRotation glowTweenRotate;

    public UISprite Effect
    {
        get { return effect; }
        set { effect = value; }
    }

	void Awake()
    {
	}
	
	public void SetupEffect(string iconName)
	{
		effect.spriteName = iconName;
		StartAppearEffect();
	}
	
    void Update()
    {
    }
    
    public void StartAppearEffect()
    {
    	// Tween components are looked up here rather than in Awake, so effect and effectGlow must
    	// already carry TweenScale and TweenRotation.
    	effectTweenScale = effect.GetComponent<TweenScale>();
    	
    	glowTweenScale = effectGlow.GetComponent<TweenScale>();
    	glowTweenRotate = effectGlow.GetComponent<TweenRotation>();
     
     	// effect
    	effectTweenScale.animationCurve = new AnimationCurve(
    		new Keyframe(0,0,0,1),
    		new Keyframe(0.8f,1.2f),
    		new Keyframe(1,1,1,0)
    		);
        // The curve overshoots to 1.2 at 80% of the time and settles at 1, so the icon grows from
        // 0 past 76.8 to 64 units.
        effectTweenScale.from = Vector3.zero;
        effectTweenScale.to = new Vector3(64,64,1);
        
        effectTweenScale.style = UITweener.Style.Once;
        effectTweenScale.ResetToBeginning();
        effectTweenScale.enabled = true;
     
     	// glow
        glowTweenScale.animationCurve = new AnimationCurve(
    		new Keyframe(0,0,0,1),
    		new Keyframe(0.8f,1.1f),
    		new Keyframe(1,1,1,0)
    		);
        // The glow curve peaks at 1.1, so it overshoots to 70.4 before settling at 64.
        glowTweenScale.from = Vector3.zero;
        glowTweenScale.to = new Vector3(64,64,1);
        
        // The glow swings once from 45 to -45 degrees about Z while it grows.
        glowTweenRotate.from = new Vector3(0,0,45);
        glowTweenRotate.to = new Vector3(0,0,-45);
        
        glowTweenScale.style = UITweener.Style.Once;
        glowTweenRotate.style = UITweener.Style.Once;
        glowTweenScale.ResetToBeginning();
        glowTweenScale.enabled = true;
        glowTweenRotate.ResetToBeginning();
        glowTweenRotate.enabled = true;
    }
    
    public void StartLoopBuff()
    {
    	Debug.Log("StartLoopBuff");
   		// Pulses the glow between 64 and 80 while it rocks between -25 and 25 degrees; PingPong
   		// keeps both tweens repeating until EndBuff sets them back to Once.
   		glowTweenScale.from = new Vector3(64,64,1);
        glowTweenScale.to = new Vector3(80,80,1);
        glowTweenScale.animationCurve = new AnimationCurve(
    		new Keyframe(0,0,0,1),
    		new Keyframe(1,1,1,0)
    		);
        
        glowTweenRotate.from = new Vector3(0,0,-25);
        glowTweenRotate.to = new Vector3(0,0,25);
        glowTweenScale.ResetToBeginning();
        glowTweenScale.enabled = true;
        glowTweenRotate.ResetToBeginning();
        glowTweenRotate.enabled = true;
                
        glowTweenScale.style = UITweener.Style.PingPong;
        glowTweenRotate.style = UITweener.Style.PingPong;
    }
    
    public void EndBuff()
    {
    	// effect
    	effectTweenScale.from = new Vector3(64,64,1);
        effectTweenScale.to = new Vector3(0,0,0);
        effectTweenScale.style = UITweener.Style.Once;
        effectTweenScale.ResetToBeginning();
        effectTweenScale.enabled = true;
        // Names SelfDestroy as the finish callback of the icon shrink; the glow tweens set no
        // callback.
        effectTweenScale.callWhenFinished = "SelfDestroy";
        
        // glow
    	glowTweenScale.from = new Vector3(64,64,1);
        glowTweenScale.to = new Vector3(0,0,0);
        
        glowTweenScale.style = UITweener.Style.Once;
        // The rotation keeps its last from and to range, so after StartLoopBuff it plays the -25
        // to 25 swing once while the glow shrinks.
        glowTweenRotate.style = UITweener.Style.Once;
        glowTweenScale.ResetToBeginning();
        glowTweenScale.enabled = true;
        glowTweenRotate.ResetToBeginning();
        glowTweenRotate.enabled = true;
    }
    
    public void SelfDestroy()
    {
    	Destroy(gameObject);
    }
}
