/*
 * Tests the Shadow_Volume form after switching the current directory so that its relative asset
 * paths resolve. Showing the form displays the instructions. load_world fills the engine, and
 * OnIdle and a paint both render. Closing the form empties the engine. The keys act through
 * OnIdle, and a world that fails to load reports false and shows a dialog.
 */
extern alias part009;
using System;
using System.IO;
using part009::Shadow_Volume;
using _3dstate;
using Xunit;

public class Part009Tests : EngineTest
{
    readonly Shadow_Volume form = new Shadow_Volume();

    public Part009Tests()
    {
        // This part reaches the assets three levels up.
        Environment.CurrentDirectory = Path.GetDirectoryName(Here);
        Show(form);
    }

    public override void Dispose() { form.Close(); base.Dispose(); }

    [Fact]
    public void Start_loads_the_world_renders_on_idle_and_paint_and_closing_ends_the_engine()
    {
        Assert.Equal(new[] { "Instructions" }, Dialogs);
        // A successful load returns true and leaves the engine non-empty, which reads as 0.
        Assert.True((bool)Call(form, "load_world", FloorAndWall("yard.wld")));
        Assert.Equal(0, _3D.STATE_engine_is_engine_empty());
        // The idle handler is called directly with a null sender and empty args, as the event
        // would.
        Call(form, "OnIdle", null, EventArgs.Empty);
        form.Refresh();

        form.Close();
        // Closing the form empties the engine, which then reads as 1.
        Assert.Equal(1, _3D.STATE_engine_is_engine_empty());
    }

    [Fact]
    public void The_keys_of_the_instructions_move_and_turn_the_camera()
    {
        Call(form, "load_world", FloorAndWall("yard.wld"));
        uint camera = _3D.STATE_camera_get_default_camera();
        void Idle() => Call(form, "OnIdle", null, EventArgs.Empty);
        // Values are rounded to 9 places so that exact array equality can be asserted.
        double[] Location() { double[] l = new double[3]; _3D.STATE_camera_get_location1(camera, l); return Array.ConvertAll(l, v => Math.Round(v, 9)); }
        double[] Direction() { double[] d = new double[3]; _3D.STATE_camera_get_direction1(camera, d); return Array.ConvertAll(d, v => Math.Round(v, 9)); }
        // The world is 400 wide, so a step is 400 / 40000; the camera starts at the origin facing +x.
        Holding("Up", Idle);
        // Up moves one step along +x and h raises one step, so the camera ends at (0.01, 0, 0.01).
        Holding("h", Idle);
        Assert.Equal(new[] { 0.01, 0, 0.01 }, Location());
        // Holding Down and n together undoes both moves in one pass.
        Holding("Down n", Idle);
        Assert.Equal(new[] { 0.0, 0, 0 }, Location());

        Holding("Left", Idle);
        Assert.True(Direction()[1] > 0);
        Holding("Right", Idle);
        Assert.Equal(0, Direction()[1]);
        // Up and a are held together, and a tilts the view upward.
        Holding("Up a", Idle);
        Assert.True(Direction()[2] > 0);
        Holding("q", Idle);
        Assert.Equal(0, Direction()[2]);
        Holding("z", Idle);
        Assert.True(Direction()[2] < 0);
    }

    [Fact]
    public void A_world_that_fails_to_load_says_so()
    {
        // A missing file makes load_world return false and adds "Failed to load world" after the
        // start dialog.
        Assert.False((bool)Call(form, "load_world", Dir + "/missing.wld"));
        Assert.Equal(new[] { "Instructions", "Failed to load world" }, Dialogs);
    }
}
