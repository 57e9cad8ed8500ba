using Game;
using UnityEngine;
using Xunit;

public class LevelTests : EngineTest
{
    [Fact]
    public void QuickPressAndReleaseEndsWithTheMotorAtZero()
    {
        Host.LoadScene(1);
        Vehicle vehicle = LevelManager.Instance.vehicle;
        vehicle.active = true;
        Host.Play(0.5f);
        vehicle.active = false;
        Host.Play(4);

        foreach (WheelJoint2D wheel in vehicle.GetComponents<WheelJoint2D>())
            Assert.Equal(0, wheel.motor.motorSpeed);
    }
}
