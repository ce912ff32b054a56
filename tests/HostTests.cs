/*
 * Drives booted scenes and a hand-built car through the GameTest harness, then checks what the
 * stubs record. AndroidJavaObject.calls collects every Java-bridge call as text, and Saw looks up
 * logged events. The ad test compares the whole call log in order. The share test runs capture and
 * then share, and checks that starting the activity is the last call. The car test wires wheel
 * colliders by hand and runs a single frame with keys held.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class HostTests : GameTest
{
    [Fact]
    public void EveryShowADVariantCallsTheActivityMethodOfThatName()
    {
        Boot();
        // The four clicks account for the first three expected entries. The direct controller call
        // and the three static calls give the remaining four, and a call with no name maps to
        // plain ShowAD().
        Play("click PlayGame", "click Enable", "click ShowAD", "click ShowAD ShowADOnPause");
        Get<ADController>().ShowAD("ShowADOnRevive", "note");
        StaticADController.ShowAD();
        StaticADController.ShowAD("ShowADOnBack");
        StaticADController.ShowAD("ShowADOnQuit", "note");
        Assert.Equal(new[] { "ShowADOnOpen()", "ShowAD()", "ShowADOnPause()", "ShowADOnRevive()", "ShowAD()", "ShowADOnBack()", "ShowADOnQuit()" },
            AndroidJavaObject.calls.ConvertAll(c => c.Replace("currentActivity.", "")));
    }

    [Fact]
    public void CaptureShowsTheShotWithTheShutterAndShareStartsTheIntent()
    {
        PlayerPrefs.SetInt("longestDist", 7);
        Boot();
        Play("click PlayGame");
        // Traffic is switched off before the capture, and the 1.1 second wait runs before the shot
        // and its overlay child are inspected.
        MyPoolNew.poolNew.traffic = false;
        Play("click CaptureScreenShot", "wait 1.1");
        RawImage image = Get<ShareImage>().image;
        Assert.Equal(1, image.texture.width);
        Assert.Equal(Color.white, image.color);
        Assert.False(image.transform.GetChild(0).gameObject.activeSelf);
        Assert.True(Saw("FxManager sound shutter"));
        Play("click ShareScreenShot");
        List<string> calls = AndroidJavaObject.calls;
        Assert.Contains(calls, c => c.StartsWith("android.content.Intent.putExtra(android.intent.extra.STREAM, file:///") && c.EndsWith("/ScreenGrabCB.jpg)"));
        // The TEXT extra must carry the longest distance of 7, stored in PlayerPrefs before Boot,
        // followed by a newline.
        Assert.Contains(calls, c => c.StartsWith("android.content.Intent.putExtra(android.intent.extra.TEXT, ") && c.Contains(" 7\n"));
        Assert.Contains("android.content.Intent.putExtra(android.intent.extra.SUBJECT, Best Game Ever)", calls);
        Assert.Contains("android.content.Intent.setType(image/jpeg)", calls);
        // calls[^1] is the last recorded call, so every putExtra and setType on the intent must
        // come before startActivity.
        Assert.Equal("currentActivity.startActivity(android.content.Intent)", calls[^1]);
    }

    [Fact]
    public void WheelCarTakesTorqueAndSteerFromTheAxesPlusTheUIAndItsWheelsFollow()
    {
        var car = new GameObject("Car").AddComponent<SimpleCarController>();
        AxleInfo front = Axle(car, false, true), rear = Axle(car, true, false);
        car.axleInfos = new List<AxleInfo> { front, rear };
        car.maxMotorTorque = 100;
        car.maxSteeringAngle = 30;
        car.UIForword = 1;
        car.UIRighht = 0.5f;
        front.leftWheel.transform.position = new Vector3(-1, 0, 2);
        // The rear axle has the motor, so it gets 100 × 2 = 200 from W plus UIForword 1. The front
        // axle has no motor and stays at 0.
        Input.held.Add(KeyCode.W);
        // Only the steering front axle turns: -45 is 30 × -1.5, the A key and UIRighht 0.5
        // together giving a left steer of 1.5.
        Input.held.Add(KeyCode.A);
        Frames(1);
        Assert.Equal(200, rear.rightWheel.motorTorque);
        Assert.Equal(0, front.leftWheel.motorTorque);
        Assert.Equal(-45, front.rightWheel.steerAngle);
        Assert.Equal(0, rear.leftWheel.steerAngle);
        // The Visual child that Axle put under the left wheel must end the frame at that wheel's
        // world position.
        Assert.Equal(new Vector3(-1, 0, 2), front.leftWheel.transform.GetChild(0).position);
    }

    /// <summary>
    /// Builds an axle from two fresh WheelColliders. Only the left one is parented to the car and
    /// given a Visual child, which is all the car test inspects.
    /// </summary>
    static AxleInfo Axle(SimpleCarController car, bool motor, bool steering)
    {
        var axle = new AxleInfo { motor = motor, steering = steering };
        axle.leftWheel = new GameObject("Left").AddComponent<WheelCollider>();
        axle.rightWheel = new GameObject("Right").AddComponent<WheelCollider>();
        axle.leftWheel.transform.parent = car.transform;
        new GameObject("Visual").transform.parent = axle.leftWheel.transform;
        return axle;
    }
}
