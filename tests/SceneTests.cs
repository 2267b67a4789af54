/*
 * These tests drive a Scene through the same commands and 0.1 s frames as the example's input
 * loop. They check the hero's clip, pitch and top speed, and the joystick's force, angle, thumb
 * alphas, finger inset and area position. The hero tests switch modes by calling the controller's
 * public methods by name, and they set velocity and Euler angles directly. The joystick tests
 * press at pixel points on the 1920 by 1080 screen that the Scene sets, and they change the
 * stick's settings before its first frame.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

// Input, Screen and Time are static in the engine.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class SceneTests {
    // Each line as the example takes it from standard input: the command, then a frame of 0.1 s.
    private static Scene Play(Scene scene, params string[] lines) {
        foreach (string line in lines) {
            scene.Command(line);
            scene.Frame();
        }
        return scene;
    }

    /// <summary>
    /// These are blank lines, which Command ignores, so each one only plays a frame of 0.1 s.
    /// </summary>
    private static string[] Idle(int frames) {
        return Enumerable.Repeat("", frames).ToArray();
    }

    /// <summary>
    /// Reads a public bool field of the hero's controller by reflection. A missing field throws
    /// NullReferenceException, and a field of another type throws InvalidCastException.
    /// </summary>
    private static bool Flag(Scene scene, string flag) {
        return (bool)typeof(AnimationControllerExt).GetField(flag).GetValue(scene.controller);
    }

    [Theory]
    [InlineData("TrueFly", "FalseFly", "isFly")]
    [InlineData("PunchTrue", "PunchFalse", "punch")]
    [InlineData("KickTrue", "KickFalse", "kick")]
    [InlineData("CarryTrue", "CarryFalse", "carry")]
    [InlineData("PickTrue", "PickFalse", "pick")]
    public void ModeButtonsSetTheirFlags(string on, string off, string flag) {
        // Each on/off pair is a method of the controller, and one frame after each call the flag
        // must follow it.
        Scene s = Play(new Scene(), on);
        Assert.True(Flag(s, flag));
        Play(s, off);
        Assert.False(Flag(s, flag));
    }

    [Fact]
    public void KickAndPunchButtonsHideWhileFlyingOrCarrying() {
        // Flying hides both buttons and landing shows them again; carrying hides them as well.
        Scene s = Play(new Scene(), "TrueFly");
        Assert.False(s.kickButton.activeSelf || s.punchButton.activeSelf);
        Play(s, "FalseFly");
        Assert.True(s.kickButton.activeSelf && s.punchButton.activeSelf);
        Play(s, "CarryTrue");
        Assert.False(s.kickButton.activeSelf || s.punchButton.activeSelf);
    }

    [Fact]
    public void MovingRunsOnTheGroundAndFliesAtTheLerpedSpeed() {
        var s = new Scene();
        // The hero starts pitched 30 degrees and turned 90. Running on the ground must level the
        // pitch but keep the turn.
        s.hero.transform.eulerAngles = new Vector3(30F, 90F, 0F);
        Play(s, "velocity 5 0 0");
        Assert.Equal("RunningInplace", s.Clip());
        Assert.Equal(1.2F, s.animation["RunningInplace"].speed);
        // The top forward speed is 10 on the ground, and the flying frame below raises it to 15.
        Assert.Equal(10F, s.controller.maxForwardSpeed);
        Assert.Equal(0F, s.hero.transform.eulerAngles.x, 3);
        Assert.Equal(90F, s.hero.transform.eulerAngles.y, 3);
        Play(s, "CarryTrue");
        Assert.Equal("CarryingRun", s.Clip());
        Assert.Equal(1.2F, s.animation["CarryingRun"].speed);
        Play(s, "CarryFalse", "TrueFly");
        Assert.Equal("FlyingInplace", s.Clip());
        Assert.Equal(0.625F, s.animation["FlyingInplace"].speed, 3); // Lerp(0.25, 1, 5 / 10)
        Assert.Equal(15F, s.controller.maxForwardSpeed);
        // The first flying frame still lerped against the earlier maximum of 10; from this frame
        // on the maximum is 15.
        Play(s, "");
        Assert.Equal(0.5F, s.animation["FlyingInplace"].speed, 3); // Lerp(0.25, 1, 5 / 15)
    }

    [Fact]
    public void StandingCarriesFliesOrIdles() {
        var s = new Scene();
        // Carrying while standing keeps the 30-degree pitch, while idling and flying in place both
        // level it.
        s.hero.transform.eulerAngles = new Vector3(30F, 0F, 0F);
        Play(s, "CarryTrue");
        Assert.Equal("Carrying", s.Clip());
        Assert.Equal(30F, s.hero.transform.eulerAngles.x, 3);
        Play(s, "CarryFalse");
        Assert.Equal("Idle", s.Clip());
        Assert.Equal(0F, s.hero.transform.eulerAngles.x, 3);
        s.hero.transform.eulerAngles = new Vector3(30F, 0F, 0F);
        Play(s, "TrueFly");
        Assert.Equal("FlyingInplace", s.Clip());
        Assert.Equal(0F, s.hero.transform.eulerAngles.x, 3);
    }

    [Fact]
    public void StandingPrefersPunchThenKickThenPickAndIdlesOnlyOnSuperHero() {
        // With all three flags set, Punch wins; Kick plays once punch is off, then Pick once kick
        // is off.
        Scene s = Play(new Scene(), "PickTrue", "KickTrue", "PunchTrue");
        Assert.Equal("Punch", s.Clip());
        Play(s, "PunchFalse");
        Assert.Equal("Kick", s.Clip());
        Play(s, "KickFalse");
        Assert.Equal("Pick", s.Clip());
        // With another name the hero does not go back to Idle, so Pick keeps playing after its
        // flag is cleared.
        s.hero.name = "Sidekick";
        Play(s, "PickFalse");
        Assert.Equal("Pick", s.Clip());
    }

    [Fact]
    public void VerticalSpeedAloneTakesTheStandingBranch() {
        // Speed along y alone counts as standing: Idle plays and the top speed is 6.
        Scene s = Play(new Scene(), "velocity 0 5 0");
        Assert.Equal("Idle", s.Clip());
        Assert.Equal(6F, s.controller.maxForwardSpeed);
    }

    [Fact]
    public void FlyingWhileCarryingPitchesTheHeroAndStandingOnTheGroundStraightensIt() {
        // Moving, flying and carrying at once plays none of the listed clips and pitches the hero
        // to 50 degrees.
        Scene s = Play(new Scene(), "velocity 5 0 0", "TrueFly", "CarryTrue");
        Assert.Null(s.Clip());
        Assert.Equal(50F, s.hero.transform.eulerAngles.x, 3);
        // After being levelled by hand and stopped, the hero is pitched back to 50 in the next
        // frame, still with no clip.
        s.hero.transform.eulerAngles = new Vector3(0F, 90F, 0F);
        Play(s, "velocity 0 0 0");
        Assert.Null(s.Clip());
        Assert.Equal(50F, s.hero.transform.eulerAngles.x, 3);
        Play(s, "CarryFalse");
        Assert.Equal("FlyingInplace", s.Clip());
        Assert.Equal(1F, s.hero.transform.up.y, 3); // upright again, facing where it faced
        Assert.Equal(90F, s.hero.transform.eulerAngles.y, 3);
        // Landing from a 50-degree pitch also stands the hero upright and keeps its 90-degree
        // turn.
        s.hero.transform.eulerAngles = new Vector3(50F, 90F, 0F);
        Play(s, "FalseFly");
        Assert.Equal("Idle", s.Clip());
        Assert.Equal(1F, s.hero.transform.up.y, 3);
        Assert.Equal(90F, s.hero.transform.eulerAngles.y, 3);
    }

    [Fact]
    public void AttackAndDefenceHoldTheirClipWhileStanding() {
        // The attack clip LOSE holds even after flying starts, though flying still hides the kick
        // button; ending the attack lets FlyingInplace play.
        Scene s = Play(new Scene(), "playAnimationAttackStart", "TrueFly");
        Assert.Equal("LOSE", s.Clip());
        Assert.False(s.kickButton.activeSelf);
        Play(s, "playAnimationAttackEnd");
        Assert.Equal("FlyingInplace", s.Clip());
        // Likewise, WIN holds through landing until the defence ends, and landing shows the kick
        // button again.
        Play(s, "playAnimationDefenceStart", "FalseFly");
        Assert.Equal("WIN", s.Clip());
        Assert.True(s.kickButton.activeSelf);
        Play(s, "playAnimationDefenceEnd");
        Assert.Equal("Idle", s.Clip());
    }

    [Fact]
    public void OnEndGameLeavesButtonsAndClipAsTheyWere() {
        // The first blank frame starts the controller and plays Idle. After OnEndGame the
        // controller is disabled, so flying and moving change neither the clip nor the buttons.
        Scene s = Play(new Scene(), "", "OnEndGame", "TrueFly", "velocity 5 0 0");
        Assert.False(s.controller.enabled);
        Assert.Equal("Idle", s.Clip());
        Assert.True(s.kickButton.activeSelf && s.punchButton.activeSelf);
    }

    [Fact]
    public void StartTakesTheAreaOffsetAndRadiusAndHidesTheThumbs() {
        var s = new Scene();
        // The touch area is the right half of the screen, starting at 960 px. The touch is offset
        // by a tenth of the width, 192 px, and the thumb area's radius is a tenth too.
        s.stick.areaAvailableRatio = new Rect(0.5F, 0F, 0.5F, 1F);
        s.stick.touchOffsetRatio = new Vector2(0.1F, 0F);
        s.stick.radiusThumbAreaRatio = 0.1F;
        s.stick.isThumbFingerAlwaysVisible = true;
        Play(s, "press 1000 540"); // 808 with the offset: left of the area
        // A press outside the area leaves the area hidden and where it was, while the finger shows
        // because it is set to be always visible.
        Assert.Equal(0F, s.area.color.a);
        Assert.Equal(0.6F, s.finger.color.a);
        Assert.Equal(0.25F, s.thumbArea.transform.position.x);
        // 1392 less the 192 offset is 1200, which is 0.625 of 1920, so the area centres there;
        // 1488 then lies 96 px from that centre.
        Play(s, "press 1392 540", "press 1488 540");
        Assert.Equal(0.625F, s.thumbArea.transform.position.x, 3);
        Assert.Equal(0.5F, s.stick.outputForce, 3); // 96 of a radius of 192
    }

    [Fact]
    public void PressWithoutDynamicLocationMovesOnlyTheFinger() {
        // With a fixed location the area stays at 480 px. A press 48 px to its right counts as a
        // drag, giving half force and a 48 px inset, which puts the default radius at 96 px.
        var s = new Scene();
        s.stick.isDynamicLocation = false;
        Play(s, "press 528 540");
        Assert.Equal(0.5F, s.stick.outputForce, 3);
        Assert.Equal(48F, s.finger.pixelInset.x, 3);
        Assert.Equal(0.25F, s.thumbArea.transform.position.x);
    }

    [Fact]
    public void PressFadesTheThumbsInAndCentresThemThere() {
        var s = new Scene();
        s.stick.timeFadeOutThumbArea = 1F;
        // 600 of 1920 is 0.3125 and 270 of 1080 is 0.25, so the first press centres both thumbs
        // there while the area starts to fade in.
        Play(s, "press 600 270");
        Assert.Equal(0.2F, s.area.color.a, 3); // a quarter of 0.4 s
        Assert.Equal(0.3125F, s.thumbArea.transform.position.x, 3);
        Assert.Equal(0.25F, s.thumbArea.transform.position.y, 3);
        Assert.Equal(s.thumbArea.transform.position, s.thumbFinger.transform.position);
        // Five more frames complete the 0.4 s fade-in, so both thumbs reach the alphas the Scene
        // gave them.
        Play(s, Idle(5));
        Assert.Equal(0.8F, s.area.color.a, 3);
        Assert.Equal(0.6F, s.finger.color.a, 3);
        // 648 is 48 px right of the centre at 600, half the 96 px radius.
        Play(s, "press 648 270");
        Assert.Equal(0.5F, s.stick.outputForce, 3);
        // Releasing and pressing again in the next frame, then holding for ten frames, leaves the
        // area fully shown.
        Play(s, "release", "press 648 270");
        Play(s, Idle(10));
        Assert.Equal(0.8F, s.area.color.a, 3);
    }

    [Theory]
    [InlineData(OutputForceType.Linear, 48, 0, 0.5F, 1.5708F, 48F, 0F)]
    [InlineData(OutputForceType.Cubic, 0, 48, 0.25F, 0F, 0F, 48F)]
    [InlineData(OutputForceType.Exponential, -48, 0, 0.3775F, -1.5708F, -48F, 0F)]
    [InlineData(OutputForceType.Linear, 300, 400, 1F, 0.6435F, 57.6F, 76.8F)]
    public void DragGivesAngleForceAndInsetPinnedBeyondTheRadius(OutputForceType type, int dx, int dy, float force, float angle, float insetX, float insetY) {
        var s = new Scene();
        s.stick.forceOutputType = type;
        Play(s, "press 480 540", "press " + (480 + dx) + " " + (540 + dy));
        Assert.Equal(force, s.stick.outputForce, 0.001F);
        Assert.Equal(angle, s.stick.outputAngleRad, 0.001F);
        Assert.Equal(insetX, s.finger.pixelInset.x, 0.001F);
        Assert.Equal(insetY, s.finger.pixelInset.y, 0.001F);
    }

    [Fact]
    public void ReleaseZeroesTheOutputsGlidesBackAndFadesOut() {
        Scene s = Play(new Scene(), "press 480 540", "press 528 588");
        Play(s, Idle(5));
        Play(s, "release");
        Assert.Equal(0F, s.stick.outputForce);
        Assert.Equal(0F, s.stick.outputAngleRad);
        Assert.Equal(24F, s.finger.pixelInset.x, 3); // half of 0.2 s
        Assert.Equal(24F, s.finger.pixelInset.y, 3);
        Assert.Equal(0.6F, s.area.color.a, 3); // a quarter of 0.4 s
        // Over the next five frames the area fades by 0.2 a frame, from 0.6 to 0, and the finger's
        // inset is back at 0 after the first of them.
        Play(s, "");
        Assert.Equal(0F, s.finger.pixelInset.x, 3);
        Assert.Equal(0F, s.finger.pixelInset.y, 3);
        Play(s, Idle(4));
        Assert.Equal(0F, s.area.color.a);
        Assert.Equal(0F, s.finger.color.a);
        // A new press after the fade centres the area again, since 600 of 1920 is 0.3125.
        Play(s, "press 600 540");
        Assert.Equal(0.3125F, s.thumbArea.transform.position.x, 3);
    }

    [Fact]
    public void DragOutOfTheAreaEndsTheDrag() {
        // The third press jumps to 1000 px, out of the area. This drops the force to 0 and starts
        // the glide back, which reaches half of 48 after one frame.
        Scene s = Play(new Scene(), "press 480 540", "press 528 540", "press 1000 540");
        Assert.Equal(0F, s.stick.outputForce);
        Assert.Equal(24F, s.finger.pixelInset.x, 3);
        // A later press starts afresh at 528 px, which is 0.275 of 1920, so there is no drag and
        // no force.
        Play(s, "press 528 540");
        Assert.Equal(0.275F, s.thumbArea.transform.position.x, 3);
        Assert.Equal(0F, s.stick.outputForce);
    }

    [Fact]
    public void DisableStopsTheJoystick() {
        // After Disable the joystick object is inactive, so its script gets no Update and the
        // press that follows gives no force.
        Scene s = Play(new Scene(), "press 480 540", "Disable", "press 528 540");
        Assert.False(s.joystick.activeSelf);
        Assert.Equal(0F, s.stick.outputForce);
    }

    [Fact]
    public void StartThrowsWithFewerThanTwoThumbs() {
        var s = new Scene();
        // Unparenting the finger leaves one GUITexture under the joystick, and the joystick's
        // first frame is expected to fail when it reads the second.
        s.thumbFinger.transform.parent = null;
        Assert.Throws<IndexOutOfRangeException>(() => s.Frame());
    }
}
