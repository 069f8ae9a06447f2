/*
 * Tests a component that keeps a role's Animation looping an idle clip and inserting special clips
 * between idle loops, according to a switch mode and a chance. Playing reports the first enabled
 * animation state. PlayedFor steps frames one at a time and records a clip each time it starts, so
 * a test can compare sequences. UpdateAnimationDatas sets the mode each time, and StopAnimation,
 * SwitchAnimation and the enabled flag decide whether the player drives the Animation at all.
 */
using System.Collections.Generic;
using TallenorCommon.GlobalCommon;
using UnityEngine;
using Xunit;

public class RoleIdleAnimationTests : World
{
    /// <summary>
    /// Returns the name of the first enabled state, or null when nothing plays.
    /// </summary>
    private static string Playing(Animation pAnimation)
    {
        foreach (AnimationState tState in pAnimation) {
            if (tState.enabled) {
                return tState.name;
            }
        }
        return null;
    }

    /// <summary>The clips the role starts over the next frames.</summary>
    private static List<string> PlayedFor(Animation pAnimation, int pFrames)
    {
        List<string> tPlayed = new List<string>();
        string tLastName = Playing(pAnimation);
        float tLastTime = tLastName == null ? 0f : pAnimation[tLastName].time;
        for (int i = 0; i < pFrames; i++) {
            EngineLoop.Step(1);
            string tName = Playing(pAnimation);
            float tTime = tName == null ? 0f : pAnimation[tName].time;
            // A clip counts as started when the name changes or its time goes backwards, so a
            // restarted loop of the same clip is recorded again.
            if (tName != null && (tName != tLastName || tTime < tLastTime)) {
                tPlayed.Add(tName);
            }
            tLastName = tName;
            tLastTime = tTime;
        }
        return tPlayed;
    }

    [Fact]
    public void IdlePlayerLoopsTheIdleClipAndInsertsSpecialsByItsMode()
    {
        GameObject tRole = new GameObject("role");
        Animation tAnimation = tRole.AddComponent<Animation>();
        foreach (string tName in new[] { "breathe", "pose1", "pose2" }) {
            // Every clip lasts 0.5 s, so each loop or special is a short, equal step in the frame
            // count.
            tAnimation.AddClip(new AnimationClip { name = tName, length = 0.5f }, tName);
        }
        TallenorRoleIdleAnimData tIdle = new TallenorRoleIdleAnimData("breathe", null, null);
        List<TallenorRoleIdleAnimData> tPoses = new List<TallenorRoleIdleAnimData> {
            new TallenorRoleIdleAnimData("pose1", null, null), new TallenorRoleIdleAnimData("pose2", null, null)
        };
        TallenorRoleIdleAnimationPlayer tPlayer = tRole.AddComponent<TallenorRoleIdleAnimationPlayer>();

        // Each special once, in order, after an idle loop; then idle only.
        tPlayer.UpdateAnimationDatas(new TallenorRoleIdleAnimPlayerData(TallenorRoleIdleAnimPlayerData.AnimSwitchMode.SpecialOneByOneOnce, 1f, tIdle, tPoses), true, true);
        Assert.Equal("breathe", Playing(tAnimation));
        // In one-by-one-once mode the idle loop and each pose alternate in order; after the last
        // pose only the idle clip repeats.
        Assert.Equal(new[] { "pose1", "breathe", "pose2", "breathe", "breathe" }, PlayedFor(tAnimation, 80));

        // One by one starts over after the last special.
        tPlayer.UpdateAnimationDatas(new TallenorRoleIdleAnimPlayerData(TallenorRoleIdleAnimPlayerData.AnimSwitchMode.SpecialOneByOne, 1f, tIdle, tPoses), true, true);
        // Plain one-by-one mode starts over at pose1 after pose2.
        Assert.Equal(new[] { "pose1", "breathe", "pose2", "breathe", "pose1" }, PlayedFor(tAnimation, 80));

        // Randomly, never the same special twice in a row; a negative chance plays no special.
        tPlayer.UpdateAnimationDatas(new TallenorRoleIdleAnimPlayerData(TallenorRoleIdleAnimPlayerData.AnimSwitchMode.SpecialRandomDifferently, 1f, tIdle, tPoses), true, true);
        List<string> tRandom = PlayedFor(tAnimation, 300);
        // Idle entries are dropped so that only specials are compared. At least 8 specials must
        // appear, and no pose may follow itself.
        tRandom.RemoveAll(pName => pName == "breathe");
        Assert.True(tRandom.Count >= 8);
        for (int i = 1; i < tRandom.Count; i++) {
            Assert.NotEqual(tRandom[i - 1], tRandom[i]);
        }
        // With a chance of -1 only the idle clip plays.
        tPlayer.UpdateAnimationDatas(new TallenorRoleIdleAnimPlayerData(TallenorRoleIdleAnimPlayerData.AnimSwitchMode.SpecialRandomDifferently, -1f, tIdle, tPoses), true, true);
        Assert.Equal(new[] { "breathe", "breathe", "breathe" }, PlayedFor(tAnimation, 50));

        // Stopped, or disabled, it leaves the Animation to the scene until it is switched again.
        tPlayer.StopAnimation();
        Assert.Null(Playing(tAnimation));
        Assert.Empty(PlayedFor(tAnimation, 30));
        // While disabled, a switch does nothing and a clip the scene starts itself is not
        // replaced. Once enabled again, a switch brings back the idle clip.
        tPlayer.enabled = false;
        tPlayer.SwitchAnimation(true);
        tAnimation.Play("pose2");
        Assert.Empty(PlayedFor(tAnimation, 30));
        tPlayer.enabled = true;
        tPlayer.SwitchAnimation(true);
        Assert.Equal("breathe", Playing(tAnimation));
    }
}
