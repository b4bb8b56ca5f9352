/*
 * Tests the part005 Tank form by writing a flat terrain 400000 wide and box models for the bomb,
 * the explosion and the tank into the test directory before the form is built, then driving it
 * with direct OnIdle calls and keys held around them. Speed reads m_tank_speed, which the tests
 * also set directly to reach its limits. One test takes the rendering window's picture from the
 * screen to find the rows where the fog message is drawn.
 */
extern alias part005;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using part005::Tank;
using _3dstate;
using Xunit;

public class Part005Tests : EngineTest
{
    readonly Tank form = new Tank();
    readonly uint camera = _3D.STATE_camera_get_default_camera();
    uint TankObj => Field<uint>(form, "m_tank_object");

    public Part005Tests()
    {
        AssetsInDir("models", "sound", "worlds");
        Obj("worlds/terrain1/terrain1.3dstate", new double[] { -200000, -200000, 0, 200000, -200000, 0, 200000, 200000, 0, -200000, 200000, 0 });
        foreach (string model in new[] { "bombs/oildrum.3dstate", "effects/explosion.wld", "tanks/t72bm-tank_des.3dstate" })
            Box("models/" + model, 10);
        Show(form);
    }

    public override void Dispose() { form.Close(); base.Dispose(); }

    double[] Loc(uint obj) { double[] l = new double[3]; _3D.STATE_object_get_location1(obj, l); return l; }

    void Idle() => Call(form, "OnIdle", null, EventArgs.Empty);

    double Speed => Field<double>(form, "m_tank_speed");

    [Fact]
    public void Start_sets_up_the_tank_on_the_world_with_the_camera_and_the_help()
    {
        Assert.Contains("Instructions", Dialogs[0]);
        Assert.NotEqual(0u, TankObj);
        Assert.Equal(1, _3D.STATE_sound_is_sound_playing(Field<uint>(form, "m_tank_engine_sound")));
        Idle();
        // After one pass, the tank sits at height 10 above the flat ground at z = 0.
        Assert.Equal(10, Loc(TankObj)[2], 3);
    }

    [Fact]
    public void The_tank_drives_on_the_ground_turns_changes_speed_pauses_and_stays_in_the_world()
    {
        double[] start = Loc(TankObj), dir = new double[3];
        _3D.STATE_object_get_direction1(TankObj, dir);
        Idle();
        // The starting speed of 50 moves it 50 along its direction in one pass.
        Assert.Equal(start[0] + 50 * dir[0], Loc(TankObj)[0], 3);
        Assert.Equal(10, Loc(TankObj)[2], 3);

        // Up adds 5 per pass; from 148 it stops at 150.
        Holding("Up", Idle);
        Assert.Equal(55, Speed);
        // Stopped with the arrows before any pause, P goes to full speed and no faster.
        SetField(form, "m_tank_speed", 0.0);
        Holding("p", Idle);
        Assert.Equal(150, Speed);
        SetField(form, "m_tank_speed", 148.0);
        Holding("Up", Idle);
        Assert.Equal(150, Speed);
        Holding("Left", Idle);
        double[] turned = new double[3];
        _3D.STATE_object_get_direction1(TankObj, turned);
        Assert.NotEqual(dir[1], turned[1], 6);

        // p stops the tank at 0, a pass keeps it there, and p again restores 150.
        Holding("p", Idle);
        Assert.Equal(0, Speed);
        Idle();
        Assert.Equal(0, Speed);
        Holding("p", Idle);
        Assert.Equal(150, Speed);

        // Placed near the edge, one pass brings the tank back to within 1000 of the middle on x.
        _3D.STATE_object_set_location(TankObj, 190000, 0, 10);
        Idle();
        Assert.True(Math.Abs(Loc(TankObj)[0]) < 1000);
    }

    [Fact]
    public void Ctrl_fires_a_bomb_every_300_ms_at_most_that_explodes_with_a_volume_from_the_distance()
    {
        // Backdating the last shot lets the first call fire, while the second call, under 300 ms
        // later, must not.
        SetField(form, "m_last_time_a_bomb_was_fired", DateTime.Now.AddSeconds(-1));
        Holding("ctrl", () => { Call(form, "check_whether_a_bomb_is_fired"); Call(form, "check_whether_a_bomb_is_fired"); });
        Assert.Single(Field<List<uint>>(form, "m_bombs"));
        // The bomb gets at most 100 passes to fall and explode.
        for (int i = 0; i < 100 && Field<List<uint>>(form, "m_bombs").Count > 0; i++) Idle();
        Assert.Empty(Field<List<uint>>(form, "m_bombs"));
        // The volume shown for the last explosion depends on the distance, and any value from 30
        // to 1000 is accepted.
        int volume = int.Parse(Field<TextBox>(form, "textBox_last_explosion_volume").Text);
        Assert.InRange(volume, 30, 1000);
    }

    [Fact]
    public void Fog_keys_chase_controls_and_sound_checkboxes()
    {
        Holding("f", Idle);
        // f cuts the fog distance by 5% from 500000.
        Assert.Equal(500000 * 0.95, Field<double>(form, "m_fog_visible_distance"), 3);
        // Fog off and on again: its two messages share one row, so the last one alone shows.
        SetField(form, "m_fog_visible_distance", 99000000.0);
        Holding("v", Idle);
        Holding("f", Idle);
        // The whole window is on the screen for its picture to be taken.
        form.Location = new Point(20, 20);
        Idle();
        PictureBox window = Field<PictureBox>(form, "pictureBox_rendering_window");
        Bitmap shot = new Bitmap(window.Width, window.Height);
        using (Graphics g = Graphics.FromImage(shot)) g.CopyFromScreen(window.PointToScreen(Point.Empty), Point.Empty, window.Size);
        // Rows with a pure red pixel in the first 200 columns mark the message, which must lie
        // between half and 0.6 of the window's height.
        List<int> red_rows = new List<int>();
        for (int y = 0; y < shot.Height; y++)
            for (int x = 0; x < 200; x++)
                if (shot.GetPixel(x, y).ToArgb() == Color.Red.ToArgb()) { red_rows.Add(y); break; }
        Assert.NotEmpty(red_rows);
        Assert.True(red_rows[0] >= shot.Height / 2 && red_rows[red_rows.Count - 1] < shot.Height * 0.6);

        // With no chase, a pass leaves the camera where it was.
        Field<RadioButton>(form, "radioButton_no_chase").Checked = true;
        double[] cam = new double[3], after = new double[3];
        _3D.STATE_camera_get_location1(camera, cam);
        Idle();
        _3D.STATE_camera_get_location1(camera, after);
        Assert.Equal(cam, after);

        // The offset controls set the camera's chase offset right away, for both x and z.
        Field<NumericUpDown>(form, "numericUpDown_x_offset").Value = 7;
        Field<NumericUpDown>(form, "numericUpDown_z_offset").Value = 9;
        double[] offset = new double[3];
        _3D.STATE_camera_get_chase_offset(camera, offset);
        Assert.Equal(7, offset[0]);
        Assert.Equal(9, offset[2]);

        // Each sound checkbox stops its sound as soon as it is cleared.
        Field<CheckBox>(form, "checkBox_background_music").Checked = false;
        Assert.Equal(0, _3D.STATE_sound_is_sound_playing(Field<uint>(form, "m_background_music")));
        Field<CheckBox>(form, "checkBox_tank_engine_sound").Checked = false;
        Assert.Equal(0, _3D.STATE_sound_is_sound_playing(Field<uint>(form, "m_tank_engine_sound")));
    }
}
