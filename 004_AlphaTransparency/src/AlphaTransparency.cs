using System;
using System.Windows.Forms;
using _3dstate;

namespace Alpha_Transparency
{
    public partial class AlphaTransparency : Form
    {
        private enum Modes
        {
            Increase_Alpha,
            Decrease_Alpha
        }
        
        private UInt32 m_room;
        private UInt32 m_logo_bmp;
        private UInt32 m_logo_poly;
        private UInt32 m_camera;
        private Timer  m_timer;

        /// <summary>
        /// The effect starts by fading out.
        /// </summary>
        private Modes  m_mode        = Modes.Decrease_Alpha;
        private int    m_delay_count = 0;
        private Boolean m_exiting = false;
        /// <summary>
        /// The logo's corner colour as it was loaded, which marks its exterior.
        /// </summary>
        private byte[] m_exterior_colour = new byte[4];

        public AlphaTransparency()
        {
            InitializeComponent();
        }

        private void AlphaTransparency_Load(object sender, EventArgs e)
        {
            _3D.STATE_engine_write_error_messages_to_the_screen(1);
            // Must come before any file is loaded, since only bitmaps loaded afterwards get this
            // format.
            _3D.STATE_bitmap_set_default_format(21); // to make it easier to work with alpha, make all loaded bitmaps 32bit

            UInt32 logo = _3D.STATE_object_create_from_file(@"..\..\..\..\Models\logo\3dstate_logo.wld");
            m_room = _3D.STATE_object_create_from_file(@"..\..\..\..\Models\room\lobby_skybox.x");

            // On failure the timer is never created, so the form stays open but nothing is
            // rendered or animated.
            if (logo==0 || m_room == 0)
            {
                MessageBox.Show("Couldn't find files (3dstate_logo.wld or lobby_skybox.x\n", "Error");
                return;
            }

            Double[]  room_scale = { 10, 10, 10 };
            _3D.STATE_object_set_scale(m_room, room_scale);
            _3D.STATE_engine_using_skybox(m_room); // use same logic as a skybox to draw the room
            m_camera = _3D.STATE_camera_get_default_camera();
            _3D.STATE_camera_set_distance_from_eye(m_camera, 0.1);

            UInt32 poly = _3D.STATE_polygon_get_handle_using_name("logo");
            // A missing polygon or bitmap also returns before the timer starts, leaving m_logo_bmp
            // at zero.
            if (poly==0)
                return;
            m_logo_poly = poly;
            _3D.STATE_polygon_set_translucent(poly, 86);
            _3D.STATE_polygon_use_mipmap(poly, 0); // if you turn of anti aliasing, you will get "chunky" blocks, caused by alpha blending artifacts at the edge
            m_logo_bmp = _3D.STATE_bitmap_get_handle("3dstate_logo", -1);
            if (m_logo_bmp==0)
                return;
            _3D.STATE_bitmap_get_pixel(m_logo_bmp, 0, 0, m_exterior_colour);

            MessageBox.Show("To draw with the mouse, click and drag the mouse over the 3DSTATE logo."+
                            "\n\nThis demo shows:\n\n1. Real-time modification of texture pixels"+
                            "\n\n2. Using the alpha channel to control transparency", "Instructions", MessageBoxButtons.OK, MessageBoxIcon.Information);

            m_timer = new Timer();
            // At a 10 ms interval, the 1000-tick pause lasts about 10 seconds or more.
            m_timer.Interval = 10;
            m_timer.Tick += timer_Tick;
            m_timer.Start();
        }

        private void AlphaTransparency_FormClosing(object sender, FormClosingEventArgs e)
        {
            m_exiting = true;
        }

        private void put_a_white_pixel_on_the_texture()
        {
            System.Drawing.Point  point_2d = pictureBox_rendering_window.PointToClient(Cursor.Position);
            Double[]   point_3d = new double[3];
            UInt32     selected_object,   poly_handle;

            // A nonzero return or a zero polygon handle means the cursor is not over any polygon,
            // so nothing is drawn. Over another polygon, such as the room's, the bitmap coordinates
            // are not the logo's, so nothing is drawn either.
            Int32 ret = _3D.STATE_engine_2D_point_to_3D(point_2d.X, point_2d.Y, point_3d, out selected_object, out poly_handle);
            if (ret != 0 || poly_handle==0 || poly_handle != m_logo_poly)
                return;

            Int32   pixel_x, pixel_y;
            // Four bytes of 255, so the painted pixel is fully opaque white, which needs the
            // 32-bit default format set at load.
            byte[]  colour = { 255, 255, 255, 255 };
            _3D.STATE_polygon_get_bitmap_pixel_xy(poly_handle, point_3d, 0, out pixel_x, out pixel_y);
            _3D.STATE_bitmap_set_pixel(m_logo_bmp, 0, pixel_x, pixel_y, colour);
        }


        /// <summary>
        /// One step of the fade: makes up to max_pixels exterior pixels (those of the colour of the
        /// texture's corner as loaded, around the logo) fully transparent. True once none was left to change.
        /// </summary>
        private Boolean remove_texture_exterior(UInt32 bmp, int max_pixels)
        {
            return set_texture_exterior_alpha(bmp, 0, max_pixels);
        }

        /// <summary>
        /// The opposite step: makes up to max_pixels exterior pixels opaque again.
        /// </summary>
        private Boolean add_texture_exterior(UInt32 bmp, int max_pixels)
        {
            return set_texture_exterior_alpha(bmp, 255, max_pixels);
        }

        private Boolean set_texture_exterior_alpha(UInt32 bmp, byte alpha, int max_pixels)
        {
            byte[] corner = m_exterior_colour;
            byte[] rgba = new byte[4];
            int width = _3D.STATE_bitmap_get_width(bmp);
            int height = _3D.STATE_bitmap_get_height(bmp);
            int changed = 0;
            for (int y = 0; y < height && changed < max_pixels; y++)
                for (int x = 0; x < width && changed < max_pixels; x++)
                {
                    _3D.STATE_bitmap_get_pixel(bmp, x, y, rgba);
                    if (rgba[3] == alpha || rgba[0] != corner[0] || rgba[1] != corner[1] || rgba[2] != corner[2])
                        continue;
                    rgba[3] = alpha;
                    _3D.STATE_bitmap_set_pixel(bmp, 0, x, y, rgba);
                    changed++;
                }
            return changed == 0;
        }

        private void do_logo_alpha_transparency_effect(UInt32 logo_bmp)
        {
            // While the counter is positive each tick only counts down, so the logo holds its
            // current state for 1000 ticks between phases.
            if (m_delay_count>0)
            {
                m_delay_count--;
                return;
            }

            if (m_mode==Modes.Decrease_Alpha)
            {
                // A true return ends the fade-out phase; the mode then flips and the 1000-tick
                // pause starts before fading back in.
                Boolean  ret = remove_texture_exterior(logo_bmp, 200);
                if (ret==true)
                {
                    m_mode = Modes.Increase_Alpha;
                    m_delay_count = 1000;
                }
            }
            else
            {
                Boolean ret = add_texture_exterior(logo_bmp, 200);
                if (ret==true)
                {
                    m_mode = Modes.Decrease_Alpha;
                    m_delay_count = 1000;
                } 
            }
        }

        private void timer_Tick(object sender, EventArgs e)
        {
            // Once closing has started the handle may be going away, so rendering stops here.
            if (m_exiting)
                return;

            IntPtr  window = pictureBox_rendering_window.Handle;
            _3D.STATE_engine_render(window, m_camera);
            _3D.STATE_object_rotate_z(m_room, 0.4, 0);

            do_logo_alpha_transparency_effect(m_logo_bmp);
            // A negative key state means key code 1 is held down, so drawing happens only while
            // that key stays pressed.
            if (_3D.STATE_utilities_get_keyboard_key_state(1)<0)
                put_a_white_pixel_on_the_texture(); // now let's draw onto the texture
       }

        private void button_help_Click(object sender, EventArgs e)
        {
            string help_path = @"..\..\..\..\Docs\Alpha_transparency_help.txt";
            string help = System.IO.File.Exists(help_path) ? System.IO.File.ReadAllText(help_path) : null;
            if (string.IsNullOrEmpty(help))
                help = "couldnt find help file Alpha_transparency_help.txt";
            MessageBox.Show(help, "Some more info", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
    }
}
