/*
 * A slider that moves by exactly one tick per increase or decrease click; with numberOfSteps set
 * to 5, each click shifts the value by 0.2.
 */
using UnityEngine;

public class UITicksSlider : UISlider {
	public GameObject increaseBtnGo;
	public GameObject decreaseBtnGo;
	
	public float setValue = 0f;
	float stepsValue = 0.1f;
	
	public float StepsValue {
		get { return stepsValue; }
	}
	
	void OnEnable ()
	{
		stepsValue = 1f / (float)numberOfSteps;
	}
	
	void onClickIncrease (GameObject go) {
		setValue = value + stepsValue;
		value = setValue;
	}
	
	void onClickDecrease (GameObject go) {
		setValue = value - stepsValue;
		value = setValue;
	}
}
