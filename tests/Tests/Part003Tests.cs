/*
 * Tests the part003 Airplane form, a flight game over flat terrain, by writing its assets into the
 * test directory before the form starts: a square world 400000 wide with an extra track group, and
 * boxes for the plane, bomb, explosion and tank models. Frames are made only by calling OnIdle,
 * and Holding keeps a key down around those calls, so every check sees a known number of passes.
 * Dialogs records the message boxes the form opens, which is how the help popups and the error
 * popup are checked.
 */
extern alias part003;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using part003::Airplane;
using _3dstate;
using Xunit;

public class Part003Tests : EngineTest
{
    readonly Airplane form = new Airplane();
    readonly uint camera = _3D.STATE_camera_get_default_camera();
    uint Plane => Field<uint>(form, "m_plane_object");

    public Part003Tests()
    {
        AssetsInDir("models", "sound", "worlds");
        Obj("worlds/terrain2/terrain2.3dstate", new double[] { -200000, -200000, 0, 200000, -200000, 0, 200000, 200000, 0, -200000, 200000, 0 });
        // The appended group is a polyline through three points 20000 up; its l line uses vertices
        // 5 to 7, the ones after the four corners.
        File.AppendAllText(Dir + "/worlds/terrain2/terrain2.3dstate",
            "g track1\nv 0 0 20000\nv 50000 0 20000\nv 50000 50000 20000\nl 5 6 7\n");
        foreach (string model in new[] { "airplane/f16.3dstate", "bombs/oildrum.3dstate", "effects/explosion.wld", "tanks/t72bm-tank_des.3dstate" })
            Box("models/" + model, 10);
        Show(form);
        // The tests make the frames themselves: a repaint making one too would race their dialogs.
        Field<PictureBox>(form, "pictureBox_rendering_window").Paint -=
            (PaintEventHandler)Delegate.CreateDelegate(typeof(PaintEventHandler), form, "pictureBox_rendering_window_Paint");
    }

    public override void Dispose() { form.Close(); base.Dispose(); }

    double[] Loc(uint obj) { double[] l = new double[3]; _3D.STATE_object_get_location1(obj, l); return l; }

    void Idle() => Call(form, "OnIdle", null, EventArgs.Empty);

    bool Playing(string sound) => _3D.STATE_sound_is_sound_playing(Field<uint>(form, sound)) == 1;

    [Fact]
    public void Start_sets_up_music_world_plane_enemies_on_the_track_camera_and_help()
    {
        Assert.Equal(new[] { "Instructions" }, Dialogs);
        Assert.True(Playing("m_background_music"));
        Assert.True(Playing("m_propellor_sound"));
        Assert.NotEqual(0u, Field<uint>(form, "m_track1"));
        uint enemy = Field<uint>(form, "m_enemy_plane1");
        double[] before = Loc(enemy), plane = Loc(Plane);
        // One pass moves the enemy along x.
        Idle();
        Assert.NotEqual(before[0], Loc(enemy)[0]);
        // The camera chases the plane from behind, 40000 back and 10000 up.
        double[] cam = new double[3];
        _3D.STATE_camera_get_location1(camera, cam);
        // The height is compared with the plane's location as read before the pass.
        Assert.Equal(plane[2] + 10000, cam[2], 3);
    }

    [Fact]
    public void Without_its_world_the_part_says_so_and_keeps_the_plane_in_the_middle()
    {
        // With the world file deleted and the engine closed, a second form starts from nothing; it
        // must report the failed world before its own Instructions and still put the plane at x =
        // y = 0.
        File.Delete(Dir + "/worlds/terrain2/terrain2.3dstate");
        _3D.STATE_engine_close();
        using (Airplane alone = new Airplane())
        {
            Show(alone);
            Call(alone, "OnIdle", null, EventArgs.Empty);
            double[] plane = Loc(Field<uint>(alone, "m_plane_object"));
            Assert.Equal(new[] { 0.0, 0 }, new[] { plane[0], plane[1] });
            alone.Close();
        }
        Assert.Equal(new[] { "Instructions", "Failed to load world", "Instructions" }, Dialogs);
    }

    [Fact]
    public void The_plane_flies_ahead_keys_set_its_speed_within_limits_and_it_is_kept_in_the_world()
    {
        double x = Loc(Plane)[0];
        Idle();
        double[] dir = new double[3];
        _3D.STATE_object_get_direction1(Plane, dir);
        // The speed starts at 900, so one pass moves the plane 900 along its direction.
        Assert.Equal(x + 900 * dir[0], Loc(Plane)[0], 3);
        // Space adds one per pass; it must not take the speed past 2000, and b must not take it
        // below 100.
        Holding("space", Idle);
        Assert.Equal(901, Field<double>(form, "m_plane_speed"));
        SetField(form, "m_plane_speed", 2000.0);
        Holding("space", Idle);
        Assert.Equal(2000, Field<double>(form, "m_plane_speed"));
        SetField(form, "m_plane_speed", 100.0);
        Holding("b", Idle);
        Assert.Equal(100, Field<double>(form, "m_plane_speed"));

        // At x = 190000, near the 200000 edge, one pass brings the plane back to x = y = 0; placed
        // 100 high, it is raised to at least 6000.
        _3D.STATE_object_set_location(Plane, 190000, 0, 20000);
        Idle();
        Assert.Equal(new[] { 0.0, 0 }, new[] { Math.Round(Loc(Plane)[0]), Math.Round(Loc(Plane)[1]) });
        _3D.STATE_object_set_location(Plane, 0, 0, 100);
        Idle();
        Assert.True(Loc(Plane)[2] >= 6000);
    }

    [Fact]
    public void Left_and_right_turn_the_plane_their_way_and_it_levels_after_release()
    {
        // The plane heads along -x, so its left is -y.
        Holding("Left", () => { for (int i = 0; i < 5; i++) Idle(); });
        // 150 passes after the key is released let the bank and tilt settle within half a unit of
        // level while the heading stays turned toward -y.
        for (int i = 0; i < 150; i++) Idle();
        double[] dir = new double[3];
        _3D.STATE_object_get_direction1(Plane, dir);
        Assert.True(dir[1] < -0.05);
        Assert.InRange(_3D.STATE_object_get_bank(Plane), -0.5, 0.5);
        Assert.InRange(_3D.STATE_object_get_tilt(Plane), -0.5, 0.5);
        Holding("Right", () => { for (int i = 0; i < 10; i++) Idle(); });
        for (int i = 0; i < 150; i++) Idle();
        _3D.STATE_object_get_direction1(Plane, dir);
        Assert.True(dir[1] > 0.05);
    }

    [Fact]
    public void The_enemy_tank_drives_along_its_track_over_the_ground()
    {
        uint tank = Field<uint>(form, "m_enemy_tank1");
        Idle();
        double[] start = Loc(tank), dir = new double[3];
        for (int i = 0; i < 10; i++) Idle();
        _3D.STATE_object_get_direction1(tank, dir);
        // Toward the track's first point at (0, 0), at 900 a frame, level and on the ground.
        Assert.Equal(Math.Sqrt(start[0] * start[0] + start[1] * start[1]) - 9000, Math.Sqrt(Loc(tank)[0] * Loc(tank)[0] + Loc(tank)[1] * Loc(tank)[1]), 3);
        // An unchanged height and a direction z of 0 keep the tank level on the flat ground.
        Assert.Equal(start[2], Loc(tank)[2], 3);
        Assert.Equal(0, dir[2], 6);
    }

    [Fact]
    public void M_drops_a_bomb_at_most_every_300_ms_that_explodes_on_the_ground()
    {
        // Dropped from 100000 up, the bomb needs many passes to fall; the loop ends as soon as the
        // list empties, after at most 200 passes.
        _3D.STATE_object_set_location(Plane, 0, 0, 100000);
        // Two passes with m held drop only one bomb, because a second one needs 300 ms since the
        // first.
        Holding("m", () => { Idle(); Idle(); });
        Assert.Single(Field<List<uint>>(form, "m_bombs"));
        for (int i = 0; i < 200 && Field<List<uint>>(form, "m_bombs").Count > 0; i++) Idle();
        Assert.Empty(Field<List<uint>>(form, "m_bombs"));
        Assert.True(Playing("m_explosion_sound"));
    }

    [Fact]
    public void Keys_set_chase_distance_and_type_sounds_fog_and_help()
    {
        // Key 3 sets the chase distance, so after the next pass the camera is 45000 from the plane
        // horizontally.
        Holding("3", Idle);
        double[] cam = new double[3], plane = Loc(Plane);
        Idle();
        _3D.STATE_camera_get_location1(camera, cam);
        Assert.Equal(45000, Math.Sqrt(Math.Pow(cam[0] - plane[0], 2) + Math.Pow(cam[1] - plane[1], 2)), 0);

        // After e, a further pass leaves the camera where it was.
        Holding("e", Idle);
        _3D.STATE_camera_get_location1(camera, cam);
        Idle();
        double[] still = new double[3];
        _3D.STATE_camera_get_location1(camera, still);
        Assert.Equal(cam, still);

        // f stops the music and d starts it again; h stops the propeller sound.
        Holding("f", Idle);
        Assert.False(Playing("m_background_music"));
        Holding("d", Idle);
        Assert.True(Playing("m_background_music"));
        Holding("h", Idle);
        Assert.False(Playing("m_propellor_sound"));

        // j cuts the fog distance by 5% from 1500000; k raises it, but not past 100000000.
        Holding("j", Idle);
        Assert.Equal(1500000 * 0.95, Field<double>(form, "m_fog_visible_distance"), 3);
        SetField(form, "m_fog_visible_distance", 99000000.0);
        Holding("k", Idle);
        Assert.Equal(100000000, Field<double>(form, "m_fog_visible_distance"));
    }

    [Fact]
    public void Nothing_runs_while_a_dialog_is_open_and_a_held_F1_opens_one_help_popup()
    {
        // Mono raises Idle inside a modal dialog's loop, as this call from one does.
        double x = Loc(Plane)[0];
        Form dialog = new Form { Text = "Dialog" };
        dialog.Shown += (s, e) => Holding("F1", Idle);
        dialog.ShowDialog();
        // The pass run with F1 held inside the dialog must not move the plane.
        Assert.Equal(x, Loc(Plane)[0]);
        // Two passes with F1 held outside any dialog must open only one help popup, not one per
        // pass.
        Xdotool("keydown F1");
        try { Idle(); Idle(); }
        finally { Xdotool("keyup F1"); }
        Assert.Equal(new[] { "Instructions", "Dialog", "Instructions" }, Dialogs);
    }
}
