// Stand-in for the product's updater upgrade.exe, which cannot be had here: it only notes in
// the sync engine's log ($GMSMAPI_HOME/gmsmapi.log, default ~/.gmsmapi) that it was started.
using System;
using System.IO;

static class Program
{
    static void Main(string[] args)
    {
        string home = Environment.GetEnvironmentVariable("GMSMAPI_HOME");
        if (string.IsNullOrEmpty(home))
            home = Path.Combine(Environment.GetEnvironmentVariable("HOME"), ".gmsmapi");
        Directory.CreateDirectory(home);
        File.AppendAllText(Path.Combine(home, "gmsmapi.log"), "upgrade.exe " + string.Join(" ", args) + "\n");
    }
}
