/*
 * Drives scene 0, the main menu, and a few small scripts: panels opened and closed by buttons and
 * the back key, rating and quitting, the silver reset before the tutorial is done, sound toggles
 * that persist in PlayerPrefs, and the shop reached from the menu and from a lose panel. Each test
 * sets prefs through Start and checks panels, prefs and the console log.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests : Play
{
    [Fact]
    public void The_menu_opens_its_panels_and_the_back_key_closes_each()
    {
        Start(0);
        // Fresh prefs have no Start, so silver is reset to 100 and shown as the gold total.
        Assert.Equal("100", Text("GoldAll"));
        foreach (var (button, panel) in new[] { ("Current_1F", "Menu_1"), ("ShopF", "ShopO"), ("SettingF", "SettingO") })
        {
            Do("click Menu." + button);
            Assert.True(Shown(panel) && !Shown("General_Menu"));
            Do("key Escape");
            Assert.True(!Shown(panel) && Shown("General_Menu"));
        }
        // Escape on the main menu opens the exit prompt instead of leaving; a second Escape closes
        // it.
        Do("key Escape");
        Assert.True(Shown("Exit_Menu") && !Shown("General_Menu"));
        Do("click Menu.MEnu_ExitF");
        Assert.True(!Shown("Exit_Menu") && Shown("General_Menu"));
        Do("key Escape", "key Escape");
        Assert.True(!Shown("Exit_Menu") && Shown("General_Menu"));
        Do("click Menu.rateF", "click Menu.ExitF");
        Assert.Contains("open market://details?id=", Log());
        Assert.True(Engine.Quit);
    }

    [Fact]
    public void Silver_is_reset_to_100_only_while_the_tutorial_is_not_done()
    {
        Start(0, "Silver=7");
        Assert.Equal(100, Pref("Silver"));
        Start(0, "Silver=7 Start=1");
        Assert.Equal(7, Pref("Silver"));
    }

    [Fact]
    public void Sound_settings_persist_swap_their_icons_and_silence_the_game()
    {
        Start(0);
        Do("click Menu.SettingF", "click SoundMeneger.MusicF", "click SoundMeneger.SoundF");
        Assert.True(Shown("MusicOff") && !Shown("MusicOn") && Shown("SoundOff") && !Shown("SoundOn"));
        // Turning music off stops the scene's only AudioSource.
        Assert.False(All<AudioSource>().Single().isPlaying);
        // Restarting the menu shows that both toggles were kept in PlayerPrefs.
        Start(0);
        Do("click Menu.SettingF");
        Assert.True(Shown("MusicOff") && Shown("SoundOff"));
        Assert.False(All<AudioSource>().Single().isPlaying);
        // Start was never set, so the level opens on the tutorial; the waits and touches dismiss
        // it, then a shot is fired and nothing may be heard.
        Do("click Menu.Current_Level 1", "wait 1", "drag 500 300 500 300", "wait 3", "drag 500 300 500 300", "drag 600 300 100 250", "wait 3");
        Assert.DoesNotContain("sound ", Log());
        Do("click Game_Control.Menu", "click Menu.SettingF", "click SoundMeneger.MusicF", "click SoundMeneger.SoundF", "click Menu.Current_1F");
        Assert.True(Shown("MusicOn") && Shown("SoundOn"));
        Assert.True(All<AudioSource>().Single().isPlaying);
        // With sound back on, the button click plays at volume 5.
        Assert.Contains("sound Button_Click 5", Log());
    }

    [Fact]
    public void The_shop_buys_with_silver_and_puts_one_item_of_each_group_in_use()
    {
        Start(0, "Start=1 Silver=1000");
        Do("click Menu.ShopF", "click Shop_Manager.ItemF 0", "click Shop_Manager.ItemF 1", "click Shop_Manager.ItemF 8", "click Shop_Manager.ItemF 7");
        // Three purchases cost 950 of the 1000 silver; item 7 is still not owned.
        Assert.Equal((50, 1, 1, 1, 0), (Pref("Silver"), Pref("Item_0"), Pref("Item_1"), Pref("Item_8"), Pref("Item_7")));
        Do("click Shop_Manager.ItemF 0", "click Shop_Manager.ItemF 1", "click Shop_Manager.ItemF 8");
        // Clicking owned items puts them in use (2) at no cost; items 0 and 1 share a group, so
        // item 1 in use leaves item 0 at 1.
        Assert.Equal((1, 2, 2, 50), (Pref("Item_0"), Pref("Item_1"), Pref("Item_8"), Pref("Silver")));
        Do("click Shop_Manager.BackF");
        Assert.True(Shown("General_Menu") && !Shown("ShopO"));

        Do("click Menu.Current_Level 1", "wait 0.1");
        // The items in use give the player arrow force 2 and 8 HP.
        Assert.Equal((2, 8, 8), (Player.Force_Arrow, Player.MaxHP, Player.HP));
    }

    [Fact]
    public void The_shop_opens_from_an_end_panel_and_goes_back_to_it()
    {
        Start(1, "Start=1 Level=1 Silver=100");
        WaitFor(() => Shown("LoseO"));
        Do("click Game_Control.ShopF 1");
        Assert.True(Shown("ShopO") && !Shown("LoseO"));
        // The first click buys item 5 and the second puts it in use, which gives MaxHP 3 on the
        // retry.
        Do("click Shop_Manager.ItemF 5", "click Shop_Manager.ItemF 5", "click Shop_Manager.BackF");
        Assert.True(Shown("LoseO") && !Shown("ShopO"));
        Do("click Game_Control.Retryf", "wait 0.1");
        Assert.Equal(3, Player.MaxHP);
    }

    [Fact]
    public void The_small_scripts_count_play_their_clip_and_launch_an_arrow()
    {
        Start(0);
        Assert.Contains("animation Title", Log());
        Start(2);
        int points = score.points;
        Do("click score.onClickScoreButton");
        Assert.Equal("Score: " + (points + 1), Text("scoreText"));
        // A drag in scene 2 launches one arrow with positive x velocity.
        Do("drag 300 300 200 200", "wait 0.1");
        var arrow = All<Arrow>().Single();
        Assert.True(arrow.IsStartR && arrow.GetComponent<Rigidbody>().velocity.x > 0);
    }
}
