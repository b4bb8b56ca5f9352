/*
 * Hosts a Windows Forms window that drives a 3D engine through static _3D calls. On load it reads
 * a world file, sizes the movement step and camera view distance from the world's bounding box,
 * then hooks Application.Idle. Each idle tick polls the keyboard, moves or turns the default
 * camera, and renders into the picture box's window handle. Closing sets an exit flag and unhooks
 * the idle handler.
 */
using System;
using System.Windows.Forms;
using Math3D;
using _3dstate;

namespace Hello_3D_World2
{
    public class Form1 : Form
    {
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Set in FormClosing and checked first in OnIdle, so an idle tick during shutdown does
        /// nothing.
        /// </summary>
        private bool m_exiting = false;
        /// <summary>
        /// Distance moved per tick; 3.0 survives only if loading fails, since load_world overwrites
        /// it.
        /// </summary>
        private double STEP = 3.0;
        private double ANGLES = 0.25;
        private System.Windows.Forms.PictureBox pictureBox_rendering_window;
        private System.Windows.Forms.CheckBox checkBox_collision;
        private System.Windows.Forms.Label label1;
        private EventHandler m_idleEventHandler;

        protected override void Dispose(bool disposing)
        {
            if ((disposing) && (this.components != null)) this.components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.pictureBox_rendering_window = new System.Windows.Forms.PictureBox();
            this.checkBox_collision = new System.Windows.Forms.CheckBox();
            this.label1 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_rendering_window)).BeginInit();
            this.SuspendLayout();
            // 
            // pictureBox_rendering_window
            // 
            this.pictureBox_rendering_window.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pictureBox_rendering_window.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.pictureBox_rendering_window.Location = new System.Drawing.Point(66, 56);
            this.pictureBox_rendering_window.Name = "pictureBox_rendering_window";
            this.pictureBox_rendering_window.Size = new System.Drawing.Size(382, 261);
            this.pictureBox_rendering_window.TabIndex = 0;
            this.pictureBox_rendering_window.TabStop = false;
            // 
            // checkBox_collision
            // 
            this.checkBox_collision.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.checkBox_collision.AutoSize = true;
            this.checkBox_collision.Checked = true;
            this.checkBox_collision.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBox_collision.Location = new System.Drawing.Point(66, 342);
            this.checkBox_collision.Name = "checkBox_collision";
            this.checkBox_collision.Size = new System.Drawing.Size(113, 17);
            this.checkBox_collision.TabIndex = 1;
            this.checkBox_collision.Text = "Collision Detection";
            this.checkBox_collision.UseVisualStyleBackColor = true;
            // 
            // label1
            // 
            this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(234, 343);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(120, 26);
            this.label1.TabIndex = 2;
            this.label1.Text = "Use the arrow keys plus\r\nKeys: A,Z and Q";
            // 
            // Form1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(522, 381);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.checkBox_collision);
            this.Controls.Add(this.pictureBox_rendering_window);
            this.Name = "Form1";
            this.Text = "Hello 3D World 2";
            this.Load += new System.EventHandler(this.Form1_Load);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Form1_FormClosing);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_rendering_window)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        public Form1()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Shows a message and returns false on a nonzero engine result; otherwise derives STEP
        /// from group 0's bounding box.
        /// </summary>
        private bool load_world(System.String world_file_name)
        {
            int max_recursion_level = 0;
            int hr = _3D.STATE_engine_load_world(world_file_name, "", "", max_recursion_level);

            if (hr != 0)
            {
                System.Windows.Forms.MessageBox.Show("Failed to load world", "Failed to load world",
                                                    System.Windows.Forms.MessageBoxButtons.OK,
                                                    System.Windows.Forms.MessageBoxIcon.Hand);
                return false;
            }
            double[,] world_bounds = new double[2, 3];

            _3D.STATE_group_get_bounding_box(0, world_bounds);

            // Row 1 minus row 0 gives the extent along the first two axes; the larger one sets the
            // scale.
            double width = world_bounds[1, 0] - world_bounds[0, 0];
            double depth = world_bounds[1, 1] - world_bounds[0, 1];
            double max_width = System.Math.Max(width, depth);
            // For example, an 80000 by 40000 world gives STEP 2.0, a view distance of 0.2, and a
            // collision distance of 20.
            STEP = max_width / 40000.0;  //make the step depend on the size of the world
            uint camera = _3D.STATE_camera_get_default_camera();
            _3D.STATE_camera_set_distance_from_eye(camera, STEP/10);  //default camera distance to view plane
            return true;
        }

        private void Form1_Load(object sender, EventArgs e)
        {
            load_world(@"..\..\..\..\worlds\flat_ground\flat_ground.wld");

            //register our OnIdle event
            m_idleEventHandler = new EventHandler(OnIdle);
            // Stored in a field so FormClosing can remove the same delegate.
            Application.Idle += m_idleEventHandler;
            System.Windows.Forms.MessageBox.Show("Use the arrow keys to move.\r\n\n" +
                              "keys A,Z while moving forward to ascend/descend\r\n\n" +
                              "Key Q to fly horizontally",
                              "Instructions", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
            ActiveControl = pictureBox_rendering_window;
        }

        private void Form1_FormClosing(object sender, FormClosingEventArgs e)
        {
            m_exiting = true;
            Application.Idle -= m_idleEventHandler;
        }

        private void OnIdle(object sender, System.EventArgs e)
        {
            //local variables
            System.IntPtr hdc;  // Handle to a device context.

            if (m_exiting) return;
            // Nothing is moved or drawn while the engine reports itself empty.
            if (_3D.STATE_engine_is_engine_empty() == 1) return;
            // Mono raises Idle inside a modal dialog's loop too; nothing here runs while one is open.
            foreach (Form form in Application.OpenForms) if (form.Modal) return;
            move_camera_according_to_keyboard_input();
            hdc = pictureBox_rendering_window.Handle;
   
            _3D.STATE_engine_render(hdc, 0);
        }


        /// <summary>
        /// Polls key states on every call rather than handling key events, so motion continues
        /// while a key is held.
        /// </summary>
        private void move_camera_according_to_keyboard_input()
        {
            //local variables
            double[] cur_pos = new Double[3];
            double[] dir = new Double[3];

            uint camera = _3D.STATE_camera_get_default_camera();

            _3D.STATE_camera_get_location1(camera, cur_pos);
            _3D.STATE_camera_get_direction1(camera, dir);
            // Scales dir in place, so it becomes this tick's displacement.
            Vector.mul_vec(dir, dir, STEP);
            bool moved = false;

            // A negative state counts as held; holding both movement keys adds and subtracts dir,
            // leaving the position unchanged but still setting moved.
            if (_3D.STATE_utilities_get_keyboard_key_state(38) < 0)
            {

                Vector.add_vec(cur_pos, dir);
                moved = true;
            }

            if (_3D.STATE_utilities_get_keyboard_key_state(40) < 0)
            {

                Vector.sub_vec(cur_pos, dir);
                moved = true;
            }
            // With collision on, the engine moves toward cur_pos, passing STEP*10 as the distance
            // argument; otherwise the camera is placed there directly.
            if (moved)
                if (checkBox_collision.Checked)
                    _3D.STATE_camera_move_with_collision_detection(camera, cur_pos, STEP * 10);
                else
                    _3D.STATE_camera_set_location1(camera, cur_pos);
            // Turning keys rotate about the world z axis.
            if (_3D.STATE_utilities_get_keyboard_key_state(37) < 0)
            {
                _3D.STATE_camera_rotate_z(camera, ANGLES, _3D.spaceFlags.WORLD_SPACE);
            }
            if (_3D.STATE_utilities_get_keyboard_key_state(39) < 0)
            {
                _3D.STATE_camera_rotate_z(camera, -ANGLES, _3D.spaceFlags.WORLD_SPACE);
            }
            // These two rotate about the camera's own y axis; the key checked last resets tilt to
            // 0.
            if (_3D.STATE_utilities_get_keyboard_key_state(65) < 0)
            {
                _3D.STATE_camera_rotate_y(camera, ANGLES, _3D.spaceFlags.CAMERA_SPACE);
            }
            if (_3D.STATE_utilities_get_keyboard_key_state(90) < 0)
            {

                _3D.STATE_camera_rotate_y(camera, -ANGLES, _3D.spaceFlags.CAMERA_SPACE);
            }
            if (_3D.STATE_utilities_get_keyboard_key_state(81) < 0)
            {
                _3D.STATE_camera_set_tilt(camera, 0.0);
            }
        }


    }
}
