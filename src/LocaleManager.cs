using UnityEngine;

//IT'S A SIMPLE way to find out
//about a device's current locale language.
public class LocaleManager
{

    public static string DeviceLocale()
    {
        // Uses AndroidJavaClass, so this only works in an Android player. getLanguage returns a
        // language code only, with no region.
        AndroidJavaClass c = new AndroidJavaClass("java.util.Locale");
        AndroidJavaObject l = c.CallStatic<AndroidJavaObject>("getDefault");
        string locale = l.Call<string>("getLanguage");
        return locale;

    }
}
