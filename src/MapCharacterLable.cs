/*
 * Keeps a map marker on its target. Each frame while autoUpdate is set, it copies the target's
 * world position and picks board sprite 0 below y 0, or 2 otherwise. It shows only that sprite and
 * moves the character sprite to the position stored for that index. LableType applies the same
 * display directly for any index.
 */
using UnityEngine;

public class MapCharacterLable : MonoBehaviour{
	public GameObject[] mapBoardSpriteList;
	public Vector3[] mapCharacterPosList;

	public UISprite characterSprite;

	public GameObject targetPoint;
	public bool autoUpdate = true;
	
	private int lableType;
	public int LableType{
		get{
			return lableType;
		}
		set{
			lableType = value;
			int spriteListIndex = 0;
			foreach(GameObject go in mapBoardSpriteList){
				go.SetActive(spriteListIndex == lableType);
				spriteListIndex ++;
			}
			// Both arrays need an entry for every index used, since neither is bounds-checked.
			characterSprite.cachedTransform.localPosition= mapCharacterPosList[lableType];
		}
	}

	public bool keepInStage = false;

	void Start () {
	
	}
	
	// Update is called once per frame

	void Update () {
		if(autoUpdate){
			UpdateCharacterLable();
		}
	}

	
	public void UpdateCharacterLable(){
		Vector3 newPos = targetPoint.transform.position;

		// With keepInStage set, a target at y -3 puts the marker at y -1 and one at y 4 puts it at
		// y 1; without it, y is copied unchanged.
		if(newPos.y < 0){
			lableType = 0;
			if(keepInStage)
				newPos.y = Mathf.Max(newPos.y, -1);
		}else{
			lableType = 2;
			if(keepInStage)
				newPos.y = Mathf.Min(newPos.y, 1);
		}

		int spriteListIndex = 0;
		foreach(GameObject go in mapBoardSpriteList){
			go.SetActive(spriteListIndex == lableType);
			spriteListIndex ++;
		}

		this.transform.position = newPos;
		characterSprite.cachedTransform.localPosition = mapCharacterPosList[lableType];
	}
}
