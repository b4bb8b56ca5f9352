/*
 * A Windows Forms window drives a 3D engine. On load it loads a world, a mark bitmap, a crosshair
 * layer and a sound, then hooks Application.Idle so each idle pass reads the keyboard, turns or
 * moves the camera, may add a shooting mark, and renders into the picture box. Shooting looks up
 * the polygon at the centre of the rendering window and patches a mark onto it, at most once per
 * second according to m_last_shooting. A mouse click looks up the polygon under the clicked pixel
 * and changes its light instead. Closing sets m_exiting and unhooks the idle handler.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using _3dstate;
using Math3D;

namespace TrainYard
{
    public partial class TrainYard : Form
    {
        private bool m_exiting = false;
        /// <summary>
        /// Kept so that FormClosing can remove the same delegate instance that Load added.
        /// </summary>
        private EventHandler m_idleEventHandler;
        /// <summary>
        /// Distance passed to move_camera on each idle pass while Up or Down is held. Ten times
        /// this value is the third argument to every collision-detected move.
        /// </summary>
        private Double m_walking_step = 3;
        /// <summary>
        /// Rotation per idle pass while Left or Right is held. Right passes it negated.
        /// </summary>
        private Double m_angles_to_turn = 1;
        private uint m_shooting_mark_bmp;
        private uint m_shoot_sound;
        private uint m_camera;
        private uint m_crosshair_layer;
        /// <summary>
        /// Set when the form is constructed, so no shot can land within one second of that moment.
        /// </summary>
        private DateTime m_last_shooting = DateTime.Now;

        public TrainYard()
        {
            InitializeComponent();
        }

        private void TrainYard_FormClosing(object sender, FormClosingEventArgs e)
        {
            m_exiting = true;
            // With m_exiting already set, an idle pass that is still queued returns early instead
            // of rendering.
            Application.Idle -= m_idleEventHandler;
        }

        private void TrainYard_Load(object sender, EventArgs e)
        {
            string world_file = "..\\..\\..\\..\\worlds\\TrainYard\\TrainYard.3dstate";

            load_world(world_file);  //keep in mind that the directory where the .exe outputs the file is relative to the directory where we execute it from. So when loading a file it needs to be correct given the working direcory.
            m_camera = _3dstate._3D.STATE_camera_get_default_camera();
            m_shooting_mark_bmp = _3dstate._3D.STATE_bitmap_load("..\\..\\..\\..\\worlds\\TrainYard\\extra_bitmaps\\smark", 0);
            uint crosshair_bitmap = _3dstate._3D.STATE_bitmap_load("..\\..\\..\\..\\worlds\\TrainYard\\extra_bitmaps\\crosshair", 0);
            m_crosshair_layer = _3dstate._3D.STATE_layer_create(45, 45, 55, 55, crosshair_bitmap, 68);
            m_shoot_sound = _3dstate._3D.STATE_sound_load("..\\..\\..\\..\\sound\\shoot.wav", 0, 1);

            m_idleEventHandler = new System.EventHandler(OnIdle);
            // Idle fires each time the message queue empties, so OnIdle runs repeatedly and acts
            // as the render loop.
            Application.Idle += m_idleEventHandler;

            System.Windows.Forms.MessageBox.Show("Use the arrow keys to move.\r\n\n" +
                "Press the Space Bar to shoot (makes a mark)\r\n\r\n" +
                "Click with the mouse on the 3D window to put a shooting mark\r\n\r\n" +
                "This demo demonstrates how to use the mouse to interact with the 3D world and how to get the polygon and location for a specific point on the 2D window "
                , "Instructions", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            this.ActiveControl = pictureBox_rendering_window;  //so that the rendering window is the active control and receives the keyboards characters.

        }

        /// <summary>
        /// The caller in Load ignores the result, so the camera, bitmap, layer and sound setup
        /// still runs after a failed load.
        /// </summary>
        private bool load_world(string world_file_name)
        {
            int ret = _3dstate._3D.STATE_engine_load_world(world_file_name, "", "", 0);
            if (ret != 0)
            {
                System.Windows.Forms.MessageBox.Show("Failed to load world", "Failed to load world", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            return true;
        }

        private void OnIdle(object sender, EventArgs e)
        {
            if (m_exiting)
                return;

            // While the engine holds no world, the pass does nothing, including no rendering.
            if (_3dstate._3D.STATE_engine_is_engine_empty() == 1)
                return;
            // Mono raises Idle inside a modal dialog's loop too; nothing here runs while one is open.
            foreach (Form form in Application.OpenForms) if (form.Modal) return;

            move_camera_according_to_keyboard_input();

            // A negative key state is treated as held. Holding Space calls add_shooting_mark on
            // every pass, and its one-second gap limits how often marks appear.
            if (_3dstate._3D.STATE_utilities_get_keyboard_key_state((int)Keys.Space) < 0)
            {
                add_shooting_mark();
            }

            IntPtr windowHandle = pictureBox_rendering_window.Handle;
            _3dstate._3D.STATE_engine_render(windowHandle, 0);
        }

        /// <summary>
        /// Moves the camera along its direction scaled by -step, with collision detection. For a
        /// direction of (1,0,0) and a step of 3, the target is the location minus (3,0,0).
        /// </summary>
        private void move_camera2(Double step)
        {
            Double[] cam_dir = new Double[3];
            _3dstate._3D.STATE_camera_get_direction1(m_camera, cam_dir);
            Vector.mul_vec(cam_dir, -step);

            Double[] cam_loc = new Double[3];
            _3dstate._3D.STATE_camera_get_location1(m_camera, cam_loc);

            Double[] new_loc = Vector.copy(cam_loc);
            Vector.add_vec(new_loc, cam_dir);

            // move_with collision to prevent the user from walking throuth walls.
            _3dstate._3D.STATE_camera_move_with_collision_detection(m_camera, new_loc, m_walking_step * 10);
        }

        /// <summary>
        /// A plain engine move computes the target point, which is then read back. The original
        /// location is restored before the collision-detected move so that the check covers the
        /// whole step from the starting point. Without the restore, it would start from the
        /// already-moved position.
        /// </summary>
        private void move_camera(Double step)
        {
            Double[] orig_location = new Double[3];
            _3dstate._3D.STATE_camera_get_location1(m_camera, orig_location);

            _3dstate._3D.STATE_camera_move(m_camera, 2, step, 0, 0);  // x - direction

            Double[] new_location = new Double[3];
            _3dstate._3D.STATE_camera_get_location1(m_camera, new_location);
            _3dstate._3D.STATE_camera_set_location1(m_camera, orig_location);

            _3dstate._3D.STATE_camera_move_with_collision_detection(m_camera, new_location, m_walking_step * 10);
        }

        private void move_camera_according_to_keyboard_input()
        {
            if (_3dstate._3D.STATE_utilities_get_keyboard_key_state((int)Keys.Left) < 0)
                _3dstate._3D.STATE_camera_rotate_z(m_camera, m_angles_to_turn, 0);

            if (_3dstate._3D.STATE_utilities_get_keyboard_key_state((int)Keys.Right) < 0)
                _3dstate._3D.STATE_camera_rotate_z(m_camera, -m_angles_to_turn, 0);

            // Up passes -m_walking_step and Down passes +m_walking_step. With a step of 3, the
            // plain move receives -3 or 3.
            if (_3dstate._3D.STATE_utilities_get_keyboard_key_state((int)Keys.Up) < 0)
                move_camera(-m_walking_step);

            if (_3dstate._3D.STATE_utilities_get_keyboard_key_state((int)Keys.Down) < 0)
                move_camera(m_walking_step);
        }

        private void add_shooting_mark()
        {
            // For example, after a shot at t=0, calls return here until 1.0 second has passed.
            if ((DateTime.Now - m_last_shooting).TotalSeconds < 1.0)
                return;

            int width = _3dstate._3D.STATE_engine_get_rendering_window_width();
            int height = _3dstate._3D.STATE_engine_get_rendering_window_height();

            uint selected_object;
            uint selected_polygon;
            Double[] res_3d_point = new Double[3];
            // Uses integer halves. For a 536x360 window it picks the point (268,180).
            _3dstate._3D.STATE_engine_2D_point_to_3D(width / 2, height / 2, res_3d_point, out selected_object, out selected_polygon);
            // selected_polygon is 0 when no polygon lies under the screen centre; nothing is marked,
            // no sound plays, and the timer is left unchanged.
            if (selected_polygon == 0)
                return;

            int[] color = { 255, 255, 255 };
            // The patch normal is fixed at (0,0,1) and is not taken from the polygon that was hit.
            Double[] normal = {0,0,1};

            uint mark = _3dstate._3D.STATE_polygon_add_patch_easy(selected_polygon, res_3d_point, 5, normal, m_shooting_mark_bmp, color);
            _3dstate._3D.STATE_polygon_set_translucent(mark, 49);
            _3dstate._3D.STATE_polygon_set_second_bitmap(mark, 0);

            _3dstate._3D.STATE_sound_play(m_shoot_sound, 0);

            // The timer advances only after a mark is actually placed.
            m_last_shooting = DateTime.Now;
        }

        private void pictureBox_rendering_window_MouseClick(object sender, MouseEventArgs e)
        {
            uint selected_object;
            uint selected_polygon;
            Double[] res_3d_point = new Double[3];
            // Click coordinates are relative to the picture box and are passed to the engine as
            // they are.
            _3dstate._3D.STATE_engine_2D_point_to_3D(e.X, e.Y, res_3d_point, out selected_object, out selected_polygon);

            if (selected_polygon == 0)
            {
                System.Windows.Forms.MessageBox.Show("no polygon here");
                return;
            }

            byte[] new_color = { 255, 128, 128 };
            // The light is set to fixed values, so clicking the same polygon again changes nothing
            // further.
            _3dstate._3D.STATE_polygon_set_light(selected_polygon, new_color);
        }

    }
}
