/*
 * Drives PlayerController through Host with input lines and checks the camera angles, summed
 * force, gravity, crouch height, fader colour and controlling flag. Each test builds a fresh Host,
 * whose constructor clears the static boxes. Step clears clicks and force each frame, so a run of
 * several steps is judged by its last frame only.
 */
using UnityEngine;
using Xunit;

// One class, so that the stand-in's shared input and scene are used by one test at a time.
public class PlayerControllerTests
{
    static void AssertNear(Vector3 expected, Vector3 actual)
    {
        Assert.Equal(expected.x, actual.x, 3);
        Assert.Equal(expected.y, actual.y, 3);
        Assert.Equal(expected.z, actual.z, 3);
    }

    static Vector3 Force(Host host) => host.player.GetComponent<Rigidbody>().force;

    [Fact]
    public void MouseTurnsCameraAndMovedirKeepsYawOnly()
    {
        Host host = new Host();
        host.Run("1 mouse=3,2");
        // In these expectations the yaw moves 10 per unit of Mouse X and the pitch -10 per unit of
        // Mouse Y, and movedir takes the yaw alone.
        AssertNear(new Vector3(-20, 30, 0), host.player.cameraObject.transform.localEulerAngles);
        AssertNear(new Vector3(0, 30, 0), host.player.movedir.transform.localEulerAngles);
    }

    [Fact]
    public void PitchStaysWithinLimitsAndTumblingTurnsAQuarter()
    {
        Host host = new Host();
        // At that rate Mouse Y 50 would be -500, so -90 is the lower limit; -100 from there is
        // expected to stop at +90.
        host.Run("1 mouse=0,50");
        Assert.Equal(-90, host.player.cameraObject.transform.localEulerAngles.x, 3);
        host.Run("1 mouse=0,-100");
        Assert.Equal(90, host.player.cameraObject.transform.localEulerAngles.x, 3);
        host.Run("1 click");
        // Once a click starts tumbling, mouse 4,4 is expected to turn a quarter as far: 10 degrees
        // each way, so pitch goes from 90 to 80.
        host.Run("1 mouse=4,4");
        AssertNear(new Vector3(80, 10, 0), host.player.cameraObject.transform.localEulerAngles);
    }

    [Fact]
    public void WalkPushesAlongMovedirForward()
    {
        Host host = new Host();
        // Mouse X 9 gives yaw 90, where the stub's forward is (1, 0, 0), so walking is expected as
        // 50 along x.
        host.Run("1 w mouse=9,0");
        AssertNear(new Vector3(50, 0, 0), Force(host));
    }

    [Fact]
    public void RunDiagonalBackAndCrouchedSpeeds()
    {
        Host host = new Host();
        host.Run("1 mouse=9,0");
        // No later line sends a mouse value, so the yaw of 90 stays. Its right is (0, 0, -1), so a
        // pushes toward +z and d toward -z.
        host.Run("1 w left_shift");
        AssertNear(new Vector3(125, 0, 0), Force(host));
        host.Run("1 w a");
        AssertNear(new Vector3(30, 0, 50), Force(host));
        host.Run("1 w d");
        AssertNear(new Vector3(30, 0, -50), Force(host));
        host.Run("1 s");
        AssertNear(new Vector3(-50, 0, 0), Force(host));
        host.Run("2 left_ctrl w left_shift");
        AssertNear(new Vector3(25, 0, 0), Force(host));
    }

    [Fact]
    public void GravityOnlyInTheAirWithFallForceGrowingAndResetOnLanding()
    {
        Host host = new Host();
        host.Run("1");
        Assert.False(host.player.GetComponent<Rigidbody>().useGravity);
        AssertNear(new Vector3(0, 0, 0), Force(host));
        // Only airborne frames are expected to turn gravity on. The push grows by 2 each frame and
        // starts over at -2 after one grounded frame.
        host.Run("1 air");
        Assert.True(host.player.GetComponent<Rigidbody>().useGravity);
        AssertNear(new Vector3(0, -2, 0), Force(host));
        host.Run("1 air");
        AssertNear(new Vector3(0, -4, 0), Force(host));
        host.Run("1");
        Assert.False(host.player.GetComponent<Rigidbody>().useGravity);
        host.Run("1 air");
        AssertNear(new Vector3(0, -2, 0), Force(host));
    }

    [Fact]
    public void CrouchShrinksUntilPastTargetsAndRisesWhenReleased()
    {
        Host host = new Host();
        CapsuleCollider coll = host.player.GetComponent<CapsuleCollider>();
        host.Run("1");
        Assert.Equal(1.75, coll.height, 3);
        host.Run("1 left_ctrl");
        // The expectations fall 0.08 a frame: 12 steps take height from 1.75 to 0.79 and 7 take
        // the camera to -0.56, so each stops at its own limit. Released, the height climbs back by
        // the same step.
        Assert.Equal(1.67, coll.height, 3);
        Assert.Equal(-0.08, host.player.crouchcam.transform.localPosition.y, 3);
        host.Run("20 left_ctrl");
        Assert.Equal(0.79, coll.height, 3);
        Assert.Equal(-0.56, host.player.crouchcam.transform.localPosition.y, 3);
        host.Run("1");
        Assert.Equal(0.87, coll.height, 3);
        host.Run("20");
        Assert.Equal(1.75, coll.height, 2);
        Assert.Equal(0, host.player.crouchcam.transform.localPosition.y, 2);
    }

    [Fact]
    public void CrouchStaysDownAndIsPushedUnderABox()
    {
        Host host = new Host();
        // The roof spans y 1.5 to 1.7 and is added after the Host, so the constructor's clear
        // leaves it in place.
        GameObject roof = new GameObject("Roof");
        roof.transform.position = new Vector3(0, 1.6f, 0);
        roof.transform.localScale = new Vector3(1, 0.2f, 1);
        roof.AddComponent<Collider>();
        host.Run("20 left_ctrl");
        host.Run("3 left_shift");
        Assert.Equal(0.79, host.player.GetComponent<CapsuleCollider>().height, 3);
        AssertNear(new Vector3(0, -125, 0), Force(host));
    }

    [Fact]
    public void FaderEasesTowardTargetBothWaysAndStaysInRange()
    {
        Host host = new Host();
        Material material = host.player.fader.GetComponent<Renderer>().material;
        // Each frame is expected to close a tenth of the gap: 0.1, then 0.19, then 0.271. Toward
        // 0, red gives 0.271 - 0.0271 = 0.2439, and toward 0.2, green gives 0.2639.
        foreach (float expected in new[] { 0.1f, 0.19f, 0.271f })
        {
            host.Run("1 fade=1,1,1,1");
            Color c = material.color;
            Assert.All(new[] { c.r, c.g, c.b, c.a }, v => Assert.Equal(expected, v, 3));
        }
        host.Run("1 fade=0,0.2,0.5,0");
        Assert.Equal(0.2439, material.color.r, 3);
        Assert.Equal(0.2639, material.color.g, 3);
        host.Run("100 fade=5,5,5,5");
        Assert.Equal(1, material.color.b, 3);
        host.Run("100 fade=-5,-5,-5,-5");
        Assert.Equal(0, material.color.a, 3);
    }

    [Fact]
    public void TumblingLoosensTheBodyAndRecoveringStandsItUp()
    {
        Host host = new Host();
        Rigidbody body = host.player.GetComponent<Rigidbody>();
        Transform arm = host.player.armcollision.transform;
        host.Run("1 mouse=9,3");
        host.Run("1 click");
        Assert.False(host.player.controlling);
        Assert.Equal((0.2f, 0f, RigidbodyConstraints.None, true), (body.drag, body.angularDrag, body.constraints, body.useGravity));
        AssertNear(new Vector3(0, 90, 0), arm.localEulerAngles);
        Assert.Equal(1.2, arm.localScale.x, 3);
        AssertNear(new Vector3(0, 0, 0), Force(host));
        // Each check sees only the last frame: -0.4 after two air frames, -0.8 after a third, and
        // 0 after two on the floor.
        host.Run("2 air");
        AssertNear(new Vector3(0, -0.4f, 0), Force(host));
        host.Run("1 air");
        AssertNear(new Vector3(0, -0.8f, 0), Force(host));
        host.Run("2");
        AssertNear(new Vector3(0, 0, 0), Force(host));

        host.player.transform.rotation = new Quaternion(0.1f, 0.2f, 0.3f, 0.9f);
        host.Run("1 click");
        Assert.True(host.player.controlling);
        Assert.Equal(new Quaternion(0, 0, 0, 0.9f), host.player.transform.rotation);
        Assert.Equal((10f, 10f, RigidbodyConstraints.FreezeRotation), (body.drag, body.angularDrag, body.constraints));
        Assert.Equal(0.2, arm.localScale.x, 3);
    }

    [Fact]
    public void RightClickTogglesOnlyWithTheDevFlag()
    {
        Host host = new Host();
        host.player.devtestFallonMouse_2 = false;
        host.Run("1 click");
        Assert.True(host.player.controlling);
    }

    [Fact]
    public void TriggerContactDoesNotCountAsTouchingTheWorld()
    {
        Host host = new Host();
        host.Run("1 click");
        host.floor.isTrigger = true;
        // The contact is still sent, and the stub's CheckSphere ignores isTrigger, so only the
        // collision's collider differs from a grounded frame; the expected force matches two air
        // frames.
        host.Run("2");
        AssertNear(new Vector3(0, -0.4f, 0), Force(host));
    }
}
