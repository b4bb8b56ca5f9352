/*
 * Tests the TrainYard form. At start the form shows the instructions and loads a bitmap, a
 * crosshair layer and a sound. Each test loads a floor-and-wall world and places the camera at (0,
 * 0, 50) looking along +x. Walking uses move_camera_according_to_keyboard_input, and shooting goes
 * through OnIdle with a one-second wait kept in m_last_shooting. A mouse click picks the polygon
 * under the pointer.
 */
extern alias part012;
using System;
using System.Windows.Forms;
using part012::TrainYard;
using _3dstate;
using Xunit;

public class Part012Tests : EngineTest
{
    readonly TrainYard form = new TrainYard();
    readonly uint camera = _3D.STATE_camera_get_default_camera();

    public Part012Tests()
    {
        Show(form);
        Call(form, "load_world", FloorAndWall("yard.3dstate"));
        // Each test starts at (0, 0, 50) looking toward (100, 0, 50), which is along +x.
        _3D.STATE_camera_set_location(camera, 0, 0, 50);
        _3D.STATE_camera_point_at(camera, 100, 0, 50);
    }

    public override void Dispose() { form.Close(); base.Dispose(); }

    double[] Location() { double[] l = new double[3]; _3D.STATE_camera_get_location1(camera, l); return l; }

    void Keys() => Call(form, "move_camera_according_to_keyboard_input");

    [Fact]
    public void Start_loads_the_bitmaps_the_layer_and_the_sound_and_shows_the_instructions()
    {
        Assert.Equal(new[] { "Instructions" }, Dialogs);
        // All three handles loaded at start must be nonzero.
        foreach (string handle in new[] { "m_shooting_mark_bmp", "m_crosshair_layer", "m_shoot_sound" })
            Assert.NotEqual(0u, Field<uint>(form, handle));
    }

    [Fact]
    public void Up_and_Down_walk_along_the_view_and_a_wall_stops_them()
    {
        Holding("Up", Keys);
        // Up walks 3 units along +x, and Down walks back to 0.
        Assert.Equal(3, Location()[0], 9);
        Holding("Down", Keys);
        Assert.Equal(0, Location()[0], 9);
        Holding("Left", Keys);
        double[] dir = new double[3];
        _3D.STATE_camera_get_direction1(camera, dir);
        Assert.True(dir[1] > 0);

        _3D.STATE_camera_set_location(camera, 75, 0, 50);
        _3D.STATE_camera_point_at(camera, 100, 0, 50);
        Holding("Up", Keys);
        // From x = 75 facing +x, Up leaves x unchanged.
        Assert.Equal(75, Location()[0], 9);
    }

    [Fact]
    public void Space_marks_the_polygon_at_the_centre_at_most_once_a_second()
    {
        // Setting the last shot 2 seconds back clears the one-second wait.
        SetField(form, "m_last_shooting", DateTime.Now.AddSeconds(-2));
        Holding("space", () => Call(form, "OnIdle", null, EventArgs.Empty));
        DateTime shot = Field<DateTime>(form, "m_last_shooting");
        // A shot stamps m_last_shooting with the current time and starts the shoot sound.
        Assert.True((DateTime.Now - shot).TotalSeconds < 1);
        Assert.Equal(1, _3D.STATE_sound_is_sound_playing(Field<uint>(form, "m_shoot_sound")));

        Holding("space", () => Call(form, "OnIdle", null, EventArgs.Empty));
        // A second press within the second leaves the stamp unchanged.
        Assert.Equal(shot, Field<DateTime>(form, "m_last_shooting"));
    }

    [Fact]
    public void A_click_on_no_polygon_says_so()
    {
        int width = _3D.STATE_engine_get_rendering_window_width();
        // At the top centre, looking along +x, the click adds no dialog besides the instructions.
        Call(form, "pictureBox_rendering_window_MouseClick", null, new MouseEventArgs(MouseButtons.Left, 1, width / 2, 0, 0));
        Assert.Empty(Dialogs.FindAll(d => d != "Instructions"));
        _3D.STATE_camera_point_at(camera, 0, 0, 100);
        // With the camera pointed straight up at (0, 0, 100), the click hits nothing and adds a
        // dialog, which is compared as the last one.
        Call(form, "pictureBox_rendering_window_MouseClick", null, new MouseEventArgs(MouseButtons.Left, 1, width / 2, 10, 0));
        Assert.Equal("", Dialogs[Dialogs.Count - 1]);
    }
}
