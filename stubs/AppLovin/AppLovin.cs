// Stand-in for the AppLovin SDK: initialising it only logs a line.
using UnityEngine;

public static class AppLovin
{
    public static void InitializeSdk()
    {
        Debug.Log("AppLovin SDK initialized");
    }
}
