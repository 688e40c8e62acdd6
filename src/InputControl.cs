/*
 * Filters key presses through a static ban list. Keys added with AddBannedKey make TryKeyDown
 * return false until they are removed or the list is cleared. Other keys go straight to
 * Input.GetKeyDown.
 */
using UnityEngine;
using System.Collections.Generic;

public class InputControl{
    private static List<KeyCode> bannedKeyCodeList = new List<KeyCode>();

    public static void AddBannedKey(KeyCode key){
        // The Contains check keeps each key in the list at most once, so one RemoveBannedKey call
        // lifts a ban.
        if(!bannedKeyCodeList.Contains(key)){
            bannedKeyCodeList.Add(key);
        }
    }

    public static void RemoveBannedKey(KeyCode key){
        if(bannedKeyCodeList.Contains(key)){
            bannedKeyCodeList.Remove(key);
        }
    }

    public static void ClearBannedKey(){
        bannedKeyCodeList.Clear();
    }

    public static bool TryKeyDown(KeyCode key){
        if(!bannedKeyCodeList.Contains(key)){
            return Input.GetKeyDown(key);
        }
        else{
            return false;
        }
    }
}
