/*
 * Check the menu scene. Menu loads scene 0, plays one frame and keeps the Canvas transform, which
 * the panel tests search by child name, so each test calls it first. The tests then click buttons,
 * show panels and drive the demo vehicle, reporting its contacts with Hit and Touch. They count
 * scene loads through the loads field set in EngineTest.
 */
using Game;
using Interface;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Scenes;

public class MenuTests : EngineTest
{
    Transform canvas;

    void Menu()
    {
        Host.LoadScene(0);
        Host.Play(Host.Frame);
        canvas = Find<Canvas>().transform;
    }

    [Fact]
    public void BloodButtonFlipsSavesAndLabelsTheSetting()
    {
        Menu();
        BloodButton button = Find<BloodButton>();
        Text label = button.GetComponentInChildren<Text>();
        // Blood starts Off with a gray button; the check compares only the red channel.
        Assert.Equal(("Off", Color.gray.r), (label.text, button.GetComponent<Image>().color.r));

        button.onBloodButtonClick();
        Assert.Equal(("On", Color.white.r), (label.text, button.GetComponent<Image>().color.r));
        Assert.Equal("Click", SoundManager.Instance.audioComponent.clip.name);
        // Clearing the value in memory and reloading shows that the click was saved.
        PlayerData.Instance.blood = false;
        Assert.True(PlayerData.Instance.LoadData());
        Assert.True(PlayerData.Instance.blood);
    }

    [Fact]
    public void PanelsStartHiddenAndConfirmShowsYesOnlyWhenCoinsCoverTheCost()
    {
        Menu();
        var confirm = canvas.Find("ConfirmPanel").GetComponent<ConfirmPanel>();
        GameObject yes = confirm.transform.Find("Yes").gameObject;
        Assert.False(confirm.gameObject.activeSelf);

        // Yes shows when coins exactly cover the cost and hides when the cost is one more.
        confirm.cost = PlayerData.Instance.coins;
        confirm.Show();
        Assert.True(confirm.gameObject.activeSelf && yes.activeSelf);
        // A shown panel is moved after Bar among its siblings, so it draws over the bar.
        Assert.True(confirm.transform.GetSiblingIndex() > canvas.Find("Bar").GetSiblingIndex());
        confirm.cost++;
        confirm.Show();
        Assert.False(yes.activeSelf);
        confirm.Close();
        Assert.False(confirm.gameObject.activeSelf);

        // Show on an inactive panel makes it active within a frame.
        var inactive = new GameObject("Panel", typeof(UIPanel));
        inactive.SetActive(false);
        inactive.GetComponent<UIPanel>().Show();
        Host.Play(Host.Frame);
        Assert.True(inactive.activeSelf);
    }

    [Fact]
    public void BarIndicatorFillIsClampedAndTextShowsTheValue()
    {
        Menu();
        BarIndicator bar = Find<BarIndicator>();
        Image fill = bar.GetComponent<Image>();
        // Fill is value / 100, kept between 0.05 and 1: 42 gives 0.42, 2 gives 0.05 and 150 gives
        // 1. The text shows the raw value.
        bar.value = 42;
        Assert.Equal((0.42f, "42"), (fill.fillAmount, bar.GetComponentInChildren<Text>().text));
        bar.value = 2;
        Assert.Equal(0.05f, fill.fillAmount);
        bar.value = 150;
        Assert.Equal(1f, fill.fillAmount);
    }

    [Fact]
    public void ExitPanelPausesResumesAndQuitEndsTheAnalyticsSession()
    {
        Menu();
        var exit = canvas.Find("ExitPanel").GetComponent<ExitPanel>();
        // The exit panel pauses time while shown and Close resumes it; Quit ends the analytics
        // session and asks the host to quit.
        exit.Show();
        Assert.Equal((0f, "ExitPanel"), (Time.timeScale, exit.GetComponent<Animator>().stateName));
        exit.Close();
        Assert.Equal(1f, Time.timeScale);

        exit.Quit();
        Assert.False(Find<GoogleAnalyticsV3>().sessionRunning);
        Assert.True(Host.Quitting);
    }

    [Fact]
    public void DemoDrivesAfterFadeInAndShowsPooledHitEffects()
    {
        Menu();
        Image fade = Find<FadeController>().GetComponent<Image>();
        GameObject demo = Find<DemoVehicle>().gameObject;
        DriveTo(demo, 8);
        // By the time the demo reaches x 8, the fade-in has ended with alpha below 0, and the
        // motor is past -700.
        Assert.True(fade.color.a < 0);
        Assert.True(demo.GetComponent<WheelJoint2D>().motor.motorSpeed < -700);

        Hit(demo, Named("Ground"), 3);
        // The effect comes from a pool: it is deactivated 2.1 s after the hit, and the next hit
        // reuses the same object.
        GameObject effect = Named("HitEffect(Clone)");
        Assert.Equal(1f, Time.timeScale);
        Host.Play(2.1f);
        Assert.False(effect.activeSelf);
        Hit(demo, Named("Ground"), 3);
        Assert.True(effect.activeSelf);
    }

    [Fact]
    public void DemoHardHitSlowsTimeAndTheFinishReloadsTheScene()
    {
        Menu();
        GameObject demo = Find<DemoVehicle>().gameObject;
        DriveTo(demo, 5);
        // An impact of 6 removes the MovingHand, points the camera at the ground and slows time to
        // 0.25; time is back to 1 by 3.3 s.
        Hit(demo, Named("Ground"), 6);
        Assert.Null(Find<MovingHand>());
        Assert.Equal("Ground", Find<Camera2DFollow>().target.name);
        Assert.Equal(0.25f, Time.timeScale);
        Host.Play(3.3f);
        Assert.Equal(1f, Time.timeScale);

        // At the finish the motor eases off within a second, the demo is gone 1.1 s later, and the
        // scene has been loaded twice in all.
        Touch(demo, Named("Finish"));
        Host.Play(1);
        Assert.True(demo.GetComponent<WheelJoint2D>().motor.motorSpeed > -700);
        Host.Play(1.1f);
        Assert.False(demo);
        Assert.Equal(2, loads);
    }

    [Fact]
    public void DemoCrashBreaksUpFadesOutOnceInAboutTwoSecondsAndLoadsTheSceneOnce()
    {
        Menu();
        Host.Play(2.5f);
        DemoVehicle demo = Find<DemoVehicle>();
        // By 2.5 s the demo holds more than one Body.
        Assert.True(demo.GetComponentsInChildren<Body>().Length > 1);

        float start = Time.time;
        demo.Crash(true);
        Assert.False(demo.GetComponentInChildren<VehiclePart>().joint.enabled);
        Assert.False(demo.pRagdoll.stickArmLeft.enabled);
        // Crash releases the part joint and the arms and moves the head to the StickmanDismounted
        // layer.
        Assert.Equal(LayerMask.NameToLayer("StickmanDismounted"), demo.pRagdoll.stickHead.gameObject.layer);
        while (demo) Host.Play(Host.Frame);

        // The demo is destroyed about 2 s after the crash, and 3 s more bring no second reload, so
        // loads stays at 2.
        Assert.InRange(Time.time - start, 1.9f, 2.2f);
        Host.Play(3);
        Assert.Equal(2, loads);
    }
}
