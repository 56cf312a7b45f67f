/*
 * Drives Host with the same command strings a console user would type, captures Console output in
 * a StringWriter and checks the printed control lists and state lines, or reads Host's scene
 * fields directly. JobTests load the scene in their constructor, so each test starts after the
 * mod's scene-load handling. BranchTests only build the scene, so the mod's search runs on the
 * first frame and the tests can remove or deactivate objects before it does. Control numbers in
 * "click" and "set" are the 1-based numbers printed for the current frame.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

// The stand-ins keep static state, so the tests run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// xUnit creates a new instance per test, so each test gets its own Host and log.
/// </summary>
public abstract class HostTest
{
    protected const string SetCameraPosition = "menu CameraPlus/Spectator/Set Camera Position";
    protected readonly StringWriter log = new StringWriter();
    protected readonly Host host = new Host();

    protected HostTest()
    {
        // Redirected before Start so the load lines land in the log.
        Console.SetOut(log);
        host.Start();
    }

    // Runs a frame after each command, as the example does, and returns what those frames printed.
    protected string Run(params string[] commands)
    {
        // The log's length here marks where this call's output begins, so Run returns only these
        // commands' frames.
        int start = log.GetStringBuilder().Length;
        foreach (var command in commands) host.Command(command);
        return log.ToString().Substring(start);
    }
}

// One test a job of the mod, through the example host.
public class JobTests : HostTest
{
    public JobTests() => host.LoadScene();

    [Fact]
    public void LoadRegistersTheModAndItsMenu()
    {
        Assert.Contains("Loaded CameraPlus 4.0.0 by Fenvefen\nUse Right Mouse To Open/Close Menu\nMenu: CameraPlus/Spectator/Set Camera Position\n", log.ToString());
    }

    [Fact]
    public void SetCameraPositionInSpectatorModeCopiesTheHead()
    {
        // "right" opens the overlay, the two "click 2" step the mode OFF to FOLLOW to SPECTATOR,
        // and "right" closes it again.
        Run("right", "click 2", "click 2", "right", SetCameraPosition);
        Assert.Equal(host.head.position, host.screen.cam.transform.position);
        Assert.Equal(host.head.rotation, host.screen.cam.transform.rotation);
    }

    [Fact]
    public void SceneLoadSearchesAgainHidesTheHeadAndResetsTheControls()
    {
        // The scene is first changed and shown as visible, so the checks after "load" can only
        // pass if loading resets the controls and hides the head again.
        Assert.Contains("head True,True,True", Run("right", "click 11", "set 7 100", "click 12"));
        var loaded = Run("load");
        Assert.Contains("Found Third Person Camera\nFound Screen\nFound DataManager\n", loaded);
        Assert.Contains("6. label Fov:60\n", loaded);
        Assert.Contains("10. label Head:False\n", loaded);
        Assert.Contains("head False,False,False", loaded);
    }

    [Fact]
    public void RightMouseOpensAndClosesTheOverlay()
    {
        Assert.Contains("1. box Modes:", Run("right"));
        // The second press closes the overlay, so that frame draws no box.
        Assert.DoesNotContain("box Modes:", Run("right"));
    }

    [Fact]
    public void ChangeModeStepsThroughTheModes()
    {
        Run("right");
        Assert.Contains("mode FOLLOW", Run("click 2"));
        // An empty command runs a frame so the button label shows the mode that the click just
        // set.
        Assert.Contains("2. button Change Mode (FOLLOW)", Run(""));
        Assert.Contains("mode SPECTATOR", Run("click 2"));
        Assert.Contains("mode OFF", Run("click 2"));
    }

    [Fact]
    public void ApplyGivesTheHeldValuesToTheScene()
    {
        // Contains matches a state line printed before "click 12", so the first check holds before
        // Apply and the second after it.
        Assert.Contains("fov 60,90; guns 1,1; post True,True; head False,False,False", Run("right", "set 5 7", "set 7 100", "click 11"));
        Assert.Contains("fov 100,100; guns 7,7; post False,False; head True,True,True", Run("click 12"));
    }

    [Fact]
    public void ThirdPersonControlsWriteAtOnceAndResetRestores()
    {
        Run("right", "click 2");
        // The values show up without Apply, and enabled stays False while the controller is not in
        // use.
        Assert.Contains("third person False 1,-1,2,10,4;", Run("click 14", "set 17 1", "set 19 -1", "set 21 2", "set 23 10", "set 25 4"));
        Assert.Contains("third person False 0.5,0.3,-2,5,3;", Run("click 26"));
    }

    [Fact]
    public void SpectatorFollowTurnsTheCameraTowardTheHead()
    {
        Run("right", "click 2", "click 2");
        var target = Quaternion.LookRotation(host.head.position - host.screen.cam.transform.position);
        Run("click 14");
        // The first frame turns from identity toward the target by a Lerp factor of
        // Time.deltaTime, 1/60.
        Assert.Equal(Quaternion.Lerp(Quaternion.identity, target, Time.deltaTime), host.screen.cam.transform.rotation);
        Run("set 16 10");
        for (int i = 0; i < 60; i++) Run("");
        // Compared as strings so that small float differences after 60 frames do not fail the
        // test.
        Assert.Equal(target.ToString(), host.screen.cam.transform.rotation.ToString());
        var rotation = host.screen.cam.transform.rotation = Quaternion.identity;
        Run("right", "");
        // The camera keeps its rotation through the frame where "right" closes the overlay and the
        // next one.
        Assert.Equal(rotation, host.screen.cam.transform.rotation);
    }
}

// The branches the jobs rest on: what the search finds or misses, and when controls do nothing.
public class BranchTests : HostTest
{
    /// <summary>
    /// No scene-load call is made, so each test can change the scene before the mod's first search.
    /// </summary>
    public BranchTests() => host.BuildScene();

    [Fact]
    public void InactiveThirdPersonCameraIsFoundOnTheSecondPass()
    {
        host.thirdPerson.gameObject.SetActive(false);
        // The first pass misses the inactive object and the second finds it; "set 17 2" then
        // writes rightDistance 2.
        Assert.Contains("Third Person Camera Not Found, Trying Again...\nFound Third Person Camera\n", Run(""));
        Assert.Contains("third person True 2,", Run("right", "click 2", "set 17 2"));
    }

    [Fact]
    public void MissingScreenAndDataManagerAreErrorsAndSetCameraPositionAndTheOverlayDoNothing()
    {
        host.screen.gameObject.SetActive(false);
        host.dataManager.gameObject.SetActive(false);
        var output = Run("", SetCameraPosition);
        Assert.Contains("[ERROR] Screen Not Found\n[ERROR] DataManager Not Found\n", output);
        Assert.DoesNotContain("Got everything", output);
        // Set Camera Position leaves the screen camera where BuildScene put it.
        Assert.Equal(new Vector3(3, 2, -4), host.screen.cam.transform.position);
        Assert.DoesNotContain("box Modes:", Run("right"));
    }

    [Fact]
    public void SetCameraPositionOutsideSpectatorModeMovesNothing()
    {
        // The empty frame runs the search, and "click 2" gives FOLLOW rather than SPECTATOR, so
        // the camera must stay put.
        Run("", "right", "click 2", SetCameraPosition);
        Assert.Equal(new Vector3(3, 2, -4), host.screen.cam.transform.position);
        Assert.Equal(Quaternion.identity, host.screen.cam.transform.rotation);
    }

    [Fact]
    public void RightMouseBeforeTheFirstSearchDoesNotOpenTheOverlay()
    {
        // On the first frame the search has not finished yet, so right mouse is ignored until the
        // next frame.
        Assert.DoesNotContain("box Modes:", Run("right"));
        Assert.Contains("box Modes:", Run("right"));
    }

    [Fact]
    public void NoThirdPersonPanelWithoutAController()
    {
        // Removed from the scene rather than deactivated, so no search pass can find the
        // controller.
        GameObject.scene.Remove(host.thirdPerson.gameObject);
        Assert.DoesNotContain("box Third Person Camera", Run("", "right", "click 2", ""));
    }
}
