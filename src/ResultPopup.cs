/*
 * Shows the end-of-battle result. SetupUI reads the hash for the title, the coin and gem totals
 * (award plus picked) and the win or lose outcome. On a win it lists picked items as counted
 * icons; on a loss it tints the background and fades the coin and gem blocks in. GetShowAnimation
 * fades the popup in and starts the win-only title and background tweens; once the show finishes,
 * AddingCoins counts the labels up over about a second and then fades the buttons in. Hiding skips
 * any hide animation and reports FinishHide to the caller.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using System.Linq;

public class ResultPopup : BasicPopup
{
    public const string KEY_BATTLE_RESULT = "BattleResult";
    public const string KEY_RESULT_TITLE = "ResultTitle";
    public const string KEY_AWARD_COIN_NUM = "AwardCoinNum";
    public const string KEY_PICKED_COIN_NUM = "PickedCoinNum";
    /// <summary>
    /// The value must be a List&lt;string&gt; of item keys, with one entry per pickup; repeats are
    /// counted.
    /// </summary>
    public const string KEY_PICKED_ITEM_LIST = "PickedItem";

    public const string KEY_AWARD_GEM_NUM = "AwardGemNum";
    public const string KEY_PICKED_GEM_NUM = "PickedGemNum";

    /// <summary>
    /// Holds the same key string as KEY_BATTLE_RESULT, so both constants name one hash entry.
    /// </summary>
    public const string KEY_BATTLE_REULT = "BattleResult";

    public const string KEY_SELECTED_HERO = "SelectedHero";

    [SerializeField]
    private tk2dSprite tk2dBG;
    [SerializeField]
    private UILabel resultTitleLabel;
    [SerializeField]
    private UILabel getCoinLabel;
    [SerializeField]
    private Color victoryColor;
    [SerializeField]
    private Color failColor;
    [SerializeField]
    private UILabel[] coinLabels;
    [SerializeField]
    private UITable itemTable;
    [SerializeField]
    private ResultItem iconPrefab;
    [SerializeField]
    private Transform gemsInfo;
    [SerializeField]
    private Transform coinsInfo;
    [SerializeField]
    private Transform victoryInfo;
    [SerializeField]
    private Transform buttonObject;
    [SerializeField]
    private Transform animatedObject;
    [SerializeField]
    private TweenPosition bgTop;
    [SerializeField]
    private TweenPosition bgBottom;
    [SerializeField]
    private GameObject Fire_Effect;

    /// <summary>
    /// These are the count-up targets for AddingCoins, rebuilt from zero on each SetupUI.
    /// </summary>
    private int totalCoin;
    private int totalGems;
    /// <summary>
    /// GetShowAnimation reads this, so SetupUI must set it before the show animation is built.
    /// </summary>
    private PlayerWinLose winLose;

    public override PopupType GetPopupType()
    {
        return PopupType.Result;
    }

    void Start()
    {
        if (animatedObject != null)
        {
            // animatedObject is hidden for 0.3 s after Start and then reactivated.
            StartCoroutine(Flick());
        }
    }
    public IEnumerator Flick()
    {
        animatedObject.gameObject.SetActive(false);
        yield return new WaitForSeconds(0.3f);
        animatedObject.gameObject.SetActive(true);
    }

    void Update()
    {
        // Escape confirms through the base OnClickConfirm, but only when the popup is ready and
        // showing.
        if (InputControl.TryKeyDown(KeyCode.Escape) && isReady && isShowing)
        {
            OnClickConfirm(gameObject);
        }
    }

    public override void SetupUI(Hashtable pAttributeHash)
    {
        Debug.Log(Time.realtimeSinceStartup + ":SetupUI");
        base.SetupUI(pAttributeHash);
        if (resultTitleLabel && pAttributeHash.ContainsKey(KEY_RESULT_TITLE))
        {
            // Only the exact strings "Victory" and "Fail" change the title; other values leave it
            // as it is.
            if ((string)pAttributeHash[KEY_RESULT_TITLE] == "Victory")
            {
                resultTitleLabel.text = Localization.instance.Get("txt_Victory");
                resultTitleLabel.color = victoryColor;
            }

            else if ((string)pAttributeHash[KEY_RESULT_TITLE] == "Fail")
            {
                resultTitleLabel.text = Localization.instance.Get("txt_Fail");
                resultTitleLabel.color = failColor;
                resultTitleLabel.transform.localPosition = new Vector3(0, 100, 0);
            }
        }

        totalCoin = 0;
        
        if (pAttributeHash.ContainsKey(KEY_AWARD_COIN_NUM))
        {
            // Values go through ToString, so ints and numeric strings both parse; AwardCoinNum 120
            // and PickedCoinNum "35" give totalCoin 155.
            totalCoin += int.Parse(pAttributeHash[KEY_AWARD_COIN_NUM].ToString());
        }
        if (pAttributeHash.ContainsKey(KEY_PICKED_COIN_NUM))
        {
            totalCoin += int.Parse(pAttributeHash[KEY_PICKED_COIN_NUM].ToString());
        }
        // The label starts at 0, and AddingCoins counts it up.
        coinLabels[0].text = "0";       

        totalGems = 0;
        if (pAttributeHash.ContainsKey(KEY_AWARD_GEM_NUM))
        {
            totalGems += int.Parse(pAttributeHash[KEY_AWARD_GEM_NUM].ToString());
        }
        if (pAttributeHash.ContainsKey(KEY_PICKED_GEM_NUM))
        {
            totalGems += int.Parse(pAttributeHash[KEY_PICKED_GEM_NUM].ToString());
        }

        if(totalGems > 0)
        {
            coinLabels[1].text = "0";
        }
        else
        {
            // With no gems, the coin block takes the gem block's place, the coin caption moves 80
            // world units down, and the gem block is hidden.
            coinsInfo.localPosition = gemsInfo.localPosition;
            getCoinLabel.transform.Translate(0, -80, 0, Space.World);

            gemsInfo.gameObject.SetActive(false);
        }

        if (pAttributeHash.ContainsKey(KEY_BATTLE_RESULT))
        {
            // The outcome is read by unboxing the value to int and then compared with
            // PlayerWinLose values.
            winLose = (PlayerWinLose)((int)pAttributeHash[KEY_BATTLE_RESULT]);
            if ((int)pAttributeHash[KEY_BATTLE_RESULT] == (int)PlayerWinLose.Win)
            {
                Fire_Effect.SetActive(true);
                this.getCoinLabel.gameObject.SetActive(false);
                if (pAttributeHash.ContainsKey(KEY_PICKED_ITEM_LIST))
                {
                    List<string> tempList = (List<string>)pAttributeHash[KEY_PICKED_ITEM_LIST];
                    var itemMap = new Dictionary<string, int>();

                    // Counts repeats: ["a","b","a"] becomes a:2, b:1.
                    for (int i = 0; i < tempList.Count; i++)
                    {
                        if (itemMap.ContainsKey(tempList[i]))
                        {
                            itemMap[tempList[i]] = itemMap[tempList[i]] + 1;
                        }
                        else
                        {
                            itemMap.Add(tempList[i], 1);
                        }
                    }

                    for (int i = 0; i < itemMap.Keys.Count; i++)
                    {
                        var key = itemMap.Keys.ElementAt(i);

                        // Normal Item
                        var itemDef = ConfigGroup.ItemConfig.GetDefinitionByInternalKey(key);

                        // User Item
                        if (itemDef == null)
                        {
                            // Keys missing from ItemConfig are looked up in the selected profile's
                            // inventory, and a key found there gets no icon at all.
                            bool isExist = false;
                            foreach (var item in Manager.UserProfileManager.GetSelectedProfile().InvData)
                            {
                                if (item.Value.Key == key)
                                {
                                    isExist = true;
                                    break;
                                }
                            }

                            if (isExist == true)
                                continue;
                        }

                        ResultItem iconObj = (ResultItem)Instantiate(iconPrefab);

                        // Item
                        if (itemDef == null)
                        {
                            // Remaining keys come from SpConfig, whose icon names take an "_a"
                            // suffix; ItemConfig icons are used as given.
                            itemDef = ConfigGroup.SpConfig.GetDefinitionByInternalKey(key);

                            if (itemDef.AttributeMap["icon"] != null)
                            {
                                iconObj.ItemIcon.spriteName = itemDef.GetAttributeValue("icon") + "_a";
                            }
                        }
                        else
                        {
                            if (itemDef.AttributeMap["icon"] != null)
                            {
                                iconObj.ItemIcon.spriteName = itemDef.GetAttributeValue("icon");
                            }
                        }

                        // 底色
                        var rankValue = (Definition)itemDef.ChildObjectMap["RankValue"];
                        // The rank colour comes from the RankValue child's display attribute and
                        // falls back to "Item" when there is no such child.
                        string rankName = "Item";
                        if (rankValue != null)
                        {
                            rankName = (string)rankValue.AttributeMap["display"];
                        }
                        var rankColor = InvCell.GetBaseColor(rankName);
                        iconObj.RankBase.color = rankColor;

                        // 數量
                        iconObj.QtyLabel.text = itemMap[key].ToString();

                        iconObj.transform.parent = itemTable.transform;
                        iconObj.transform.localPosition = Vector3.zero;
                        iconObj.transform.localScale = Vector3.one;
                        // Any UIPanel on the copy is destroyed, leaving the icon's widgets under
                        // the table's enclosing panel.
                        var panel = iconObj.GetComponent<UIPanel>();
                        if (panel != null)
                        {
                            Destroy(panel);
                        }
                    }

                    // Lays the icons out once, after all of them have been added.
                    itemTable.Reposition();
                }
            }
            else if ((int)pAttributeHash[KEY_BATTLE_RESULT] == (int)PlayerWinLose.Lose)
            {
                // On a loss the background turns red. The coin block and its caption move to fixed
                // positions, start fully transparent and fade in through their TweenAlpha
                // components; the gem block fades the same way even if it was hidden above.
                Fire_Effect.SetActive(false);
                //bg change
                tk2dBG.color = Color.red;

                //coin moving
                coinsInfo.transform.localPosition = new Vector3(250, -30, 0);
                getCoinLabel.transform.localPosition = new Vector3(-175, -100, 0);

                //set all to invisible
                coinsInfo.GetComponent<UIPanel>().alpha = 0;
                gemsInfo.GetComponent<UIPanel>().alpha = 0;
                getCoinLabel.alpha = 0;

                var coinsTween = coinsInfo.GetComponent<TweenAlpha>();
                coinsTween.enabled = true;
                gemsInfo.GetComponent<TweenAlpha>().enabled = true;
                
                getCoinLabel.GetComponent<TweenAlpha>().enabled = true;

                //no victory info
                victoryInfo.gameObject.SetActive(false);
            }

            // For either outcome the buttons stay hidden and transparent until AddingCoins
            // finishes.
            buttonObject.gameObject.SetActive(false);
            buttonObject.GetComponent<UIPanel>().alpha = 0;
        }
    }

    public void FinishCoinsAlphaTween()
    {
        // Starts another count-up; FinishShow also starts one, and each call runs its own
        // coroutine over the same labels.
        StartCoroutine(AddingCoins());

    }

    private IEnumerator AddingCoins()
    {
        // Counts a one-second timer down by frame time, and each label shows (1 - time) times its
        // total; with totalCoin 155 and time 0.4 it reads 93. The exact totals are written after
        // the loop.
        var time = 1.0f;

        while (time > 0)
        {
            yield return new WaitForEndOfFrame();

            coinLabels[0].text = (Mathf.Max(0f, 1.0f - time) * totalCoin).ToString("0");            
            coinLabels[1].text = (Mathf.Max(0f, 1.0f - time) * totalGems).ToString("0");

            time -= UnityEngine.Time.deltaTime;
        }

        coinLabels[0].text = totalCoin.ToString();
        coinLabels[1].text = totalGems.ToString();

        // The buttons appear and fade in only after the count-up ends.
        buttonObject.gameObject.SetActive(true);
        buttonObject.GetComponent<TweenAlpha>().enabled = true;
    }

    public override void FinishShow()
    {
        base.FinishShow();
        StartCoroutine(AddingCoins());
    }

    public override void Hide()
    {
        // Skips any hide animation: readiness drops and the hide-end handling runs at once.
        isReady = false;
        OnHideAnimationEnd();
    }

    public override void FinishHide()
    {
        // Does not call the base version; it only marks the popup hidden and reports FinishHide.
        isShowing = false;
        if (responseHandler != null)
        {
            responseHandler(PopupResponse.FinishHide);
        }
    }


    public override UITweener GetShowAnimation(GameObject pGameObject)
    {
        // An existing tweener is removed from pGameObject, while the new fade is added to
        // popupTweenerObject.
        if (pGameObject.GetComponent<UITweener>() != null)
        {
            Radical.RemoveComponent(pGameObject, typeof(UITweener));
        }

        //淡入動畫
        Debug.Log(Time.realtimeSinceStartup + ":GetShowAnimation");
        // The tweener is returned disabled for the caller to start, and it fades alpha from 0 to
        // 1.
        TweenAlpha tweener = popupTweenerObject.AddComponent<TweenAlpha>();
		tweener.enabled = false;
		tweener.method = UITweener.Method.Linear;
		tweener.style = UITweener.Style.Once;
		
		// The extra key makes the curve reach 1.1 at 80% of the duration, so the fade overshoots
		// before it ends at 1.
		tweener.animationCurve.AddKey(new Keyframe(0.8f, 1.1f));
		
        tweener.from = 0;
		tweener.to = 1;

        // On a win the title and both background halves animate into place; otherwise the halves
        // are snapped to their end positions.
        if (winLose == PlayerWinLose.Win)
        {
            resultTitleLabel.GetComponent<TweenPosition>().enabled = true;
            bgTop.enabled = true;
            bgBottom.enabled = true;
        }
        else
        {
            bgTop.transform.localPosition = bgTop.to;
            bgBottom.transform.localPosition = bgBottom.to;
        }

        return tweener;
    }

    public override UITweener GetHideAnimation(GameObject pGameObject)
    {
        // The base hide tween is treated as a TweenScale; setting its to equal to its from leaves
        // the scale unchanged while it runs.
        UITweener tweener = base.GetHideAnimation(pGameObject);
        ((TweenScale)tweener).to = ((TweenScale)tweener).from;
        return tweener;
    }

    public override bool HandleBackButtonDown()
    {
        // Back reports Confirm, hides the popup by ticket and returns true as handled; otherwise
        // it returns false.
        if (isReady && isShowing)
        {
            if (responseHandler != null)
            {
                responseHandler(PopupResponse.Confirm);
            }
            Manager.PopupManager.HidePopup(showTicket);

            return true;
        }
        return false;
    }
}
