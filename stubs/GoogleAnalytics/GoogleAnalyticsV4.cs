// Stand-in for the Google Analytics component: a plain stand-in that prints.
using System;
using UnityEngine;

public class GoogleAnalyticsV4 : MonoBehaviour
{
    public void StartSession()
    {
        Console.WriteLine("GoogleAnalytics: StartSession");
    }
}
