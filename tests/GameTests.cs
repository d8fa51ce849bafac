/*
 * Plays the game scenes through the shared Play helpers and checks what a player would see:
 * enemies spawned per level, the tutorial, aiming and damage, enemy fire, winning and losing, the
 * endless and cup modes, pause, ads and double coins. Each test starts a scene with chosen prefs,
 * drives it with typed host lines ("click", "drag", "wait"), then asserts on panels, prefs, texts,
 * components and the captured console. Waits come in pairs around a deadline, so a panel must be
 * hidden just before a time and shown just after it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class GameTests : Play
{
    [Fact]
    public void A_level_spawns_its_enemies_and_killing_them_all_wins_and_pays()
    {
        // Each pass restarts scene 0, so only the last pass, level 3, is still running after the
        // loop and KillAll shoots its three enemies.
        foreach (int level in new[] { 1, 2, 3 })
        {
            Start(0, "Start=1 Silver=0");
            Do("click Menu.Current_Level " + level, "wait 0.1");
            Assert.Equal(level, All<Evil_STickman>().Length);
        }
        KillAll();
        // KillAll returns within 0.1 s of the last kill, so hidden at 4.8 s and shown by 5.1 s
        // pins the win panel near 5 s after it.
        Do("wait 4.8");
        Assert.False(Shown("WinO"));
        Do("wait 0.3");
        Assert.True(Shown("WinO"));
        // Silver started at 0, so three kills leave 3 points and 3 silver.
        Assert.Equal(("3", 3), (Text("Points"), Pref("Silver")));
        Do("click Game_Control.NextF");
        Assert.True(Shown("EnemyO") && !Shown("WinO"));
        Do("click Game_Control.Current_Level 2", "wait 0.1");
        Assert.Equal((1, 2, 2), (Time.timeScale, Pref("Level"), All<Evil_STickman>().Length));
    }

    [Fact]
    public void The_tutorial_freezes_time_until_a_touch_after_its_animation()
    {
        Start(1, "Level=1");
        Assert.True(Shown("Tutorial") && Time.timeScale == 0);
        // The tutorial's animation runs on unscaled time, so waiting still moves it on while the
        // time scale is 0; after 1 s a touch does not dismiss it, but after 3 s in all it does and
        // stores Start.
        Do("wait 1", "drag 500 300 500 300");
        Assert.True(Shown("Tutorial") && Pref("Start") == 0);
        Do("wait 2", "drag 500 300 500 300");
        Assert.True(!Shown("Tutorial") && Time.timeScale == 1 && Pref("Start") == 1);
    }

    [Fact]
    public void A_pull_back_drag_fires_with_force_from_its_length_capped_at_100()
    {
        Start(1, "Start=1 Level=1");
        // A 200-pixel pull back gives speed 8, and a 900-pixel pull is held at the full speed of
        // 20.
        foreach (var (drag, speed) in new[] { ("drag 600 300 400 300", 8f), ("drag 900 300 0 300", 20f) })
        {
            Do(drag, "wait 0.02");
            var v = All<Arrow>().Last().GetComponent<Rigidbody>().velocity;
            Assert.InRange(v.x, speed - 0.01f, speed + 0.01f);
        }
        // This pull is almost straight down and fires nothing, so the count stays at the two
        // earlier arrows.
        Do("drag 600 300 595 100", "wait 0.02");
        Assert.Equal(2, All<Arrow>().Length);
        Do("drag 600 300 400 0", "wait 0.02");
        Assert.True(All<Arrow>().Last().GetComponent<Rigidbody>().velocity.y > 10);
    }

    [Fact]
    public void An_arrow_hurts_by_where_it_hits_plus_the_bonus_and_sticks()
    {
        // The ground shot below leaves an unhurt level-1 enemy at 2 HP, so with this setup a body
        // hit takes 3 HP and a head hit takes 4; the arrow ends up parented under the part it
        // struck.
        foreach (var (height, hp, sprite, part) in new[] { (0.5f, -1, "Shout_Body", "Evil"), (1.4f, -2, "Shout_Head", "Head") })
        {
            Start(1, "Start=1 Level=1 Item_1=2");
            var evil = Alive;
            Do(Aim(evil.transform.position + new Vector3(0, height, 0)), "wait 1");
            Assert.Equal((hp, sprite), (evil.HP, evil.Shout_Sprite.sprite.name));
            Assert.Equal(part, All<Arrow>().First().transform.parent.gameObject.tag);
        }
        Start(1, "Start=1 Level=1");
        Do(Aim(new Vector3(-3, -3.5f, 0)), "wait 1");
        var stuck = All<Arrow>().First();
        Assert.Equal(("Ground", 2), (stuck.transform.parent.gameObject.name, Alive.HP));
        Assert.True(stuck.GetComponent<Rigidbody>().isKinematic);
    }

    [Fact]
    public void The_enemy_shoots_at_the_player_every_1_3_to_2_seconds_and_falls_when_killed()
    {
        Start(1, "Start=1 Level=1 Item_8=2");
        // Clears the log so that only lines printed during the 8 seconds are counted.
        Log();
        Do("wait 8");
        // Printed whole numbers of at least 50 are taken as enemy shot forces; one shot every 1.3
        // to 2 s over 8 s gives 8 / 2 = 4 up to 8 / 1.3 ≈ 6 shots.
        var shots = Log().Split('\n').Count(l => int.TryParse(l, out int force) && force >= 50);
        Assert.InRange(shots, 4, 6);
        Assert.True(All<Arrow>().All(a => a.GetComponent<Rigidbody>().velocity.x < 0));
        var evil = Alive;
        var (from, to) = (evil.transform.position, Player.transform.position);
        // The enemy's angle must match, to two decimals, the line from the enemy to a point 1 unit
        // above the player, in degrees.
        Assert.Equal(Math.Atan2(to.y + 1 - from.y, from.x - to.x) * 180 / Math.PI, evil.Ang, 2);
        KillAll();
        Assert.Equal("1", All<Game_Control>().Single().KillText_1.text);
        // Killed enemies fall as ragdolls: every collider except stuck arrows has a non-kinematic
        // rigidbody.
        Assert.All(evil.GetComponentsInChildren<Collider>().Where(c => c.gameObject.tag != "arrow"), c => Assert.False(c.GetComponent<Rigidbody>().isKinematic));
    }

    [Fact]
    public void The_player_falls_and_loses_3_seconds_later_with_an_interstitial_every_other_end()
    {
        Start(1, "Start=1 Level=1");
        WaitFor(() => Player.HP <= 0);
        Assert.All(Player.GetComponentsInChildren<Collider>().Where(c => c.gameObject.tag != "arrow"), c => Assert.False(c.GetComponent<Rigidbody>().isKinematic));
        // Hidden at 2.8 s and shown by 3.1 s puts the lose panel about 3 s after death, when time
        // freezes and Admob is set to 1 without an ad.
        Do("wait 2.8");
        Assert.False(Shown("LoseO"));
        Do("wait 0.3");
        Assert.True(Shown("LoseO") && Time.timeScale == 0 && Pref("Admob") == 1);
        Assert.DoesNotContain("interstitial shown", Log());
        Do("click Game_Control.Retryf");
        WaitFor(() => Shown("LoseO"));
        // The second end in a row shows the interstitial and sets Admob back to 0.
        Assert.Contains("admob interstitial shown", Log());
        Assert.Equal(0, Pref("Admob"));
    }

    [Fact]
    public void Endless_mode_counts_kills_pays_each_and_hardens_every_third()
    {
        Start(0, "Start=1 Silver=0 Item_4=2 Item_8=2");
        Do("click Menu.Current_Level_2 1", "wait 0.1");
        Assert.True(Shown("KillsO"));
        var (delays, hps) = (new List<float>(), new List<int>());
        for (int kill = 1; kill <= 3; kill++)
        {
            KillAll();
            float waited = 0;
            // Counts the 1/60 s frames until the next enemy is alive, then waits one more frame so
            // that its MaxHP is set.
            for (; Alive == null; waited += 1 / 60f) Do("wait 0.016");
            Do("wait 0.016");
            delays.Add(waited);
            hps.Add(Alive.MaxHP);
        }
        Assert.Equal(("3", 3), (Text("KillText_1"), Pref("Silver")));
        // The next enemy after the third kill has MaxHP 3 instead of 2, and each respawn comes
        // sooner than the one before.
        Assert.Equal(new[] { 2, 2, 3 }, hps);
        Assert.True(delays[0] > delays[1] && delays[1] > delays[2]);
        // Each of the first three kills paid 1 silver; with the kill counter set to 25 the next
        // kill pays 15, and at 50 it pays 25.
        foreach (var (kills, pay) in new[] { (25, 15), (50, 25) })
        {
            WaitFor(() => Alive != null, 5);
            All<Game_Control>().Single().Kills = kills;
            int silver = Pref("Silver");
            KillAll();
            Assert.Equal(silver + pay, Pref("Silver"));
        }
    }

    [Fact]
    public void Cup_mode_heals_and_hardens_each_wave_and_ends_at_12_with_a_cup()
    {
        Start(0, "Start=1 Item_4=2 Item_8=2");
        Do("click Menu.Current_Level_2 2", "wait 0.1");
        WaitFor(() => Player.HP <= 5);
        // The health bar's depth is 0.7 of the health fraction, for example 0.35 at half health.
        Assert.Equal(0.7f * Player.HP / Player.MaxHP, Player.HPObj.transform.localScale.z, 4);
        for (int wave = 1; wave <= 12; wave++)
        {
            KillAll();
            // The first cleared wave brings the player back to 8 HP.
            if (wave == 1) Assert.Equal(8, Player.HP);
            if (wave == 6) Assert.Equal("Cup_6", All<UnityEngine.UI.Image>().Single(i => i.name == "CubsO").sprite.name);
            if (wave < 12)
            {
                WaitFor(() => Alive != null, 5);
                Do("wait 0.1");
                // After wave n the next enemy has MaxHP n + 2, from 3 after wave 1 to 13 after
                // wave 11.
                Assert.Equal(wave + 2, Alive.MaxHP);
            }
        }
        Assert.True(Shown("WinO") && Shown("CupsIm") && !Shown("WinsIm") && Time.timeScale == 0);
        Assert.Equal("Cup_12", All<UnityEngine.UI.Image>().Single(i => i.name == "CupsIm").sprite.name);
        // The log is never cleared in this test, so the Cup animation plays three times over all
        // 12 waves.
        Assert.Equal(3, Log().Split('\n').Count(l => l == "animation Cup"));
    }

    [Fact]
    public void Pause_stops_the_player_until_resume_and_the_buttons_leave_or_restart()
    {
        Start(1, "Start=1 Level=1 Mod=0");
        Do("click Game_Control.PuseGame", "drag 600 300 100 300", "wait 0.1");
        // While paused, a drag fires no arrow; after resuming, the same drag fires one.
        Assert.True(Shown("PauseMenu") && Time.timeScale == 0 && All<Arrow>().Length == 0);
        Do("click Game_Control.ResumeGame", "drag 600 300 100 300", "wait 0.1");
        Assert.True(!Shown("PauseMenu") && Time.timeScale == 1 && All<Arrow>().Length == 1);
        Do("click Game_Control.Retryf");
        // The retry rebuilds scene 1 without the arrow shot before it.
        Assert.Equal((1, 0), (Engine.Scene, All<Arrow>().Length));
        Do("click Game_Control.Menu");
        Assert.Equal(0, Engine.Scene);
        Start(1, "Mod=1");
        Log();
        Do("click Game_Control.NextF");
        Assert.Contains("scene 1 loaded", Log());
    }

    [Fact]
    public void A_rewarded_ad_revives_the_player_after_a_loss_in_modes_1_and_2()
    {
        foreach (int mod in new[] { 1, 2 })
        {
            Start(1, "Start=1 Level=1 Mod=" + mod);
            WaitFor(() => Shown("LoseO"));
            Assert.True(Shown("RestartO") && !Shown("WinO"));
            Do("click Game_Control.RestartF", "wait 0.1");
            // The revive restores full HP but leaves the game paused until ResumeGame.
            Assert.True(!Shown("LoseO") && Shown("PauseMenu") && Player.HP == Player.MaxHP);
            Do("click Game_Control.ResumeGame", "click Game_Control.PuseGame", "drag 600 300 100 300");
            // The log is cleared here, so the check below sees only the shot fired after the last
            // resume, logged with volume 5.
            Assert.DoesNotContain("sound Arrow_1", Log());
            Do("click Game_Control.ResumeGame", "drag 600 300 100 300");
            Assert.Equal(1, Time.timeScale);
            Assert.Contains("sound Arrow_1 5", Log());
        }
    }

    [Fact]
    public void Double_coins_pays_the_score_once_more()
    {
        Start(0, "Start=1 Silver=10");
        Do("click Menu.Current_Level 1", "wait 0.1");
        KillAll();
        WaitFor(() => Shown("WinO"), 6);
        // The win pays 1 silver on top of 10, and double coins pays the score once more, to 12.
        Assert.Equal(11, Pref("Silver"));
        Do("click Game_Control.DoubleCoin", "wait 0.1");
        Assert.Equal((12, "2", false), (Pref("Silver"), Text("Points"), Shown("DubleCoinsO")));
    }
}
