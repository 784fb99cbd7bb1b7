/*
 * Static logging hook whose Log discards every message.
 */
using UnityEngine;

public class JalralinDeBuger{

    public static bool isDebuger = false;
    public static void Log(object message)
    {
    }
}
