// Stand-in for the Google Analytics plug-in's script, not its code: it keeps a session that
// ExitPanel.Quit ends. No network.
using UnityEngine;

public class GoogleAnalyticsV3 : MonoBehaviour
{
    public bool sessionRunning { get; private set; } = true;

    public void StopSession()
    {
        sessionRunning = false;
    }
}
