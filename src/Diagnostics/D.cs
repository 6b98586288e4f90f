/*
 * Static shortcuts for Unity console logging and for starting a formatted PlainMessage.
 */
using Diagnostics.Extensions;
using UnityEngine;

public static class D
{
    public static PlainMessage Plain(string message)
    {
        return new PlainMessage(message);
    }

    public static void Log(string message)
    {
        Debug.Log(message);
    }

    public static void Warning(string message)
    {
        Debug.LogWarning(message);
    }
}
