// Stand-in for the Tapdaq ad network component: a plain stand-in that prints what it is asked and
// raises its display events when an interstitial is shown.
using System;
using UnityEngine;

public class Tapdaq : MonoBehaviour
{
    public static event Action didDisplayInterstitial;
    public static event Action<string> didFailToConnectToServer;
    public static event Action didFailToLoadInterstitial;
    public static event Action<string> hasInterstitialsAvailableForOrientation;
    public static event Action hasNoInterstitialsAvailable;
    public static event Action willDisplayInterstitial;

    public void Init()
    {
        Console.WriteLine("Tapdaq: Init");
    }

    public static void ShowInterstitial()
    {
        Console.WriteLine("Tapdaq: ShowInterstitial");
        willDisplayInterstitial?.Invoke();
        didDisplayInterstitial?.Invoke();
    }
}
