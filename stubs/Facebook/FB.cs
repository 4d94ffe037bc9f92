// Stand-in for the Facebook SDK's start: a plain stand-in that prints.
using System;

namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public delegate void HideUnityDelegate(bool isUnityShown);

    public static class FB
    {
        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null)
        {
            Console.WriteLine("Facebook: Init");
            onInitComplete?.Invoke();
        }
    }
}
