/*
 * Writes to Unity's console only when the switch at the level's integer index is 1.
 */
using UnityEngine;

public class Msg
{
    static int[] messageOnOff = new int[] { 1, 1, 1 };

    public static void Log(LogLevel level, string log)
    {
        if (messageOnOff[(int)level] == 1)
        {
            Debug.Log(log);
        }
    }
}
