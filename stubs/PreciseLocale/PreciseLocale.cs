// Stand-in for the PreciseLocale plug-in: this machine's locale from LC_ALL or LANG
// ("de_DE.UTF-8" gives "de_DE").
using System;

public static class PreciseLocale
{
    public static string GetLanguageID()
    {
        var locale = Environment.GetEnvironmentVariable("LC_ALL");
        if (string.IsNullOrEmpty(locale))
        {
            locale = Environment.GetEnvironmentVariable("LANG") ?? string.Empty;
        }

        return locale.Split('.', '@')[0];
    }
}
