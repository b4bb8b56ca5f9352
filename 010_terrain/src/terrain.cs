/*
 * Loads a world into the _3dstate engine, renders it into the picture box on every idle tick, and
 * steers the default camera from held keys. Create Terrain resamples a chosen bitmap to 256x256
 * and builds a height mesh from it on a worker thread, two triangles per pixel cell. The UI thread
 * and the worker share m_thread_active: it is set before the worker starts, polled by the worker
 * at each cell, and cleared by the worker when it finishes or by Stop and closing to abort. While
 * it is set, OnIdle does not render. Rendering during a build happens only in the progress
 * callback, which the worker runs on the UI thread through Invoke.
 */
using System;
using System.IO;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Threading;

namespace terrain
{
    public partial class terrain : Form
    {
        private IContainer components = null;

        /// <summary>
        /// Handle of the default camera, set when the world loads; the progress callback renders
        /// with it.
        /// </summary>
        private uint m_camera = 0;
        private uint m_light = 0;
        /// <summary>
        /// Group holding the current terrain's polygons; 0 means none, and each new build deletes
        /// the old group's members first.
        /// </summary>
        private uint m_terrain_grp = 0;
        private EventHandler m_idleEventHandler;
        /// <summary>
        /// Rotation amount applied once per idle tick for each held turn key.
        /// </summary>
        private double ANGLES = 3.0;

        /// <summary>
        /// Worker handshake flag. The worker ends with the part built so far once it is cleared,
        /// and it clears the flag itself when done.
        /// </summary>
        private Boolean m_thread_active = false;
        /// <summary>
        /// Set on closing; stops idle rendering and makes progress reports return without calling
        /// Invoke.
        /// </summary>
        private Boolean m_exiting = false;
        private Thread m_thread = null;
        /// <summary>
        /// Handle of the resampled bitmap; it is both the height source and the first texture
        /// wrapped on the terrain.
        /// </summary>
        private uint m_terrain_bitmap = 0;
        /// <summary>
        /// Byte values 0..255 map linearly onto this range, so with 0 and 200 a byte of 51 gives
        /// 40.
        /// </summary>
        private double m_min_height = 0.0;
        private double m_max_height = 200;
        /// <summary>
        /// Edge length of one pixel cell in the mesh; also sets the camera's eye distance to 1/10
        /// of it.
        /// </summary>
        private double m_1x1_size = 10; // meters
        /// <summary>
        /// Distance per idle tick for forward, back, up and down; ten times it is passed as the
        /// collision move parameter.
        /// </summary>
        private double STEP = 1.0;

        public terrain()
        {
            InitializeComponent();
        }

        private void terrain_Load(object sender, EventArgs e)
        {
            intialize_3d_engine();
            m_idleEventHandler = new EventHandler(OnIdle);
            Application.Idle += m_idleEventHandler;
        }

        private bool intialize_3d_engine()
        {
            // The relative path depends on the working directory; on VR_ERROR the camera setup
            // below is skipped.
            int ret = _3dstate._3D.STATE_engine_load_world("..\\..\\..\\..\\worlds\\flat_ground\\flat_ground2.wld", "", "", 4);
            if (ret == _3dstate._3D.Constants.VR_ERROR) {
                MessageBox.Show("failed loading world");
                return false;
            }

            m_camera = _3dstate._3D.STATE_camera_get_default_camera();
            // With a height range of 200 this puts the camera at (-100, -100, 200), outside the
            // corner where the grid starts, looking toward +x, +y and slightly down over cells
            // that grow into positive x and y.
            _3dstate._3D.STATE_camera_set_location(m_camera, -m_max_height / 2.0, -m_max_height / 2.0, m_max_height);
            _3dstate._3D.STATE_camera_set_direction(m_camera, 1, 1.0, -0.3);
            _3dstate._3D.STATE_camera_set_distance_from_eye(m_camera, m_1x1_size / 10.0);
            return true;
        }

        private void OnIdle(Object sender, EventArgs e)
        {
            // During a build only the progress callback renders, so idle rendering never runs
            // while the worker is adding polygons.
            if (m_thread_active)
                return;
            if (m_exiting)
                return;
            if (_3dstate._3D.STATE_engine_is_engine_empty() == 1)
                return;
            // Mono raises Idle inside a modal dialog's loop too; nothing here runs while one is open.
            foreach (Form form in Application.OpenForms) if (form.Modal) return;

            // Camera moves before the render, so each held key shows up in the same frame.
            move_camera_according_to_keyboard_input();


            IntPtr handle = pictureBox_rendering_window.Handle;
            _3dstate._3D.STATE_engine_render(handle, 0); // 0 means default camera

            // The worker cannot touch controls, so the label is restored here on the first idle
            // tick after the flag is cleared, whether the build finished or was stopped.
            if (m_thread_active == false && button_create_terrain.Text == "Stop")
                button_create_terrain.Text = "Create Terrain";
        }

        /// <summary>
        /// Runs once per idle tick and polls key state instead of handling key events, so a held
        /// key keeps moving the camera at frame rate. A negative state is treated as pressed.
        /// </summary>
        private void move_camera_according_to_keyboard_input()
        {
            bool some_key_pressed = false;
            double[] cam_location = new double[3];
            uint camera = _3dstate._3D.STATE_camera_get_default_camera();
            _3dstate._3D.STATE_camera_get_location1(camera, cam_location);
            double[] cam_direction = new double[3];
            _3dstate._3D.STATE_camera_get_direction1(camera, cam_direction);
            // The direction is scaled in place, so Up and Down move by STEP times its length.
            Math3D.Vector.mul_vec(cam_direction, cam_direction, STEP);
            bool location_changed = false;
            if (_3dstate._3D.STATE_utilities_get_keyboard_key_state((int)Keys.Up) < 0)
            {
                // With Up and Down both held the two steps cancel, but the location is still
                // written back.
                Math3D.Vector.add_vec(cam_location, cam_direction);
                location_changed = true;
                some_key_pressed = true;
            }
            if (_3dstate._3D.STATE_utilities_get_keyboard_key_state((int)Keys.Down) < 0)
            {
                Math3D.Vector.sub_vec(cam_location, cam_direction);
                location_changed = true;
                some_key_pressed = true;
            }
            if (location_changed)
            {
                // With collision on, the engine moves the camera toward the target; without it,
                // the camera jumps straight there.
                if (checkBox_collision.Checked)
                    _3dstate._3D.STATE_camera_move_with_collision_detection(camera, cam_location, STEP * 10);
                else
                    _3dstate._3D.STATE_camera_set_location1(camera, cam_location);
            }

            if (_3dstate._3D.STATE_utilities_get_keyboard_key_state((int)Keys.Left) < 0)
            {
                _3dstate._3D.STATE_camera_rotate_z(camera, ANGLES, 0);
                some_key_pressed = true;
            }
            if (_3dstate._3D.STATE_utilities_get_keyboard_key_state((int)Keys.Right) < 0)
            {
                _3dstate._3D.STATE_camera_rotate_z(camera, -ANGLES, 0);
                some_key_pressed = true;
            }

            // H, N, A, Z and Q do not set some_key_pressed, so they leave focus where it is.
            if (_3dstate._3D.STATE_utilities_get_keyboard_key_state('H') < 0)
                _3dstate._3D.STATE_camera_move(camera, 0, 0, 0, STEP); // z direction
            if (_3dstate._3D.STATE_utilities_get_keyboard_key_state('N') < 0)
                _3dstate._3D.STATE_camera_move(camera, 0, 0, 0, -STEP); // -z direction

            if (_3dstate._3D.STATE_utilities_get_keyboard_key_state('A') < 0)
                _3dstate._3D.STATE_camera_rotate_y(camera, ANGLES, 2 /* rotate around y */);
            if (_3dstate._3D.STATE_utilities_get_keyboard_key_state('Z') < 0)
                _3dstate._3D.STATE_camera_rotate_y(camera, -ANGLES, 2 /* rotate around y */);

            if (_3dstate._3D.STATE_utilities_get_keyboard_key_state('Q') < 0)
                _3dstate._3D.STATE_camera_set_tilt(camera, 0);

            if (some_key_pressed)
            {
                this.ActiveControl = pictureBox_rendering_window; // to take focus away from the buttons so they dont get activated by space key when pressed
            }
        }

        private void terminate_thread()
        {
            // Clearing the flag makes the pixel loop return at its next cell, and the worker then
            // ends by itself. Messages are handled while it is awaited, because it may be waiting
            // on Invoke for this thread.
            m_thread_active = false; // make sure thread exits
            // With no worker started, clearing the flag is all that is needed.
            if (m_thread == null)
                return;
            while (m_thread != null && !m_thread.Join(10))
                Application.DoEvents();
            m_thread = null;
        }

        private void terrain_FormClosing(object sender, FormClosingEventArgs e)
        {
            // make sure to stop the render
            m_exiting = true;
            // m_exiting is set first, so any later progress report from the worker returns before
            // Invoke while the join waits for it.
            terminate_thread();
        }

        private void create_terrain_thread()
        {
            if (m_terrain_grp > 0)
            {
                _3dstate._3D.STATE_group_delete_members(m_terrain_grp);
                m_terrain_grp = 0;
            }
            // An aborted build still returns its partly filled group, which stays as the current
            // terrain.
            m_terrain_grp = create_terrain_from_bitmap(m_terrain_bitmap, m_min_height, m_max_height);
            // Stop or closing ends the build here, with the part built so far.
            if (m_thread_active == false)
                return;
            if (checkBox_optimize.Checked)
            {
                int before = _3dstate._3D.STATE_group_get_number_of_polygons(m_terrain_grp);
                // With the range 0..200 the tolerance is 200 / 50 = 4, which is 2% of the height
                // range.
                double resolution = m_max_height - m_min_height; // copy with 2% resolution (comparing to original)
                uint copy_of_grp = _3dstate._3D.STATE_group_create_reduced_copy(m_terrain_grp, resolution / 50.0);
                // The original members are deleted once the reduced copy exists, and the copy
                // becomes the current group.
                _3dstate._3D.STATE_group_delete_members(m_terrain_grp);
                int after = _3dstate._3D.STATE_group_get_number_of_polygons(0);

                m_terrain_grp = copy_of_grp;
            }

            _3dstate._3D.STATE_group_wrap_a_bitmap(0, m_terrain_bitmap, 1 /*one repeat*/, 1 /*one repeat*/, 0);
            if (checkBox_ground_texture.Checked)
            {
                // The texture is wrapped only if it loads with a nonzero handle; it repeats ten
                // times each way, with a last argument of 1 where the first wrap uses 0.
                uint ground_texture = _3dstate._3D.STATE_bitmap_load("..\\..\\..\\..\\worlds\\terrain1\\Bitmaps\\second_bitmap.bmp", -1);
                if (ground_texture > 0)
                {
                    _3dstate._3D.STATE_group_wrap_a_bitmap(0, ground_texture, 10 /*ten repeats*/, 10 /*ten repeats*/, 1);
                }
            }
            // A value of 1 fills the bar to its maximum of 10000 and renders the finished terrain
            // if Render is checked.
            update_progressbar(1);

            // The light is created on the first full build only and reused by later ones.
            if (m_light == 0)
            {
                double[] directional_light_from_direction = { 1, 1, -1 };
                m_light = _3dstate._3D.STATE_light2_create_directional_light("my_light", directional_light_from_direction);
            }
            // Clearing the flag resumes idle rendering, and the next idle tick resets the button
            // label.
            m_thread_active = false;
        }

        private void button_create_terrain_Click(object sender, EventArgs e)
        {
            // While a build runs the same button acts as Stop, chosen by its label text.
            if (button_create_terrain.Text == "Stop")
            {
                terminate_thread();
            }
            else
            {
                OpenFileDialog openFileDialog = new OpenFileDialog();
                DialogResult dialogResult = openFileDialog.ShowDialog();
                if (dialogResult != DialogResult.OK)
                    return;

                if (string.IsNullOrEmpty(openFileDialog.FileName))
                    return;

                string folder_of_bitmap = Path.GetDirectoryName(openFileDialog.FileName);
                // A 256x256 copy is written as resized.bmp next to the chosen file and then
                // loaded; that gives 255 x 255 cells, so 130050 triangles.
                string temp_resized_bitmap = folder_of_bitmap + "\\resized.bmp";
                _3dstate._3D.STATE_utilities_resample_bitmap(openFileDialog.FileName, temp_resized_bitmap, 256, 256);
                m_terrain_bitmap = _3dstate._3D.STATE_bitmap_load(temp_resized_bitmap, -1);

                // The label and flag are set before the thread starts, so idle rendering stops at
                // once and the worker sees the flag set.
                button_create_terrain.Text = "Stop";
                m_thread_active = true;
                ThreadStart threadDelegate = new ThreadStart(create_terrain_thread);
                m_thread = new Thread(threadDelegate);
                m_thread.Start();
            }
        }

        void add_some_light()
        {
            // add light
            double[] location = { 0, 0, 1000000 };
            uint light = _3dstate._3D.STATE_light_create("light1", location);
            _3dstate._3D.STATE_light_set_type_of_light(light, 24);
            _3dstate._3D.STATE_light_set_ambient(light, 0.8);
            _3dstate._3D.STATE_light_set_specular(light, 0.0);
            _3dstate._3D.STATE_light_set_diffuse(light, 3.0);
            _3dstate._3D.STATE_light_activate(light, 0);
            location[0] = 0; location[1] = 0; location[2] = 10000000;
            _3dstate._3D.STATE_light_set_location(light, location);
        }

        public delegate void UpdateProgressBarDelegate(double worked_finished);
        void update_progressbar(double worked_finished)
        {
            if (m_exiting) return;
            UpdateProgressBarDelegate d = new UpdateProgressBarDelegate(update_progressbar_internal);
            // Invoke blocks the worker until the UI thread has updated the bar, which is why
            // terminate_thread pumps messages while joining.
            this.Invoke(d, new object[] { worked_finished });
        }

        void update_progressbar_internal(double worked_finished)
        {
            double max = progressBar1.Maximum;
            // For example, row 128 of 256 reports 0.5, which sets the bar to 5000 of 10000.
            int val = (int)(max * worked_finished);
            progressBar1.Value = val;
            if (checkBox_render.Checked)
            {
                IntPtr handle = pictureBox_rendering_window.Handle;
                _3dstate._3D.STATE_engine_render(handle, m_camera);
            }
        }

        /// <summary>
        /// Rows and columns stop one short of the edge because each cell also reads its right and
        /// lower neighbours. Progress is reported before each row, and the abort flag is checked
        /// before each cell.
        /// </summary>
        uint create_terrain_from_bitmap(uint bmp, double min_height, double max_height)
        {
            int height = _3dstate._3D.STATE_bitmap_get_height(bmp);
            int width = _3dstate._3D.STATE_bitmap_get_width(bmp);
            uint terrain_group = _3dstate._3D.STATE_group_create("terrain_group");
            for (int y = 0; y < height - 1; y++)
            {
                update_progressbar((double)y / height);

                for (int x = 0; x < width - 1; x++)
                {
                    if (m_thread_active == false)
                        return terrain_group; // aborted
                    double[] pixel_height = new double[4];
                    byte[] rgba = new byte[4];
                    // Only the first channel of each pixel is used as height.
                    _3dstate._3D.STATE_bitmap_get_pixel(bmp, x, y, rgba);
                    pixel_height[0] = convert_rgba_into_height(rgba[0], min_height, max_height);
                    _3dstate._3D.STATE_bitmap_get_pixel(bmp, x + 1, y, rgba);
                    pixel_height[1] = convert_rgba_into_height(rgba[0], min_height, max_height);
                    _3dstate._3D.STATE_bitmap_get_pixel(bmp, x, y + 1, rgba);
                    pixel_height[2] = convert_rgba_into_height(rgba[0], min_height, max_height);
                    _3dstate._3D.STATE_bitmap_get_pixel(bmp, x + 1, y + 1, rgba);
                    pixel_height[3] = convert_rgba_into_height(rgba[0], min_height, max_height);

                    // Image rows run along world x and columns along world y, so corner 1 (next
                    // column) lands at +y and corner 2 (next row) at +x.
                    create_2_triangles(y * m_1x1_size, x * m_1x1_size, pixel_height, terrain_group);
                }
            }
            return terrain_group;
        }

        private double convert_rgba_into_height(byte color, double min_height, double max_height)
        {
            // For example, with a range of 0..200, byte 255 gives 200, byte 0 gives 0, and byte 51
            // gives 40.
            double c = color / 255.0;
            double difference = max_height - min_height;
            return c * difference + min_height;
        }

        /// <summary>
        /// Splits one cell along the diagonal from corner 0 to corner 3, green on one side and red
        /// on the other. Each triangle is added to the engine and then to the group, even if the
        /// add reported an error.
        /// </summary>
        private void create_2_triangles(double x, double y, double[] pixel_height, uint terrain_group)
        {
            uint triangle1 = _3dstate._3D.STATE_polygon_create();
            double[] pt = new double[6];
            pt[0] = x;
            pt[1] = y;
            pt[2] = pixel_height[0];
            _3dstate._3D.STATE_polygon_add_point(triangle1, pt);
            pt[0] = x + m_1x1_size;
            pt[1] = y + m_1x1_size;
            pt[2] = pixel_height[3];
            _3dstate._3D.STATE_polygon_add_point(triangle1, pt);
            pt[0] = x + m_1x1_size;
            pt[1] = y;
            pt[2] = pixel_height[2];
            _3dstate._3D.STATE_polygon_add_point(triangle1, pt);
            _3dstate._3D.STATE_polygon_set_color_fill(triangle1, 0, 255, 0);
            int ret = _3dstate._3D.STATE_engine_add_polygon(triangle1);
            if (ret != 0)
            {
                MessageBox.Show("bad_poly");
            }
            _3dstate._3D.STATE_polygon_set_group(triangle1, terrain_group);

            uint triangle2 = _3dstate._3D.STATE_polygon_create();
            pt[0] = x;
            pt[1] = y;
            pt[2] = pixel_height[0];
            _3dstate._3D.STATE_polygon_add_point(triangle2, pt);
            pt[0] = x;
            pt[1] = y + m_1x1_size;
            pt[2] = pixel_height[1];
            _3dstate._3D.STATE_polygon_add_point(triangle2, pt);
            pt[0] = x + m_1x1_size;
            pt[1] = y + m_1x1_size;
            pt[2] = pixel_height[3];
            _3dstate._3D.STATE_polygon_add_point(triangle2, pt);
            _3dstate._3D.STATE_polygon_set_color_fill(triangle2, 255, 0, 0);
            ret = _3dstate._3D.STATE_engine_add_polygon(triangle2);
            if (ret != 0)
            {
                MessageBox.Show("bad_poly");
            }
            _3dstate._3D.STATE_polygon_set_group(triangle2, terrain_group);
        }

        private void button_help_Click(object sender, EventArgs e)
        {
            string file_name = "..\\..\\..\\..\\Docs\\terrain1_help.txt";
            // A missing or empty help file shows a fixed notice instead.
            string filecontent = File.Exists(file_name) ? File.ReadAllText(file_name) : "";
            if (string.IsNullOrEmpty(filecontent)) filecontent = "couldnt find help file terrain1_help.txt";
            MessageBox.Show(filecontent, "Istructions", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
    }
}
