// Stand-in for the Crashlytics crash log: a plain stand-in that prints.
using System;

namespace Fabric.Crashlytics
{
    public static class Crashlytics
    {
        public static void SetUserIdentifier(string identifier)
        {
            Console.WriteLine("Crashlytics: user " + identifier);
        }

        public static void Log(string message)
        {
            Console.WriteLine("Crashlytics: log " + message);
        }
    }
}
