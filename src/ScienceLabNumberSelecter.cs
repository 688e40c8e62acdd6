/*
 * Lets the player choose a count between minNumber and maxNumber with minus and plus buttons. It
 * shows the count and, if a money label is set, the count times singleValue. A press steps the
 * count by one at once; holding repeats the step, and the repeat interval keeps halving while
 * held. Start wires the button callbacks, which record press state that Update turns into repeated
 * steps.
 */
using UnityEngine;

public class ScienceLabNumberSelecter : MonoBehaviour 
{

    [SerializeField] private GameObject minusButton;
    [SerializeField] private GameObject addButton;

    [SerializeField] private UILabel lblNumber;

    [SerializeField] private UILabel lblMoney;

    [SerializeField] private float pressTriggerTime = 1;

    [SerializeField] private float accelerateTriggerTime = 2;

    [SerializeField] private float numberChangeTime = 0.2f;

    private int sellNumber;

    private UserProfile userProfile;

    private bool isMinusButtonPress = false;

    private bool isAddButtonPress = false;

    private float startTime;

    private float accelerateTime;

    private float changeTime;

    private int maxNumber = 99;

    private int minNumber = 0;

    public int singleValue;

    /// <summary>
    /// Setting this updates the number label but not the money label; ChangeSellNumber updates
    /// both.
    /// </summary>
    public int SellNumber
    {
        get
        {
            return sellNumber;
        }
        set
        {
            sellNumber = value;
            lblNumber.text = value.ToString();
        }
    }

    public int MaxNumber
    {
        get
        {
            return maxNumber;
        }
        set
        {
            maxNumber = value;
        }
    }

	// Use this for initialization
	void Start () 
    {
        ChangeSellNumber(minNumber);

        userProfile = Manager.UserProfileManager.GetSelectedProfile();

        UIEventListener.Get(minusButton).onPress = ButtonBtnPress;
        UIEventListener.Get(addButton).onPress = ButtonBtnPress;

		isMinusButtonPress = false;
		isAddButtonPress = false;
	}

    void Update()
    {
        // The first repeat comes pressTriggerTime plus changeTime after a press. Setting startTime
        // to now minus pressTriggerTime makes each later repeat wait only changeTime. With
        // defaults, a press at 0 repeats from 1.2 s, every 0.2 s.
        if (isMinusButtonPress && sellNumber > minNumber && Time.time - startTime > pressTriggerTime + changeTime)
        {
            ChangeSellNumber(sellNumber - 1);
            startTime = Time.time - pressTriggerTime;
        }

        else if (isAddButtonPress && sellNumber < maxNumber && Time.time - startTime > pressTriggerTime + changeTime)
        {
            ChangeSellNumber(sellNumber + 1);
            startTime = Time.time - pressTriggerTime;
        }

        // Halves the interval once the time passes accelerateTime plus accelerateTriggerTime. With
        // defaults, it becomes 0.1 s after 3 s and 0.05 s after 6 s; each press resets it.
        if (Time.time - accelerateTime > accelerateTriggerTime)
        {
            accelerateTime = Time.time + pressTriggerTime;
            changeTime /= 2;
        }
    }

    private void ButtonBtnPress(GameObject button, bool isPress)
    {
        // A press on one button is ignored while the other is held.
        if (button == minusButton && !isAddButtonPress)
        {
            isMinusButtonPress = isPress;
            
            if (isPress)
            {
                startTime = Time.time;
                accelerateTime = Time.time + pressTriggerTime;
                changeTime = numberChangeTime;

                ChangeSellNumber(Mathf.Max(minNumber, sellNumber - 1));
            }
        }
        else if (button == addButton && !isMinusButtonPress)
        {
            isAddButtonPress = isPress;

            if (isPress)
            {
                startTime = Time.time;
                accelerateTime = Time.time + pressTriggerTime;
                changeTime = numberChangeTime;

                ChangeSellNumber(Mathf.Min(maxNumber, sellNumber + 1));
            }
        }
    }

    /// <summary>
    /// Does not clamp; callers keep the value within range.
    /// </summary>
    public void ChangeSellNumber(int number)
    {
        sellNumber = number;
        lblNumber.text = sellNumber.ToString();

        if (lblMoney != null)
            lblMoney.text = (singleValue * sellNumber).ToString();
    }
}
