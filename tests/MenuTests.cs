using Game;
using UnityEngine;
using Xunit;

public class MenuTests : EngineTest
{
    [Fact]
    public void DemoCrashFadesOutOnceInAboutTwoSecondsAndLoadsTheSceneOnce()
    {
        Host.LoadScene(0);
        Host.Play(2.5f);
        DemoVehicle demo = Find<DemoVehicle>();
        Assert.True(demo.GetComponentsInChildren<Body>().Length > 1);

        float start = Time.time;
        demo.Crash(true);
        while (demo) Host.Play(Host.Frame);

        Assert.InRange(Time.time - start, 1.9f, 2.2f);
        Host.Play(3);
        Assert.Equal(2, loads);
    }
}
