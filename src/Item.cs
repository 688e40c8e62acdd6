/*
 * Base class for collectable items. The trigger enter and stay callbacks check that the touching
 * collider's rigidbody carries a Hero whose UnitType is Hero, then call the collider overload of
 * TriggerEffect. Subclasses override that overload and the GameEventType overload, which applies
 * the item's effect on later use and reports success as a bool. A picked item disables its
 * collider and sends Item/HERO_PICKED to its PlayMaker FSM. DestroyItem instead fades the skeleton
 * alpha and floats the object up until DestroySelf removes it.
 */
using UnityEngine;
using System.Collections;


public abstract class Item : MonoBehaviour {
    protected const string RESOURCE_MP_EFFECT = "Prefabs/Effects/Energy";
    protected const string RESOURCE_HEALING = "Prefabs/Effects/Healing";
    protected const string RESOURCE_HEALING_CAST = "Effect/Item/healing/healing_casting";
	
	protected PlayMakerFSM			fsm;
    protected SkeletonComponent		sprite;

    private bool					autoCollect;

    /// <summary>
    /// Defaults to 1. Some subclasses overwrite it from the definition's affectedValue when
    /// triggered.
    /// </summary>
    public float					affectedValue = 1f;

    /// <summary>
    /// The config definition that supplies attributes such as affectedValue. Many subclasses read
    /// it directly, so it must be assigned through ItemDef before the item is triggered.
    /// </summary>
    protected Definition			itemDef;
    
    public GameObject				getItemEffectPref;
    protected GameObject			getItemEffect;
    
    public GameObject				itemGlowEffect;
    
    /// <summary>
    /// Raised by AddToUserProfile with this item as the argument. It is null when there are no
    /// subscribers, which is why the call is guarded.
    /// </summary>
    public event ItemPickHandler	itemPickEvent;



    private int itemLevel;
	public int ItemLevel
	{
      get{ return itemLevel;}
	  set{ itemLevel = value;}
	}

    /// <summary>
    /// The lowest y the item may sit at. Update snaps the item back up to this height.
    /// </summary>
    private float floorHeight = 0.11f;
    public float FloorHeight {
        get {
            return floorHeight;
        }
        set {
            floorHeight = value;
        }
    }

    public Definition ItemDef{
        get { return itemDef;}
        set { itemDef = value;}
    }

    MeshRenderer[] meshRenders = null;

    /// <summary>
    /// fsm is searched in children, so the FSM may live on a child object. sprite is what
    /// SetSpriteAlpha fades.
    /// </summary>
    protected virtual void Awake() {
        fsm = GetComponentInChildren<PlayMakerFSM>();
        sprite = GetComponent<SkeletonComponent>();
        meshRenders = GetComponentsInChildren<MeshRenderer>();
    }

    /// <summary>
    /// Both enter and stay call TriggerEffect, and stay repeats every physics step while the
    /// colliders overlap. Disabling the collider in SentDestoryEvent is what ends these repeated
    /// calls after a pickup.
    /// </summary>
    public virtual void OnTriggerEnter(Collider otherCollider) {

        if (IsPickedByHero(otherCollider)) {
            TriggerEffect(otherCollider);
        }
    }

    public virtual void OnTriggerStay(Collider otherCollider) {
        if (IsPickedByHero(otherCollider)) {
            TriggerEffect(otherCollider);
        }
    }

    /// <summary>
    /// Looks up fsm itself if it is still null, so it works even when called before Awake has
    /// assigned it.
    /// </summary>
    public void SetAppearTime(float appearTime) {
        if (fsm == null)
            fsm = GetComponentInChildren<PlayMakerFSM>();
        fsm.FsmVariables.GetFsmFloat("appearDuration").Value = appearTime;
    }

    /// <summary>
    /// Writes the FSM bool autoCollect. Unlike SetAppearTime it does not look up fsm, so Awake must
    /// already have run.
    /// </summary>
    public void SentAutoCollect(Hero hero, bool autoCollect)
    {
        fsm.FsmVariables.GetFsmBool("autoCollect").Value = autoCollect;
    }
    /// <summary>
    /// An item falling to y 0.05 with the default floor of 0.11 is moved to 0.11 and its rigidbody
    /// is put to sleep, which stops the fall.
    /// </summary>
    public void Update()
	{
        if (rigidbody != null) {
            if (transform.position.y < floorHeight) {
                Vector3 temp = transform.position;
                temp.y = floorHeight;
                transform.position = temp;
                rigidbody.Sleep();
            }
        }
    }


    /// <summary>
    /// Expects the other collider to have an attached rigidbody. A Hero component is not enough on
    /// its own: its UnitType must also be Hero.
    /// </summary>
    private bool IsPickedByHero(Collider collider) {
        Hero hero = collider.attachedRigidbody.GetComponent<Hero>();

        if (hero != null)
            return hero.UnitType == UnitType.Hero;
        else
            return false;
    }

    /// <summary>
    /// Turns off gravity, then fades alpha from 1 to 0 over one second while iTween raises the
    /// object by 0.5 over the same second. When the move ends, the oncomplete message DestroySelf
    /// removes the GameObject.
    /// </summary>
    public void DestroyItem() {
        if(rigidbody != null) {
            rigidbody.useGravity = false;
            rigidbody.Sleep();
        }
        FadeOut();
        iTween.MoveAdd(gameObject, iTween.Hash("y", 0.5, "time", 1f, "LoopType", iTween.LoopType.none, "easetype", iTween.EaseType.linear,
                                               "oncomplete", "DestroySelf"));
    }

    public void FadeOut() {
        iTween.ValueTo(gameObject, iTween.Hash("from", 1, "to", 0, "time", 1f, "easetype", iTween.EaseType.linear,
                                               "onupdate", "SetSpriteAlpha"));
    }

    /// <summary>
    /// The iTween onupdate target. Items without a SkeletonComponent simply skip the alpha change.
    /// </summary>
    void SetSpriteAlpha(float value) {
        if (sprite != null)
            sprite.skeleton.A = value;
    }

    public virtual void PlaySfx() {
        // child override it
    }

    protected virtual void PlayGetItemEffect() {
        // child override it
    }

	/// <summary>
	/// Loads a prefab from Resources and places it at the box collider's world-space centre in x
	/// and y, keeping the z of the rigidbody's parent. It then parents the effect to the collider
	/// so it moves with it. Any failure, such as a missing prefab, a non-box collider or a
	/// rigidbody without a parent, is logged as a warning with the path instead of thrown.
	/// </summary>
	public void PlaySpecifictHealEffect(string resourcePath, Collider collider) {

        // make sure result is not null
        try {
            GameObject effect =
                (GameObject)Instantiate(Resources.Load(resourcePath,
                                                       typeof(GameObject)));

            Vector3 effectPosition = collider.attachedRigidbody.transform.parent.position;

            BoxCollider boxCollider = (BoxCollider)collider;
            Transform colliderTransform = collider.transform;
            Vector2 colliderCenter = colliderTransform.TransformPoint(boxCollider.center);

            effectPosition.x = colliderCenter.x;
            effectPosition.y = colliderCenter.y;
            effect.transform.position = effectPosition;

            effect.transform.parent = collider.transform;
        }
        catch (System.Exception e) {
            Debug.LogWarning(e.Message + "\n" + resourcePath);
        }
    }

    protected void DestroySelf() {
        Destroy(gameObject);
    }

	/// <summary>
	/// Disables the collider so trigger callbacks stop, then hands removal to the FSM through the
	/// Item/HERO_PICKED event. fsm must already be set.
	/// </summary>
	protected void SentDestoryEvent() {
        if (rigidbody != null) {
            rigidbody.useGravity = false;
            rigidbody.Sleep();
        }
        collider.enabled = false;
        fsm.SendEvent("Item/HERO_PICKED");
		
	}

    /// <summary>
    /// The defaults: contact only logs and removes the item, and event use logs and returns false,
    /// meaning no effect was applied.
    /// </summary>
    public virtual void TriggerEffect(Collider collider) {
        Debug.Log(name + " add to item inventory");
        SentDestoryEvent();
    }

    public virtual bool TriggerEffect(GameEventType eventType, Hashtable args) {
        Debug.Log(name + " have not trigger any effect");
        return false;
    }

    /// <summary>
    /// Keeps one buff component of each type per hero. The first use adds the component and
    /// initialises it, and later uses stack onto the existing one.
    /// </summary>
    protected void AddBuff<TBuff>(Hero hero, BuffData buffData) where TBuff : Buff {
        TBuff buff = hero.GetComponent<TBuff>();
        if (buff == null) {
            hero.gameObject.AddComponent<TBuff>().AddBuff(buffData);
        } else
            buff.AddStack(buffData);
    }

    public virtual void AddToUserProfile(int qty) {
        if (itemPickEvent != null)
            itemPickEvent(this);
    }

    /// <summary>
    /// Not a Unity callback name, so it runs only if called explicitly. The button throws the item
    /// up and to the left with velocity (-200, 200, 0).
    /// </summary>
    public void OnGUI2() {
        if(GUI.Button(new Rect(10, 280, 140, 90), "up")){
            rigidbody.isKinematic = false;
            rigidbody.useGravity = true;
            rigidbody.WakeUp();
            rigidbody.velocity= new Vector3(-200, 200,0);
        }
    }
}
