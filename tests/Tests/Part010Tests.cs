/*
 * Tests the terrain form. The worlds and Docs assets and a floor-and-wall world are written before
 * the form is created and shown. "Create Terrain" takes a bitmap from the queued file answer and
 * builds the terrain on a worker thread, with m_thread_active set while it runs. An idle pass
 * afterwards finishes the UI. The optimize checkbox merges flat triangles, and a second click
 * during a build stops it.
 */
extern alias part010;
using System;
using System.Threading;
using System.Windows.Forms;
using part010::terrain;
using _3dstate;
using Xunit;

public class Part010Tests : EngineTest
{
    /// <summary>
    /// This field is not readonly because the form can only be built after the assets exist.
    /// </summary>
    terrain form;
    readonly uint camera = _3D.STATE_camera_get_default_camera();

    public Part010Tests()
    {
        AssetsInDir("worlds", "Docs");
        FloorAndWall("worlds/flat_ground/flat_ground2.wld");
        form = new terrain();
        Show(form);
    }

    public override void Dispose() { form.Close(); base.Dispose(); }

    double[] Location() { double[] l = new double[3]; _3D.STATE_camera_get_location1(camera, l); return l; }

    void Keys() => Call(form, "move_camera_according_to_keyboard_input");

    /// <summary>
    /// "Create Terrain" with a chosen flat black image, waiting for the build and the idle pass
    /// that gives the button its label back.
    /// </summary>
    void Create(int size)
    {
        // The next file dialog is answered with a size-by-size bitmap whose pixels are all (0, 0,
        // 0).
        FileAnswers.Enqueue(Bmp("hills.bmp", size, size, 0, 0, 0));
        Field<Button>(form, "button_create_terrain").PerformClick();
        while (Field<bool>(form, "m_thread_active")) Application.DoEvents();
        Call(form, "OnIdle", null, EventArgs.Empty);
    }

    [Fact]
    public void Start_loads_the_world_and_the_keys_move_the_camera()
    {
        // The loaded world starts the camera at (-100, -100, 200).
        Assert.Equal(new[] { -100.0, -100, 200 }, Location());
        Holding("h", Keys);
        // h raises z by 1 and n lowers it back.
        Assert.Equal(201, Location()[2], 9);
        Holding("n", Keys);
        Assert.Equal(200, Location()[2], 9);
        double[] dir = new double[3];
        _3D.STATE_camera_get_direction1(camera, dir);
        Holding("Up", Keys);
        // Up moves one unit along the current direction, so x changes by dir[0].
        Assert.Equal(-100 + dir[0], Location()[0], 9);
        Holding("Left", Keys);
        Holding("q", Keys);
        _3D.STATE_camera_get_direction1(camera, dir);
        // After the Left turn, q levels the view so that the z component is 0.
        Assert.Equal(0, dir[2], 9);

        // With collision, a step toward the wall stops short of it.
        Field<CheckBox>(form, "checkBox_collision").Checked = true;
        _3D.STATE_camera_set_location(camera, 95, 0, 50);
        _3D.STATE_camera_set_direction(camera, 1, 0, 0);
        Holding("Up", Keys);
        Assert.Equal(95, Location()[0], 9);
    }

    [Fact]
    public void Create_terrain_resizes_the_image_and_builds_a_terrain_from_its_pixels()
    {
        Create(16);
        // The 16 by 16 image is resized to 256 pixels wide before the terrain is built.
        Assert.Equal(256, _3D.STATE_bitmap_get_width(Field<uint>(form, "m_terrain_bitmap")));
        uint group = Field<uint>(form, "m_terrain_grp");
        // 256 pixels a side give 255 by 255 cells of two triangles each, 2 * 65025 = 130050
        // polygons.
        Assert.Equal(2 * 255 * 255, _3D.STATE_group_get_number_of_polygons(group));
        // A finished build leaves the progress bar at its full 10000.
        Assert.Equal(10000, Field<ProgressBar>(form, "progressBar1").Value);
    }

    [Fact]
    public void Optimize_merges_flat_triangles_and_Stop_ends_a_build_early()
    {
        Field<CheckBox>(form, "checkBox_optimize").Checked = true;
        Create(8);
        // On a flat image each cell's two triangles merge into one, giving 65025 polygons.
        Assert.Equal(255 * 255, _3D.STATE_group_get_number_of_polygons(Field<uint>(form, "m_terrain_grp")));

        Field<CheckBox>(form, "checkBox_optimize").Checked = false;
        FileAnswers.Enqueue(Bmp("more.bmp", 8, 8, 9, 9, 9));
        Button create = Field<Button>(form, "button_create_terrain");
        create.PerformClick();
        Thread worker = Field<Thread>(form, "m_thread");
        // The sleep and one message pump give the worker time to start before the second click.
        Thread.Sleep(300);
        Application.DoEvents();
        // A click on the same button while a build runs stops it.
        create.PerformClick();
        Assert.False(Field<bool>(form, "m_thread_active"));
        // The worker ended by itself, not aborted, and went no further than the stopped loop.
        Assert.Equal(ThreadState.Stopped, worker.ThreadState);
        Assert.True(Field<ProgressBar>(form, "progressBar1").Value < 10000);
        // Both the progress and the polygon count fall short of a full 130050-polygon build.
        Assert.True(_3D.STATE_group_get_number_of_polygons(Field<uint>(form, "m_terrain_grp")) < 2 * 255 * 255);
    }

    [Fact]
    public void Help_shows_the_help_text()
    {
        Call(form, "button_help_Click", null, EventArgs.Empty);
        Assert.Equal("Istructions", Dialogs[Dialogs.Count - 1]);
    }
}
