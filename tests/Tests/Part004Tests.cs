/*
 * Tests the part004 AlphaTransparency form, whose logo effect fades the exterior of the logo
 * bitmap in and out and lets the mouse paint on it. Start writes the logo world with a chosen
 * polygon name before it creates the form, so each test decides whether the form finds its logo;
 * when it does, Start whitens the 2 by 2 middle of the black bitmap. Pixel reads one RGBA pixel,
 * where index 3 is alpha.
 */
extern alias part004;
using System;
using System.IO;
using System.Windows.Forms;
using part004::Alpha_Transparency;
using _3dstate;
using Xunit;

public class Part004Tests : EngineTest
{
    AlphaTransparency form;
    uint Logo => Field<uint>(form, "m_logo_bmp");

    /// <summary>
    /// The logo world: a 100 by 100 square facing the default camera, named "logo", with an 8 by 8
    /// bitmap that is black but for its white middle.
    /// </summary>
    void Start(string polygon_name)
    {
        AssetsInDir("models", "Docs");
        Bmp("models/logo/3dstate_logo.bmp", 8, 8, 0, 0, 0);
        // The four corners lie in the plane x = 100, 100 wide in y and z, and the vt coordinates
        // map the whole bitmap onto them once; usemtl names the bitmap.
        File.WriteAllText(Dir + "/models/logo/3dstate_logo.wld", "v 100 50 -50\nv 100 -50 -50\nv 100 -50 50\nv 100 50 50\n" +
            "vt 0 1\nvt 1 1\nvt 1 0\nvt 0 0\nusemtl 3dstate_logo\ng " + polygon_name + "\nf 1/1 2/2 3/3 4/4\n");
        Box("models/room/lobby_skybox.x", 1000);
        form = new AlphaTransparency();
        Show(form);
        // Only when the logo was found, since the test without it leaves Logo at 0.
        if (Logo != 0)
            for (int y = 3; y < 5; y++)
                for (int x = 3; x < 5; x++)
                    _3D.STATE_bitmap_set_pixel(Logo, 0, x, y, new byte[] { 255, 255, 255, 255 });
    }

    public override void Dispose() { form.Close(); base.Dispose(); }

    byte[] Pixel(int x, int y) { byte[] rgba = new byte[4]; _3D.STATE_bitmap_get_pixel(Logo, x, y, rgba); return rgba; }

    [Fact]
    public void Start_finds_the_logo_and_its_bitmap_and_starts_the_timer()
    {
        Start("logo");
        Assert.NotEqual(0u, Logo);
        Assert.NotNull(Field<Timer>(form, "m_timer"));
        Assert.Equal(new[] { "Instructions" }, Dialogs);
    }

    [Fact]
    public void Without_the_logo_polygon_the_start_ends_before_the_timer()
    {
        Start("sign");
        Assert.Equal(0u, Logo);
        // When no polygon is named logo, no timer is created.
        Assert.Null(Field<Timer>(form, "m_timer"));
    }

    [Fact]
    public void The_exterior_fades_out_step_by_step_holds_and_fades_back_in()
    {
        Start("logo");
        // A stroke that ends beside the logo paints its corner white; the exterior stays black.
        _3D.STATE_bitmap_set_pixel(Logo, 0, 0, 0, new byte[] { 255, 255, 255, 255 });
        // Black pixels outside the white area count as exterior, so the corner painted white keeps
        // alpha 255 while the rest of the black goes to 0 in a single step.
        Call(form, "do_logo_alpha_transparency_effect", Logo);
        Assert.Equal(0, Pixel(7, 0)[3]);
        Assert.Equal(0, Pixel(7, 7)[3]);
        Assert.Equal(255, Pixel(0, 0)[3]);
        Assert.Equal(255, Pixel(4, 4)[3]);
        Assert.Equal(0, Field<int>(form, "m_delay_count"));
        // The next step finds nothing left to fade: the fade turns, after a hold.
        Call(form, "do_logo_alpha_transparency_effect", Logo);
        // The hold starts at 1000, and while it lasts a step changes no pixel.
        Assert.Equal(1000, Field<int>(form, "m_delay_count"));
        Call(form, "do_logo_alpha_transparency_effect", Logo);
        Assert.Equal(0, Pixel(7, 7)[3]);

        // Clearing the hold makes the next step fade the exterior back in, to 255.
        SetField(form, "m_delay_count", 0);
        Call(form, "do_logo_alpha_transparency_effect", Logo);
        Assert.Equal(255, Pixel(7, 7)[3]);
    }

    [Fact]
    public void Holding_the_left_button_over_the_logo_paints_white_pixels()
    {
        Start("logo");
        PictureBox window = Field<PictureBox>(form, "pictureBox_rendering_window");
        Call(form, "timer_Tick", null, EventArgs.Empty);
        int w = _3D.STATE_engine_get_rendering_window_width(), h = _3D.STATE_engine_get_rendering_window_height();
        // The camera looks along x at the logo 100 away; a point left of and above the middle.
        System.Drawing.Point at = window.PointToScreen(new System.Drawing.Point(w / 2 - w / 5, h / 2 - w / 5));
        int white = 0;
        for (int y = 0; y < 8; y++) for (int x = 0; x < 8; x++) white += Pixel(x, y)[0];
        Xdotool("mousemove " + at.X + " " + at.Y + " mousedown 1");
        try { Call(form, "timer_Tick", null, EventArgs.Empty); }
        finally { Xdotool("mouseup 1"); }
        int after = 0;
        for (int y = 0; y < 8; y++) for (int x = 0; x < 8; x++) after += Pixel(x, y)[0];
        // One tick with the button held must turn exactly one black pixel white, which adds 255 to
        // the red total.
        Assert.Equal(white + 255, after);
    }

    [Fact]
    public void Help_shows_the_help_text()
    {
        Start("logo");
        Call(form, "button_help_Click", null, EventArgs.Empty);
        Assert.Equal("Some more info", Dialogs[Dialogs.Count - 1]);
    }
}
