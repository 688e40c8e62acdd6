/*
 * Runs two science lab reveals: a timed tween sequence that shows either a unit model or an icon,
 * and an experience bar that fills across level-ups. SetupAnimation picks model or icon for a
 * definition. Play then runs StartGotchaAnimation, which restarts every tweener in tweenerList and
 * waits through fixed phases that shorten once SkipAnimation raises playSpeed. StopGotchaAnimation
 * stops the tweeners and destroys any model. Separately, SetExpAnimation computes the start and
 * end bar fractions and the level-up count, and StartExpAnimation lets Update move the bar each
 * frame until both are reached.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ScienceLabAnimationController : MonoBehaviour
{
    [SerializeField] private UIPanel panel_Info;
    [SerializeField] private UISprite glowAnimation;
    [SerializeField] private UISprite spriteGlowBase;
    [SerializeField] private UISprite spriteBase;
    [SerializeField] private Transform spriteStars;
    [SerializeField] private UISprite spriteIcon;
    [SerializeField] private UISprite spriteDarkBG;

    [SerializeField] private UISprite spriteDoorLeft;
    [SerializeField] private UISprite spriteDoorRight;
    [SerializeField] private UIPanel panelDoor;

    [SerializeField] private UISprite[] dotsArray;

    [SerializeField] private UIEventListener skipEvent;

    /// <summary>
    /// Cached in Awake from the serialized widgets; each also sits in tweenerList, so restarts and
    /// speed changes reach it.
    /// </summary>
    private TweenAlpha panel_Info_Alpha;
    private TweenAlpha sprite_GlowBase_Alpha;
    private TweenAlpha sprite_Base_Alpha;
    private TweenAlpha sprite_Stars_Alpha;
    private TweenAlpha sprite_DarkBG_Alpha;
    private TweenScale sprite_Base_Scale;
    private TweenScale sprite_Icon_Scale;
    private TweenPosition sprite_Stars_Position;

    /// <summary>
    /// Left door's position tween; its delay plus duration sets when the unit model starts scaling
    /// in.
    /// </summary>
    private TweenPosition doorAnaimtion;

    /// <summary>
    /// Set true when the sequence starts and cleared only by StopGotchaAnimation, not when the
    /// timed phases finish.
    /// </summary>
    public bool IsPlayingAnimation;

    public UIEventListener.VoidDelegate onAnimationEnd;

    private DisplayUnitController unitController;

    /// <summary>
    /// Every tweener that is restarted, stopped and sped up together; SetupAnimation may append a
    /// model scale tween, which StopGotchaAnimation removes.
    /// </summary>
    private List<UITweener> tweenerList;

    private ScienceLabUIController uiMainController;

    /// <summary>
    /// 1 at normal speed and 2 after a skip; the coroutine's wait lengths divide by it.
    /// </summary>
    private float playSpeed = 1f;

    [SerializeField] private UISlider expBar;
    [SerializeField] private ScienceLabInfoViewer afterInfoView;

    private AudioSource animationSfx;

    /// <summary>
    /// Bar fractions from 0 to 1 within a level, set by SetExpAnimation.
    /// </summary>
    private float beforeValue;
    private float afterValue;

    /// <summary>
    /// Seconds for one full sweep of the bar from 0 to 1.
    /// </summary>
    private float lvUpAnimationTime = 0.75f;
    /// <summary>
    /// Level-ups still to show; each wrap of the bar from 1 to 0 uses one.
    /// </summary>
    private int upLevel;

    private BaseData afterInfoDisplayData;

    private bool isExpAnimationPlaying;

    private void Awake()
    {
        uiMainController = GetComponent<ScienceLabUIController>();

        skipEvent.onPress = SkipAnimation;

        panel_Info_Alpha = panel_Info.GetComponent<TweenAlpha>();
        sprite_GlowBase_Alpha = spriteGlowBase.GetComponent<TweenAlpha>();
        sprite_Base_Alpha = spriteBase.GetComponent<TweenAlpha>();
        sprite_Stars_Alpha = spriteStars.GetComponent<TweenAlpha>();
        sprite_DarkBG_Alpha = spriteDarkBG.GetComponent<TweenAlpha>();
        sprite_Base_Scale = spriteBase.GetComponent<TweenScale>();
        sprite_Icon_Scale = spriteIcon.GetComponent<TweenScale>();
        sprite_Stars_Position = spriteStars.GetComponent<TweenPosition>();

        doorAnaimtion = spriteDoorLeft.GetComponent<TweenPosition>();
        TweenAlpha panelAlpha = panelDoor.GetComponent<TweenAlpha>();

        tweenerList = new List<UITweener>();

        // A dot may carry several tweeners, so all of them are collected.
        for (int i = 0; i < dotsArray.Length; i++)
        {
            UITweener[] tweeners = dotsArray[i].GetComponents<UITweener>();
            tweenerList.AddRange(tweeners);
        }

        tweenerList.Add(panel_Info_Alpha);
        tweenerList.Add(sprite_GlowBase_Alpha);
        tweenerList.Add(sprite_Base_Alpha);
        tweenerList.Add(sprite_Stars_Alpha);
        tweenerList.Add(sprite_DarkBG_Alpha);
        tweenerList.Add(sprite_Base_Scale);
        tweenerList.Add(sprite_Icon_Scale);
        tweenerList.Add(sprite_Stars_Position);
        tweenerList.Add(spriteDoorLeft.GetComponent<TweenPosition>());
        tweenerList.Add(spriteDoorRight.GetComponent<TweenPosition>());
        tweenerList.Add(panelAlpha);
        tweenerList.Add(glowAnimation.GetComponent<TweenScale>());
        tweenerList.Add(glowAnimation.GetComponent<TweenRotation>());
        tweenerList.AddRange(glowAnimation.GetComponentsInChildren<TweenAlpha>());
    }

    void Update()
    {
        if (isExpAnimationPlaying)
        {
            // Finishes only when every level-up is spent and the bar has reached the target;
            // snapping to afterValue removes the last frame's overshoot.
            if (upLevel <= 0 && expBar.value >= afterValue)
            {
                isExpAnimationPlaying = false;
                expBar.value = afterValue;

                upLevel = 0;
                afterInfoView.gameObject.SetActive(true);

                if (animationSfx != null)
                {
                    animationSfx.Stop();
                }
            }
            else
            {
                // At 0.75 s per sweep, a 0.02 s frame adds about 0.027.
                expBar.value += Time.deltaTime / lvUpAnimationTime;
                // Each wrap counts as one level-up, and the viewer is refreshed with the raised
                // Level. Example: before 0.5, after 0.25 and upLevel 2 fill 0.5 to 1, then 0 to 1,
                // then 0 to 0.25.
                if (expBar.value >= 1)
                {
                    expBar.value = 0;
                    upLevel--;

                    if (afterInfoDisplayData is UnitData)
                    {
                        UnitData data = (UnitData)afterInfoDisplayData;
                        data.Level++;
                        afterInfoView.RefreshInfo(data);
                    }
                    else if (afterInfoDisplayData is SkillData)
                    {
                        SkillData data = (SkillData)afterInfoDisplayData;
                        data.Level++;
                        afterInfoView.RefreshInfo(data);
                    }
                }

            }

        }

    }



    public void SetupAnimation(Definition def)
    {
        Configuration config = ConfigGroup.GetConfigByKey(def.Key);
        if (config is ArmyUnitConfiguration || config is EnvUnitConfiguration)
        {
            // Army and environment units get a model; any other config shows an icon instead.
            Definition unitDef = ConfigGroup.ArmyUnitConfig.GetDefinitionByInternalKey(def.Key);

            // Set Up Unit Controller
            GameObject temp = DisplayUnitController.CreateModel(unitDef);
            unitController = temp.AddComponent<DisplayUnitController>();

            unitController.targetWidget = glowAnimation;
            unitController.renderType = RenderQueueModifier.RenderType.FRONT;
            unitController.SetupDisplayUnit("MeleeAttack", true);
            // Stays disabled until the first wait in StartGotchaAnimation ends.
            unitController.enabled = false;

            int xPos = 0;
            float modelScale = 1f;
            // The value is read as "x,scale": "20,1.5" gives x 20 and scale 1.5. Without it, the
            // model sits at x 0 with scale 1.
            if (unitDef.AttributeMap.ContainsKey("displayPosScale"))
            {
                string data = unitDef.GetAttributeValue("displayPosScale");

                string[] sliceData = data.Split(',');
                xPos = int.Parse(sliceData[0]);
                // Invariant culture makes "1.5" parse the same whatever the device locale.
                modelScale = float.Parse(sliceData[1], System.Globalization.CultureInfo.InvariantCulture);
            }

            unitController.transform.localPosition = new Vector3(xPos, -100, 0);
            TweenScale ts = unitController.gameObject.AddComponent<TweenScale>();
            // Starts at zero scale, so the model stays hidden until its tween starts after the
            // door tween ends.
            unitController.transform.localScale = Vector3.zero;
            ts.enabled = true;
            ts.from = Vector3.zero;
            ts.to = Vector3.one * modelScale;
            ts.duration = 0.5f;
            ts.delay = doorAnaimtion.delay + doorAnaimtion.duration;
            // Added so it restarts and speeds up with the rest of the sequence.
            tweenerList.Add(ts);

            spriteIcon.enabled = false;
        }
        else
        {
            if (def.AttributeMap.ContainsKey("icon"))
            {
                spriteIcon.enabled = true;

                // Special attack icons use the "_c" sprite variant; without an icon attribute the
                // sprite is left unchanged.
                if (config is SpecialAttackConfiguration)
                {
                    spriteIcon.spriteName = (string)def.AttributeMap["icon"] + "_c";
                }
                else
                    spriteIcon.spriteName = (string)def.AttributeMap["icon"];
            }
        }
    }

    public void Play()
    {
        StartCoroutine(StartGotchaAnimation());

        animationSfx = Manager.Audio.SoundControl.PlaySFX(2);
    }

    public IEnumerator StartGotchaAnimation()
    {
        IsPlayingAnimation = true;
        // Each tween is set to forward and rewound, so it replays from its start value even if it
        // ran before.
        for (int i = 0; i < tweenerList.Count; i++)
        {
            tweenerList[i].PlayForward();
            tweenerList[i].ResetToBeginning();
            tweenerList[i].enabled = true;
        }

        // Re-arms skipping, which SkipAnimation disables after one use.
        skipEvent.collider.enabled = true;

        float startTime = Time.time;
        // playSpeed is read again each frame, so a skip shortens the rest of the wait: 4.5 s
        // normally, but a skip at 1 s ends it at 2.25 s.
        while (Time.time - startTime < 4.5f / playSpeed)
        {
            yield return null;
        }

        if (unitController != null)
            unitController.enabled = true;

        // The glow base fade follows the current speed: 1 s normally, 0.5 s after a skip.
        sprite_GlowBase_Alpha.duration = 1f / playSpeed;

        startTime = Time.time;
        // A fixed 2 s plus 3 s scaled by speed: 5 s normally, 3.5 s at double speed.
        while (Time.time - startTime < 2f + 3f / playSpeed)
        {
            yield return null;
        }

        // Restores the glow tween's default duration and hides the glow base before the next run.
        sprite_GlowBase_Alpha.duration = 0.5f;
        sprite_GlowBase_Alpha.enabled = false;
        spriteGlowBase.alpha = 0;

        // Returns every tweener to speed 1 so the next run starts unskipped.
        ResetSpeed();
        StopCoroutine("StartGotchaAnimation");


        if (onAnimationEnd != null)
            onAnimationEnd(gameObject);
    }

    public void StopGotchaAnimation()
    {
        IsPlayingAnimation = false;
        if (animationSfx != null)
        {
            animationSfx.Stop();
        }
        for (int i = 0; i < tweenerList.Count; i++)
        {
            tweenerList[i].enabled = false;
        }

        if (unitController != null)
        {
            // The model's scale tween is removed before destruction so the list keeps no destroyed
            // component; SetupAnimation adds a new one per model.
            tweenerList.Remove(unitController.GetComponent<TweenScale>());
            Destroy(unitController.gameObject);
        }

    }

    public void ResetSpeed()
    {
        for (int i = 0; i < tweenerList.Count; i++)
        {
            playSpeed = 1f;
            tweenerList[i].speed = playSpeed;
        }
    }

    public void SkipAnimation(GameObject go, bool state)
    {
        // Acts only on press-down; the release call is ignored.
        if (!state) return;

        if (animationSfx != null)
        {
            animationSfx.Stop();
        }

        for (int i = 0; i < tweenerList.Count; i++)
        {
            playSpeed = 2f;
            tweenerList[i].speed = playSpeed;
        }
        // Disabling the collider allows one skip per run.
        skipEvent.collider.enabled = false;
    }

    public void SetExpAnimation(string type, int beforeExp, int afterExp, BaseData originalData)
    {
        // The fraction inside a level is (exp − level minimum) / (next minimum − level minimum).
        // Example: minimums 100 and 250 with 175 exp give 0.5.
        int beforeLevel = ExpConfiguration.GetLevelByExp(type, beforeExp);
        int afterLevel = ExpConfiguration.GetLevelByExp(type, afterExp);

        int minBeforeExpByBeforeLv = ExpConfiguration.GetMinExpByLevel(type, beforeLevel);
        int minBeforeExpByAfterLv = ExpConfiguration.GetMinExpByLevel(type, beforeLevel + 1);
        float twoBeforeExpDiff = beforeExp - minBeforeExpByBeforeLv;
        // A next-level minimum of -1 gives a fraction of 0.
        if (minBeforeExpByAfterLv == -1)
        {
            beforeValue = 0;
        }
        else
        {
            beforeValue = twoBeforeExpDiff / (minBeforeExpByAfterLv - minBeforeExpByBeforeLv);
        }

        minBeforeExpByBeforeLv = ExpConfiguration.GetMinExpByLevel(type, afterLevel);
        minBeforeExpByAfterLv = ExpConfiguration.GetMinExpByLevel(type, afterLevel + 1);
        float twoExpDiff = afterExp - minBeforeExpByBeforeLv;
        if (minBeforeExpByAfterLv == -1)
        {
            afterValue = 0;
        }
        else
        {
            afterValue = twoExpDiff / (minBeforeExpByAfterLv - minBeforeExpByBeforeLv);
        }

        // Update uses this count to decide how many full wraps to run before stopping at
        // afterValue.
        upLevel = afterLevel - beforeLevel;
        expBar.value = beforeValue;

        // Update raises Level on this stored data after each wrap and refreshes the viewer with
        // it.
        afterInfoDisplayData = originalData;
        afterInfoView.RefreshInfo(afterInfoDisplayData);
        afterInfoView.gameObject.SetActive(true);
    }

    public void StartExpAnimation()
    {
        // Starts only when a bar is assigned and the UI is in the UpgradeLab phase; the sound
        // source is kept so Update can stop it.
        if (expBar != null && uiMainController.NowPhase == ScienceLabUIController.Phase.UpgradeLab)
        {
            isExpAnimationPlaying = true;
            animationSfx = Manager.Audio.SoundControl.PlaySFX(3, true);
        }
    }
}
