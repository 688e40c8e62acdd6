/*
 * Tutorial hint overlay driven by a string attribute table. SetupUI positions up to three optional
 * pieces, a tapping or sliding hand, a bouncing arrow and an image, and hides each piece whose key
 * is absent. UIFlollowTargetFromString parses comma-separated position strings and either pins a
 * piece to a fixed local position or attaches a UIFollowTarget that tracks a unit or UI object.
 * Shared offset and direction keys then shift and rotate the arrow tween or the image. FinishHide
 * reports FinishHide and destroys the popup object, so each instance serves one hint.
 */
using System.Collections;
using System.Globalization;
using UnityEngine;

public class HintsPopup : BasicPopup
{
    public const string ATTKEY_TAP_POINT 	= "tapPoint";
    public const string ATTKEY_SLIDE_POINT 	= "slidePoint";
	public const string ATTKEY_ARROW_POINT 	= "arrowPoint";
	public const string ATTKEY_IMAGE_POINT 	= "imagePoint";
	public const string ATTKEY_IMAGE 	    = "image";
    public const string ATTKEY_DIRECTION 	= "direction";
    public const string ATTKEY_OFFSET 		= "offset";

	public const string ATTKEY_DISABLE_TOUCH = "disableTouch";

	public Collider touchCollider;

	public GameObject tapPoint;
    public GameObject arrowPoint;

    public GameObject image;
	
	public override void SetupUI(Hashtable pAttributeHash)
    {
		if(touchCollider)
		{
			// Only the presence of the key matters here; its stored value is never read.
			if(pAttributeHash.ContainsKey(ATTKEY_DISABLE_TOUCH))
			{
				touchCollider.enabled = true;
			}
			else
			{
				touchCollider.enabled = false;
			}
		}
		
        // set hand
		if(tapPoint)
		{
			// A tap point wins over a slide point when both keys are given. The tap uses the child
			// rotation tween upright, and the slide uses the child position tween turned 90
			// degrees; both start from the same local offset.
			if(pAttributeHash.ContainsKey(ATTKEY_TAP_POINT))
	        {
				UIFlollowTargetFromString(tapPoint, (string)pAttributeHash[ATTKEY_TAP_POINT], ',');
				TweenRotation tweenRot = tapPoint.GetComponentInChildren<TweenRotation>();
				tweenRot.cachedTransform.eulerAngles = new Vector3(0, 0, 0);
				tweenRot.cachedTransform.localPosition = new Vector3(-73, 75, 0);
				tweenRot.enabled = true;
	        }
			else if(pAttributeHash.ContainsKey(ATTKEY_SLIDE_POINT))
	        {
				UIFlollowTargetFromString(tapPoint, (string)pAttributeHash[ATTKEY_SLIDE_POINT], ',');
				TweenPosition tweenPos = tapPoint.GetComponentInChildren<TweenPosition>();
				tweenPos.cachedTransform.eulerAngles = new Vector3(0, 0, 90);
				tweenPos.cachedTransform.localPosition = new Vector3(-73, 75, 0);
				tweenPos.enabled = true;
	        }
			else
			{
				tapPoint.SetActive(false);
			}
		}
        
		if(arrowPoint)
		{
	        if(pAttributeHash.ContainsKey(ATTKEY_ARROW_POINT))
	        {
	            UIFlollowTargetFromString(arrowPoint, (string)pAttributeHash[ATTKEY_ARROW_POINT], ',');
	            UISprite arrowSprite = arrowPoint.GetComponentInChildren<UISprite>();
	            TweenPosition tweenPosition = arrowSprite.GetComponent<TweenPosition>();
				
				arrowSprite.cachedTransform.localPosition = Vector3.zero;
				
				//set offset
				if(pAttributeHash.ContainsKey(ATTKEY_OFFSET))
	            {
	                // The offset is added to the tween's existing from and to values before the
	                // direction is applied, so it is rotated too: offset "10,0" with direction 90
	                // ends up shifting the path by about (0,10).
	                tweenPosition.to += SrtingToVector3((string)pAttributeHash[ATTKEY_OFFSET], ',');
	                tweenPosition.from += SrtingToVector3((string)pAttributeHash[ATTKEY_OFFSET], ',');
	                
	                Debug.Log("offset: " + pAttributeHash[ATTKEY_OFFSET]);
	            }
				
				//set direction
	            if(pAttributeHash.ContainsKey(ATTKEY_DIRECTION))
	            {
	                float direction = float.Parse((string)pAttributeHash[ATTKEY_DIRECTION], CultureInfo.InvariantCulture);
	                arrowSprite.cachedTransform.eulerAngles = new Vector3(0, 0, direction);
	                // Both tween ends are rotated by the sprite's z angle, so the bounce runs
	                // along the direction the arrow points.
	                tweenPosition.to = Quaternion.Euler(arrowSprite.cachedTransform.eulerAngles) * tweenPosition.to;
	                tweenPosition.from = Quaternion.Euler(arrowSprite.cachedTransform.eulerAngles) * tweenPosition.from;
	            }
	            
	            tweenPosition.enabled = true;
	        }
	        else
	        {
				arrowPoint.SetActive(false);
	        }
		}
		
		if(image)
		{
	        if(pAttributeHash.ContainsKey(ATTKEY_IMAGE_POINT))
	        {
	            UIFlollowTargetFromString(image, (string)pAttributeHash[ATTKEY_IMAGE_POINT], ',');
	            UISprite imageSprite = image.GetComponentInChildren<UISprite>();
	            
				//set image
	            if(pAttributeHash.ContainsKey(ATTKEY_IMAGE))
	            {
	                imageSprite.spriteName = (string)pAttributeHash[ATTKEY_IMAGE];
	                imageSprite.MakePixelPerfect();
	            }
	            
				imageSprite.cachedTransform.localPosition = Vector3.zero;
				
	            //set offset
	            if(pAttributeHash.ContainsKey(ATTKEY_OFFSET))
	            {
	                // Unlike the arrow, the image offset replaces the local position outright
	                // instead of being added to a tween.
	                imageSprite.cachedTransform.localPosition = SrtingToVector3((string)pAttributeHash[ATTKEY_OFFSET], ',');
	            }
				
	            //set direction
	            if(pAttributeHash.ContainsKey(ATTKEY_DIRECTION))
	            {
	                float direction = float.Parse((string)pAttributeHash[ATTKEY_DIRECTION], CultureInfo.InvariantCulture);
	                imageSprite.cachedTransform.eulerAngles = new Vector3(0, 0, direction);
	            }
	        }
	        else
	        {
	            image.SetActive(false);
	        }
		}
    }
	
	/// <summary>
	/// Resets only the collider, the hand and the arrow; the image piece keeps its state.
	/// </summary>
	public void CleanHints()
	{
		touchCollider.enabled = false;
        tapPoint.SetActive(false);
        arrowPoint.SetActive(false);
	}
	
	/// <summary>
	/// NGUI onClick callback for the close button
	/// </summary>
	/// <param name="go"></param>
	public override void OnClickClose(GameObject go)
	{
		if(isReady && isShowing)
		{
			if(responseHandler != null)
	            responseHandler(PopupResponse.Close);
			
			Manager.PopupManager.HidePopup(showTicket);
		}
	}
	
	public override void FinishHide()
	{
		isShowing = false;
		
		if (responseHandler != null)
            responseHandler(PopupResponse.FinishHide);

        // Destroy it
        Destroy(gameObject);
	}
	
    /// <summary>
    /// Accepted formats: "UNIT,name" follows a drama unit seen through the main camera. "UI,a,b"
    /// follows a UI object found by two name strings. "x,y,z" sets a fixed local position. "L", "R"
    /// or "HERO" followed by dx,dy,dz places the piece against a screen side or near the hero.
    /// Fixed placements return early, and any other part count leaves the follow target null.
    /// </summary>
    private void UIFlollowTargetFromString(GameObject uiObject, string src, char sepChar)
    {
        // parse string
        string[] posStr = src.Split(sepChar);
        
        UIFollowTarget follow = uiObject.GetComponent<UIFollowTarget>();
        if (!follow)
        {
            follow = uiObject.AddComponent<UIFollowTarget>();
        }

        follow.uiCamera = Manager.PopupManager.PopupCamera;

        Transform target = null;
        if (posStr.Length == 2 && posStr[0] == "UNIT")
        {
            target = Manager.DramaDirector.GetUnitGameObjectByNameString(posStr[1]).transform;
            follow.gameCamera = Camera.main;
        }
        else if (posStr.Length == 3)
        {
			if(posStr[0] == "UI")
			{
				follow.gameCamera = Manager.PopupManager.UICollector.mainUICamera;
				target = Manager.PopupManager.UICollector.GetUIObjectByNameString(posStr[1], posStr[2]).transform;
			}
			else
			{
				uiObject.transform.localPosition = new Vector3(int.Parse(posStr[0]), int.Parse(posStr[1]), int.Parse(posStr[2]));
				uiObject.SetActive(true);
				return;
			}
        }
        else if (posStr.Length == 4)
        {
            // The screen width is scaled to a 720-unit height in integer arithmetic before the
            // result becomes a float. A 1280x720 screen gives 1280, so "L,20,0,0" lands at x =
            // -640 + 20 = -620.
            float vHalfWidth = Screen.width * 720 / Screen.height;
            if (posStr[0] == "L")
            {
                uiObject.transform.localPosition = new Vector3((-vHalfWidth / 2) + int.Parse(posStr[1]), int.Parse(posStr[2]), int.Parse(posStr[3]));
            }
            else if (posStr[0] == "R")
            {
                uiObject.transform.localPosition = new Vector3((vHalfWidth / 2) + int.Parse(posStr[1]), int.Parse(posStr[2]), int.Parse(posStr[3]));
            }
            else if (posStr[0] == "HERO")
            {
                Vector3 position = new Vector3(int.Parse(posStr[1]), int.Parse(posStr[2]), int.Parse(posStr[3]));
                
                // The offset is added in world space to the hero's position, and the sum is then
                // mapped into this popup's coordinates.
                uiObject.transform.localPosition = GetUIObjPosByInGameTargetPos(Manager.DramaDirector.GetUnitGameObjectByNameString("HERO").transform.position + position, Camera.main);
            }
            uiObject.SetActive(true);
            return;
        }
        follow.target = target;
		follow.enabled = true;
		// Positions the piece immediately instead of waiting for the follow component's own
		// update.
		follow.UpdatePosititon();
		uiObject.SetActive(true);
    }
	
	public Vector3 GetUIObjPosByInGameTargetPos(Vector3 targetPos, Camera targetCam)
	{
		// Converts a world point to a viewport point through the game camera, back to a world
		// point through the popup camera, then into this popup's local space. x and y are floored
		// and z is zeroed, so (12.7, -3.2, 5) becomes (12, -4, 0).
		Vector3 objPos = targetCam.WorldToViewportPoint(targetPos);
		objPos = Manager.PopupManager.PopupCamera.ViewportToWorldPoint(objPos);
		objPos = transform.InverseTransformPoint(objPos);
		objPos.x = Mathf.FloorToInt(objPos.x);
		objPos.y = Mathf.FloorToInt(objPos.y);
		objPos.z = 0;
		return objPos;
	}
	
    private Vector3 SrtingToVector3(string src, char sepChar)
    {
        // parse string
        string[] posStr = src.Split(sepChar);
        
        // Any part count other than two or three yields the zero vector. The invariant culture
        // makes "1.5" parse the same way on every device locale.
        Vector3 result = Vector3.zero;
        if (posStr.Length == 2)
        {
            result.x = float.Parse(posStr[0], CultureInfo.InvariantCulture);
            result.y = float.Parse(posStr[1], CultureInfo.InvariantCulture);
            result.z = 0;
        }

        if (posStr.Length == 3)
        {
            result.x = float.Parse(posStr[0], CultureInfo.InvariantCulture);
            result.y = float.Parse(posStr[1], CultureInfo.InvariantCulture);
            result.z = float.Parse(posStr[2], CultureInfo.InvariantCulture);
        }

        return result;
    }
}
