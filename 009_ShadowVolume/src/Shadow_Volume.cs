using _3dstate;
using System;
using System.Windows.Forms;

namespace Shadow_Volume
{
    /// <summary>
    /// Windows Forms host that renders one 3DSTATE world into a picture box from the application's
    /// idle loop.
    /// </summary>
    public class Shadow_Volume : Form
    {
        // Handler for idle events.
        private EventHandler m_idleEventHandler;

        // This flag causes the idle loop to stop rendering as we close down.
        private bool m_exiting = false;

        // How far the camera moves and how many degrees it turns on each idle
        // pass while a key is held.
        private double m_step = 3.0;
        private double m_angles = 0.25;

        // Required generated component container.
        private System.ComponentModel.IContainer components = null;

        // The constructor initializes the form and its components.
        public Shadow_Volume()
        {
            InitializeComponent();
        }

        // On form close, we need to stop the rendering loop and shut down the
        // graphics engine.
        private void Shadow_Volume_FormClosing(object sender,
            FormClosingEventArgs e)
        {
            // First make sure the idle loop stops rendering before we close any
            // windows.
            m_exiting = true;

            // Remove the idle handler from the application's loop
            Application.Idle -= m_idleEventHandler;

            // Terminate the graphics engine and free resources.
            _3D.STATE_engine_close();
        }

        // The form's Load handler creates the 3d graphics window and loads a
        // world.
        private void Shadow_Volume_Load(object sender, EventArgs e)
        {
            // Load a test world from disk.
            load_world(@"..\..\..\worlds\flat_ground\flat_ground.wld");

            // Add an idle event handler to this form.
            m_idleEventHandler = new EventHandler(OnIdle);
            // The handler is kept in a field so FormClosing can remove this same delegate from
            // Application.Idle.
            Application.Idle += m_idleEventHandler;

            // Provide instructions and set input focus on the rendering
            // window.
            MessageBox.Show("Use the arrow keys to move.\r\n\n" +
                "keys H,N for up and down\r\n\n" +
                "keys A,Z while moving forward to ascend/descend\r\n\n" +
                "Key Q to fly horizontally", "Instructions", MessageBoxButtons.OK,
                    MessageBoxIcon.Information);
            // Focus goes to the rendering window after the dialog closes, so the arrow keys reach
            // it.
            this.ActiveControl = this.pictureBox_rendering_window;
        }

        // Load the specified world.  Return false if failed.
        private bool load_world(string world_file_name)
        {
            // A nonzero result means failure; the caller ignores the bool, so the idle loop is
            // hooked up even when no world loaded.
            int result = _3D.STATE_engine_load_world(world_file_name, "", "",
                0);
            if (result != 0)
            {
                MessageBox.Show("Failed to load world", "Failed to load world",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            // Calculate and set an initial distance for the camera, based on
            // the world's bounding box.

            // First get the world's bounding box, whose lower left and upper
            // right hand corners are in element 0 and 1 of the following array.
            double [,] bb = new double[2, 3];
            // Group 0 is read as the whole world's group.
            _3D.STATE_group_get_bounding_box(0, bb);

            // Get the width and depth of the bounding box
            double width = bb[1, 0] - bb[0, 0];
            // Height is ignored, so a tall but narrow world gets the same camera distance as a
            // flat one of equal footprint.
            double depth = bb[1, 1] - bb[0, 1];

            // The the larger of the two values.
            double largest_bb_dimension = Math.Max(width, depth);

            // Make the camera's step depend on the size of the world.
            m_step = largest_bb_dimension / 40000;

            // Get the default camera
            uint camera_id = _3D.STATE_camera_get_default_camera();

            // Set the camera's distance from its eye to be a fraction of the
            // size of the bounding box.
            _3D.STATE_camera_set_distance_from_eye(camera_id,
                largest_bb_dimension / 4000);

            return true;
        }

        // Handler for idle events.
        private void OnIdle(object sender, EventArgs e)
        {
            // Idle can still fire after FormClosing has closed the engine, so the engine must not
            // be called once this flag is set.
            if (m_exiting == true)
                return;
            // Mono raises Idle inside a modal dialog's loop too; nothing here runs while one is open.
            foreach (Form form in Application.OpenForms) if (form.Modal) return;

            // Keep rendering until we exit.
            if (_3D.STATE_engine_is_engine_empty() != 1)
            {
                // Move the camera before drawing it.
                move_camera_according_to_keyboard_input();

                // Pump another frame.
                System.IntPtr window_handle =
                    this.pictureBox_rendering_window.Handle;
                // Rendering needs the picture box's native handle, and reading Handle creates that
                // window if it does not exist yet.
                _3D.STATE_engine_render(window_handle, 0);
            }
        }

        // Move and turn the camera while the keys of the instructions are
        // held down.
        private void move_camera_according_to_keyboard_input()
        {
            uint camera = _3D.STATE_camera_get_default_camera();
            double[] location = new double[3];
            double[] direction = new double[3];
            _3D.STATE_camera_get_location1(camera, location);
            _3D.STATE_camera_get_direction1(camera, direction);
            Math3D.Vector.mul_vec(direction, direction, m_step);

            // The Up and Down arrows (38, 40) move along the direction, H and N
            // (72, 78) straight up and down.
            if (_3D.STATE_utilities_get_keyboard_key_state(38) < 0)
                Math3D.Vector.add_vec(location, direction);
            if (_3D.STATE_utilities_get_keyboard_key_state(40) < 0)
                Math3D.Vector.sub_vec(location, direction);
            if (_3D.STATE_utilities_get_keyboard_key_state(72) < 0)
                location[2] += m_step;
            if (_3D.STATE_utilities_get_keyboard_key_state(78) < 0)
                location[2] -= m_step;
            _3D.STATE_camera_set_location1(camera, location);

            // The Left and Right arrows (37, 39) turn, A and Z (65, 90) turn the
            // camera up and down, and Q (81) levels it.
            if (_3D.STATE_utilities_get_keyboard_key_state(37) < 0)
                _3D.STATE_camera_rotate_z(camera, m_angles, _3D.spaceFlags.WORLD_SPACE);
            if (_3D.STATE_utilities_get_keyboard_key_state(39) < 0)
                _3D.STATE_camera_rotate_z(camera, -m_angles, _3D.spaceFlags.WORLD_SPACE);
            if (_3D.STATE_utilities_get_keyboard_key_state(65) < 0)
                _3D.STATE_camera_rotate_y(camera, m_angles, _3D.spaceFlags.CAMERA_SPACE);
            if (_3D.STATE_utilities_get_keyboard_key_state(90) < 0)
                _3D.STATE_camera_rotate_y(camera, -m_angles, _3D.spaceFlags.CAMERA_SPACE);
            if (_3D.STATE_utilities_get_keyboard_key_state(81) < 0)
                _3D.STATE_camera_set_tilt(camera, 0.0);
        }

        // Handler for window repaint events.
        private void pictureBox_rendering_window_Paint(object sender,
            PaintEventArgs e)
        {
            // Render a frame.
            OnIdle(null, null);
        }

        // Clean up any resources being used.
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        // This method initializes some components on the form.
        private void InitializeComponent()
        {
            this.pictureBox_rendering_window = new System.Windows.Forms.PictureBox();

            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_rendering_window)).BeginInit();
            this.SuspendLayout();
            // 
            // pictureBox_rendering_window
            // 
            this.pictureBox_rendering_window.Location = new
                System.Drawing.Point(0, 0);
            this.pictureBox_rendering_window.Name = "pictureBox_rendering_window";
            this.pictureBox_rendering_window.Size = new System.Drawing.Size(296, 277);
            this.pictureBox_rendering_window.TabIndex = 0;
            this.pictureBox_rendering_window.TabStop = false;
            this.pictureBox_rendering_window.Paint +=
                new System.Windows.Forms.PaintEventHandler(this.pictureBox_rendering_window_Paint);
            // 
            // Shadow_Volume
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(292, 273);
            this.Controls.Add(this.pictureBox_rendering_window);
            this.Name = "Shadow_Volume";
            this.Text = "3D Shadow Volume";
            this.Load += new System.EventHandler(this.Shadow_Volume_Load);
            this.FormClosing +=new FormClosingEventHandler(this.Shadow_Volume_FormClosing);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_rendering_window)).EndInit();
            this.ResumeLayout(false);
        }

        // The window on which us to render.
        private System.Windows.Forms.PictureBox
            pictureBox_rendering_window;
    }
}
