/*
 * Shows a unit's Spine model inside the UI and drives its animation. CreateModel loads and
 * instantiates the unit prefab from Resources. SetupDisplayUnit places the prefab under the target
 * widget's parent and starts playback. Update then plays a run of idles with an occasional attack.
 * Update does nothing until SetupDisplayUnit has set unitAnimation, and all playback goes through
 * PlayAnimation, which logs failures instead of throwing.
 */
using UnityEngine;
using Spine;
using System;

/// <summary>
/// UI에 유닛 모델을 띄우고 대기/공격 애니메이션을 재생한다.
/// </summary>
public class DisplayUnitController : RenderQueueModifier {
  /// <summary>
  /// Fallback animations, tried in this order when playingAnimationName is not in the skeleton
  /// data.
  /// </summary>
  readonly string[] ANIMATION_NAME = new string[] { "MeleeAttack", "RangeAttack", "MightyAttack", "Heal" };
  private const int MAX_PLAY_IDLE_TIME = 5;

  public bool isChangingAnimation;

  private SkeletonAnimation unitAnimation;
  int idlePlayTime;
  string playingAnimationName;

  public void SetupDisplayUnit(string animationName, bool loop){
    SetupDisplayUnit(animationName, loop, LayerMask.NameToLayer("UI"), true);
  }

  public void SetupDisplayUnit(string animationName, bool loop, int layer, bool isChanging){
    unitAnimation = gameObject.GetComponentInChildren<SkeletonAnimation>();

    // Disable playmaker.
    gameObject.GetComponentInChildren<PlayMakerFSM>().enabled = false;

    // Puts the model beside targetWidget in the UI hierarchy, at unit scale and 100 units below
    // the parent's origin.
    transform.parent = targetWidget.transform.parent;
    transform.localScale = Vector3.one;
    transform.localPosition = new Vector3(0, -100f, 0);
    unitAnimation.gameObject.layer = layer;

    // Starting at MAX_PLAY_IDLE_TIME - 1 (4) shortens the first wait: completions move the counter
    // 4->5 and 5->6, and at 6 it exceeds 5, so the first attack follows two more idles, while
    // later cycles play six idles between attacks.
    idlePlayTime = MAX_PLAY_IDLE_TIME - 1;
    isChangingAnimation = isChanging;

    playingAnimationName = animationName;

    // When isChanging is false the requested animation plays directly; otherwise Idle plays first
    // and Update switches to animationName later.
    if (!isChanging) {
      PlayAnimation(animationName, loop);
    } else {
      PlayAnimation("Idle", false);
    }
  }

  public override void Update() {
    base.Update();

    // SHOW RANDOM ANIMATION
    if (unitAnimation != null && isChangingAnimation && unitAnimation.state.IsComplete()) {
      if (idlePlayTime > MAX_PLAY_IDLE_TIME) {
        Spine.Animation animation = null;

        // Checks the current name and, while it is missing, swaps in the next ANIMATION_NAME entry
        // as the name to try.
        for (int i = 0; i < ANIMATION_NAME.Length; ++i) {
          animation = unitAnimation.skeleton.Data.FindAnimation(playingAnimationName);
          if (animation != null)
            break;

          playingAnimationName = ANIMATION_NAME[i];
        }

        if (animation != null) {
          PlayAnimation(playingAnimationName, false);
        } else {
          PlayAnimation("Idle", false);
        }

        idlePlayTime = 0;
      } else {
        idlePlayTime++;
        PlayAnimation("Idle", false);
      }
    }
  }
  private void PlayAnimation(string animationName, bool loop){
    // Any exception from setting the animation is logged with the object name rather than
    // propagated.
    try {
      unitAnimation.animationName = animationName;
      unitAnimation.useAnimationName = true;
      unitAnimation.loop = loop;
      unitAnimation.state.SetAnimation(unitAnimation.animationName, loop);

    } catch(Exception ex) {
      Debug.LogWarning(gameObject.name + ":" + ex.Message);
    }
  }

  // 모델 생성 기초 함수
  public static GameObject CreateModel(Definition unitDef) {
    string path = null;
    string spriteName = unitDef.Key;
    if (unitDef.AttributeMap["resourceName"] != null) {
      spriteName = unitDef.GetAttributeValue("resourceName");
    }


    // Every unit type except EnemyUnit resolves to the allies folder; the name is resourceName
    // when defined, else the definition key.
    path = "Prefabs/Creatures/Allies/Units/" + spriteName;

    // unit type 에 따라 프리팹 경로를 정한다.
    string unitType = (string)unitDef.AttributeMap["unitType"];
    // Enum.Parse ignores case but throws for a unitType that is not a UnitType name.
    UnitType unitTypeEnum = (UnitType)Enum.Parse(typeof(UnitType), unitType, true);
    if (unitTypeEnum == UnitType.Hero) {
      path = "Prefabs/Creatures/Allies/Units/" + spriteName;
    } 
     else if (unitTypeEnum == UnitType.SummonHero) {
      path = "Prefabs/Creatures/Allies/Units/" + spriteName;
    }
      else if (unitTypeEnum == UnitType.SummonUnit) {
			path = "Prefabs/Creatures/Allies/Units/" + spriteName;
    } else if (unitTypeEnum== UnitType.SummonUnit || unitTypeEnum == UnitType.EnvUnit) {
      path = "Prefabs/Creatures/Allies/Units/" + spriteName;
    } else if (unitTypeEnum == UnitType.EnemyUnit) {
      path = "Prefabs/Creatures/Enemies/Units/" + spriteName;
    } 

    GameObject retVal = null;
    
    retVal = (GameObject)GameObject.Instantiate(Resources.Load(path, typeof(GameObject)));

    return retVal;
  }
}
