/*
 * Gives each slot button its array index as its ID and routes its clicks to a callback that logs
 * that ID. OnGUI2 draws a timing panel. Its button sends 100 unit records through encrypted XML to
 * a file and back, logging each record read back and the running average time.
 */
using UnityEngine;
using System.Collections.Generic;

public class UnlockPanel : MonoBehaviour 
{	
	[SerializeField] private BasicButton[]				slotButton;	
	float startTime, endTime, avgTime;
	
	public void Awake()
	{
		UserProfile selectedUser	= Manager.UserProfileManager.GetSelectedProfile();	
		Dictionary<string, ItemData> summons = selectedUser.GetItemInfo(UserProfile.ItemDictIndex.Resource);
		UnitData ut = new UnitData( "Hero01", 0, 1 );
		
		for(int i = 0; i < slotButton.Length; i++)
		{
			slotButton[i].ButtonID = i;
			// The listener passes the BasicButton back as the sender, and SlotButtonClicked casts
			// it to read ButtonID.
			ClickObjectEventListener temp =	ClickObjectEventListener.Get<BasicButton>( slotButton[i].gameObject, slotButton[i] );
	    	temp.onClick = SlotButtonClicked; 
		}
		
	}
	
	private void SlotButtonClicked(Component go)
	{
		BasicButton button = go as BasicButton;
		Debug.Log("call back "+button.ButtonID);
	}
	
	public void OnGUI2() 
	{
		UserProfile selectedUser	= Manager.UserProfileManager.GetSelectedProfile();
		ScreenDebug.DrawQuad(new Rect(35,35,120,300), new Color(0f, 0f, 0f, 0.5f));	
		if(GUI.Button(new Rect(280,60,100,20),  "100"))
		{
			startTime = Time.realtimeSinceStartup;
			for(int i = 0; i < 100; i++)
			{
				UnitData unitData	= new UnitData( "test" + i, 1000000, 1);	
				string inputString = SerializeSupport.SerializeToEncryptedXml(unitData.CreateStoreObject());
				SerializeSupport.WriteToFile(unitData.Key, inputString);
				string passString = SerializeSupport.ReadFromFile(unitData.Key);
				UnitStoreObject uso = SerializeSupport.DeserializeFromEncryptedXml<UnitStoreObject>(passString);
				UnitData readUnitData = new UnitData(uso);
				Debug.Log(readUnitData.Key + ":" + readUnitData.Level + ":" + readUnitData.Exp);
				endTime = Time.realtimeSinceStartup;
				// This is the average over the i+1 records done so far; for example, 2 s after 40
				// records gives 0.05 s.
				avgTime = (endTime - startTime) / (i + 1);
				Debug.Log(avgTime);
			}
			endTime = Time.realtimeSinceStartup;
		}
		// Both labels show the last run's figures; before any run they read 0s.
		GUI.Label(new Rect(280,20,100,20),  (endTime - startTime) + "s");
		GUI.Label(new Rect(280,30,100,20),  avgTime + "s");
	}
}
