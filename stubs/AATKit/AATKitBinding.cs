// Stand-in for the AATKit ad network binding: a plain stand-in that prints what it is asked.
using System;

public static class AATKitBinding
{
    public enum BannerAlignment
    {
        TopCenter,
        BottomCenter
    }

    public enum PlacementSize
    {
        Fullscreen,
        BannerAuto
    }

    public static void Init(string gameObjectName)
    {
        Print("Init " + gameObjectName);
    }

    public static void CreatePlacement(string placementName, PlacementSize placementSize)
    {
        Print("CreatePlacement " + placementName + " " + placementSize);
    }

    public static void SetPlacementAlignment(string placementName, BannerAlignment alignment)
    {
        Print("SetPlacementAlignment " + placementName + " " + alignment);
    }

    public static bool ShowPlacement(string placementName)
    {
        Print("ShowPlacement " + placementName);
        // Always true here; the real binding returns false when the placement has no ad ready to
        // show.
        return true;
    }

    public static void StartPlacementAutoReload(string placementName)
    {
        Print("StartPlacementAutoReload " + placementName);
    }

    public static void StopPlacementAutoReload(string placementName)
    {
        Print("StopPlacementAutoReload " + placementName);
    }

    public static void AddPlacementToView(string placementName)
    {
        Print("AddPlacementToView " + placementName);
    }

    public static void RemovePlacementFromView(string placementName)
    {
        Print("RemovePlacementFromView " + placementName);
    }

    private static void Print(string text)
    {
        Console.WriteLine("AATKit: " + text);
    }
}
