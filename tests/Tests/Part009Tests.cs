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
        Assert.True((bool)Call(form, "load_world", FloorAndWall("yard.wld")));
        Assert.Equal(0, _3D.STATE_engine_is_engine_empty());
        Call(form, "OnIdle", null, EventArgs.Empty);
        form.Refresh();

        form.Close();
        Assert.Equal(1, _3D.STATE_engine_is_engine_empty());
    }

    [Fact]
    public void A_world_that_fails_to_load_says_so()
    {
        Assert.False((bool)Call(form, "load_world", Dir + "/missing.wld"));
        Assert.Equal(new[] { "Instructions", "Failed to load world" }, Dialogs);
    }
}
