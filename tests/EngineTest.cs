using System;
using System.IO;
using UnityEngine;
using Xunit;

// The engine's state is static.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts the engine anew, with no saved data.
public abstract class EngineTest
{
    protected EngineTest()
    {
        string prefs = Path.Combine(Path.GetTempPath(), "tests-playerprefs.json");
        Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", prefs);
        File.Delete(prefs);
        Host.Reset();
        Host.RegisterScene(0, () => { loads++; Scenes.Menu(); });
        Host.RegisterScene(1, () => { loads++; Scenes.Level(); });
    }

    // How many scenes have been loaded
    protected int loads;
}
