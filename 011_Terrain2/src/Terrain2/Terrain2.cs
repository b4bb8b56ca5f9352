/*
 * A Windows form that loads a base world when it opens. A button then asks for an elevation file
 * and a satellite image, builds a terrain from them, places the default camera and can save the
 * result. After that it hooks Application.Idle, so every idle pass reads the keyboard, moves the
 * camera and renders into the picture box. Closing the form sets m_exiting and unhooks the idle
 * handler, so no render call runs on a closing window.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using State3D;
using Math3D;

namespace Terrain2
{
    public class Terrain2 : Form
    {
        /// <summary>
        /// ANGLES goes to the rotate calls and STEP scales the direction of each move; both apply
        /// once per idle pass while a key is held.
        /// </summary>
        double ANGLES = 5;
        double STEP = 3000.0;
        uint m_camera;  
        private PictureBox pictureBox_rendering_window;
        private Button button_create_terrain;
        private Button button_help;
        private CheckBox checkBox_save;
        private CheckBox checkBox_collision;
        /// <summary>
        /// Set only in FormClosing and checked first in OnIdle, so a pass already queued does
        /// nothing once closing has started.
        /// </summary>
        private bool m_exiting = false;
        private Button button_shapefile;
        /// <summary>
        /// The delegate is kept so the same instance can be removed later; removing it while it is
        /// still null has no effect.
        /// </summary>
        private EventHandler m_idleEventHandler;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.pictureBox_rendering_window = new System.Windows.Forms.PictureBox();
            this.button_create_terrain = new System.Windows.Forms.Button();
            this.button_help = new System.Windows.Forms.Button();
            this.checkBox_save = new System.Windows.Forms.CheckBox();
            this.checkBox_collision = new System.Windows.Forms.CheckBox();
            this.button_shapefile = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_rendering_window)).BeginInit();
            this.SuspendLayout();
            // 
            // pictureBox_rendering_window
            // 
            this.pictureBox_rendering_window.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.pictureBox_rendering_window.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.pictureBox_rendering_window.Location = new System.Drawing.Point(12, 30);
            this.pictureBox_rendering_window.Name = "pictureBox_rendering_window";
            this.pictureBox_rendering_window.Size = new System.Drawing.Size(426, 272);
            this.pictureBox_rendering_window.TabIndex = 1;
            this.pictureBox_rendering_window.TabStop = false;
            // 
            // button_create_terrain
            // 
            this.button_create_terrain.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.button_create_terrain.Location = new System.Drawing.Point(12, 321);
            this.button_create_terrain.Name = "button_create_terrain";
            this.button_create_terrain.Size = new System.Drawing.Size(102, 23);
            this.button_create_terrain.TabIndex = 2;
            this.button_create_terrain.Text = "Create Terrain";
            this.button_create_terrain.UseVisualStyleBackColor = true;
            this.button_create_terrain.Click += new System.EventHandler(this.button_create_terrain_Click);
            // 
            // button_help
            // 
            this.button_help.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.button_help.Location = new System.Drawing.Point(363, 321);
            this.button_help.Name = "button_help";
            this.button_help.Size = new System.Drawing.Size(75, 23);
            this.button_help.TabIndex = 3;
            this.button_help.Text = "Help";
            this.button_help.UseVisualStyleBackColor = true;
            this.button_help.Click += new System.EventHandler(this.button_help_Click);
            // 
            // checkBox_save
            // 
            this.checkBox_save.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.checkBox_save.AutoSize = true;
            this.checkBox_save.Checked = true;
            this.checkBox_save.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBox_save.Location = new System.Drawing.Point(131, 325);
            this.checkBox_save.Name = "checkBox_save";
            this.checkBox_save.Size = new System.Drawing.Size(82, 17);
            this.checkBox_save.TabIndex = 4;
            this.checkBox_save.Text = "Save World";
            this.checkBox_save.UseVisualStyleBackColor = true;
            // 
            // checkBox_collision
            // 
            this.checkBox_collision.AutoSize = true;
            this.checkBox_collision.Location = new System.Drawing.Point(12, 7);
            this.checkBox_collision.Name = "checkBox_collision";
            this.checkBox_collision.Size = new System.Drawing.Size(113, 17);
            this.checkBox_collision.TabIndex = 5;
            this.checkBox_collision.Text = "Collision Detection";
            this.checkBox_collision.UseVisualStyleBackColor = true;
            this.checkBox_collision.Visible = false;
            // 
            // button_shapefile
            // 
            this.button_shapefile.Location = new System.Drawing.Point(219, 321);
            this.button_shapefile.Name = "button_shapefile";
            this.button_shapefile.Size = new System.Drawing.Size(120, 23);
            this.button_shapefile.TabIndex = 6;
            this.button_shapefile.Text = "add shape file objects";
            this.button_shapefile.UseVisualStyleBackColor = true;
            this.button_shapefile.Visible = false;
            this.button_shapefile.Click += new System.EventHandler(this.button_shapefile_Click);
            // 
            // Terrain2
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(451, 356);
            this.Controls.Add(this.button_shapefile);
            this.Controls.Add(this.checkBox_collision);
            this.Controls.Add(this.checkBox_save);
            this.Controls.Add(this.button_help);
            this.Controls.Add(this.button_create_terrain);
            this.Controls.Add(this.pictureBox_rendering_window);
            this.Name = "Terrain2";
            this.Text = "Terrain2 - Creating a terrain using the built in functions";
            this.Load += new System.EventHandler(this.Terrain2_Load);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Terrain2_FormClosing);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_rendering_window)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #region Fields
        private System.ComponentModel.IContainer components = null;
        #endregion Fields

        public Terrain2()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The world path is relative to the working directory; on VR_ERROR a message is shown and
        /// false is returned before the camera handle is read.
        /// </summary>
        private bool intialize_3d_engine()
        {
            // load the world
            int world_loaded = StateApi.STATE_engine_load_world(@"..\..\..\..\worlds\flat_ground\flat_ground2.wld", "", "", 4);
            if (world_loaded == StateApi.Constants.VR_ERROR)
            {
                System.Windows.Forms.MessageBox.Show("failed loading world");
                return false;
            }
            m_camera = StateApi.STATE_camera_get_default_camera();
            return true;

        }


        private void Terrain2_Load(object sender, EventArgs e)
        {
            intialize_3d_engine();
          
        }
        private void Terrain2_FormClosing(object sender, FormClosingEventArgs e)
        {
            m_exiting = true;
            Application.Idle -= m_idleEventHandler;
        }

        /// <summary>
        /// One dialog is reused for both prompts, and cancelling either one returns before any
        /// folder is made or terrain is built.
        /// </summary>
        private void button_create_terrain_Click(object sender, EventArgs e)
        {
            OpenFileDialog elevOpenFileDialog= new OpenFileDialog();
            elevOpenFileDialog.Title = "Select the elevation data source";
            DialogResult result = elevOpenFileDialog.ShowDialog();
            if (result != System.Windows.Forms.DialogResult.OK)
                return;
            if (string.IsNullOrEmpty(elevOpenFileDialog.FileName))
                return;
            string elevationFileName = elevOpenFileDialog.FileName;

            elevOpenFileDialog.Title = "Select the Satellite image";
            result = elevOpenFileDialog.ShowDialog();
            if (result != System.Windows.Forms.DialogResult.OK)
                return;
            if (string.IsNullOrEmpty(elevOpenFileDialog.FileName))
                return;
            string satImage = elevOpenFileDialog.FileName;
            int rows; int columns; double altitude_per_cell;
            double[] nWLocation = new double[3];
            double[] SELocation = new double[3];

            // A relative folder, so it is created under the current working directory.
            string tempDirectoryStr = "Temp Files";
            if (!Directory.Exists(tempDirectoryStr))
                Directory.CreateDirectory(tempDirectoryStr);

            StateApi.STATE_engine_create_terrain2(elevationFileName, satImage, new double[3]{1000000,1000000,120000},0, 1024, 0, 30000,0,0,
                tempDirectoryStr, out rows, out columns, out altitude_per_cell, nWLocation, SELocation,
                @"..//..//..//..//Models//DEM//Haifa//hef_tif_8bit_50percent.tfw",null);

            // The default camera is fetched again after the terrain is built. Direction (1,1,-0.3)
            // looks diagonally across x and y and slightly down from the corner location.
            m_camera = StateApi.STATE_camera_get_default_camera();
            StateApi.STATE_camera_set_location(m_camera, -15000, -15000, 60000);
            StateApi.STATE_camera_set_direction(m_camera, 1, 1, -0.3);

            
            if (checkBox_save.Checked)
            {
                string saveDirectoryStr = "Save";
                if (!Directory.Exists(saveDirectoryStr))
                    Directory.CreateDirectory(saveDirectoryStr);
                string saveFileNameStr = saveDirectoryStr+"\\terrain"+".3dstate";
                StateApi.STATE_engine_save(saveFileNameStr, 0, 0);
                // GetFullPath resolves the relative save path against the working directory, so
                // the message shows where the file really went.
                string fullPathName = Path.GetFullPath(saveFileNameStr);
                 MessageBox.Show("The world was saved at: " + fullPathName, "The world was saved !", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            // Collision detection can only be switched on once a terrain exists.
            checkBox_collision.Visible = true;
            // The handler of an earlier terrain is taken off first, so one renders each frame.
            Application.Idle -= m_idleEventHandler;
            m_idleEventHandler = new EventHandler(OnIdle);
            Application.Idle += m_idleEventHandler;
            
        }
        /// <summary>
        /// The checks run in order, and each returns before any input or render call: closing, an
        /// empty engine (1), then an open modal form.
        /// </summary>
        private void OnIdle(object sender, EventArgs e)
        {
            if (m_exiting)
                return;
            if (1 == StateApi.STATE_engine_is_engine_empty())
                return;
            // Mono raises Idle inside a modal dialog's loop too; nothing here runs while one is open.
            foreach (Form form in Application.OpenForms) if (form.Modal) return;
            move_camera_according_to_keyboard_input();

            // The engine draws into the picture box's window handle, not into the form.
            IntPtr hwnd = pictureBox_rendering_window.Handle;
            StateApi.STATE_engine_render(hwnd, 0);
        }
    
        /// <summary>
        /// Position and direction are read from the engine on each pass. Because the direction is
        /// scaled by STEP, a unit direction (1,0,0) becomes (3000,0,0). Holding UP and DOWN
        /// together cancels to the old position, but step_taken is still true, so that position is
        /// written back anyway. With collision on, the move goes through
        /// STATE_camera_move_with_collision_detection with STEP * 10 (30000); otherwise the
        /// location is set directly. A key counts as pressed when its state is negative.
        /// </summary>
        private void move_camera_according_to_keyboard_input()
        {
            bool processedKey = false;
            double[] camera_position = new double[3];
            uint defaultCamera = StateApi.STATE_camera_get_default_camera();
            StateApi.STATE_camera_get_location1(defaultCamera, camera_position);

            double[] direction = new double[3];
            StateApi.STATE_camera_get_direction1(defaultCamera, direction);
            Vector.mul_vec(direction, direction, STEP);
            bool step_taken = false;
            if (StateApi.STATE_utilities_get_keyboard_key_state(38) < 0) //UP
            {
                Vector.add_vec(camera_position, direction);
                step_taken = true;
                processedKey = true;
            }
            if (StateApi.STATE_utilities_get_keyboard_key_state(40) < 0) //DOWN
            {
                Vector.sub_vec(camera_position, direction);
                step_taken = true;
                processedKey = true;
            }
            if (step_taken)
            {
                if (checkBox_collision.Checked)
                    StateApi.STATE_camera_move_with_collision_detection(defaultCamera, camera_position, STEP * 10);
                else
                    StateApi.STATE_camera_set_location1(defaultCamera, camera_position);
            }
            if (StateApi.STATE_utilities_get_keyboard_key_state(37) < 0) //LEFT
            {
                StateApi.STATE_camera_rotate_z(defaultCamera, ANGLES, 0);
                processedKey = true;
            }
            if (StateApi.STATE_utilities_get_keyboard_key_state(39) < 0) //RIGHT
            {
                StateApi.STATE_camera_rotate_z(defaultCamera, -ANGLES, 0);
                processedKey = true;
            }
            if (StateApi.STATE_utilities_get_keyboard_key_state(72) < 0) //H
                StateApi.STATE_camera_move(defaultCamera, 0, 0, 0, STEP);
            if (StateApi.STATE_utilities_get_keyboard_key_state(78) < 0) //N
                StateApi.STATE_camera_move(defaultCamera, 0, 0, 0, -STEP);
            if (StateApi.STATE_utilities_get_keyboard_key_state(65) < 0) //A
                StateApi.STATE_camera_rotate_y(defaultCamera, ANGLES, 2);
            if (StateApi.STATE_utilities_get_keyboard_key_state(90) < 0) //Z
                StateApi.STATE_camera_rotate_y(defaultCamera, -ANGLES, 2);
            if (StateApi.STATE_utilities_get_keyboard_key_state(81) < 0) //Q
                StateApi.STATE_camera_set_tilt(defaultCamera, 0);
            // Only the four arrow keys set processedKey, so only they move focus to the picture
            // box; H, N, A, Z and Q do not.
            if (processedKey)
            {
                this.ActiveControl = pictureBox_rendering_window;
            }
        }

        private void button_help_Click(object sender, EventArgs e)
        {
            string helpFilePath = @"..\..\..\..\Docs\terrain2_help.txt";
            // A missing or empty help file falls through to the fixed message below.
            string helpMessage = File.Exists(helpFilePath) ? File.ReadAllText(helpFilePath) : null;
            if (string.IsNullOrEmpty(helpMessage))
                helpMessage = "couldnt find help file terrain2_help.txt";
            MessageBox.Show(helpMessage, "Istructions", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
        }

        private void button_shapefile_Click(object sender, EventArgs e)
        {

            // The shapefile path is relative to the working directory; the button is created
            // hidden in InitializeComponent.
            StateApi.STATE_object_create_objects_from_shapefile_records(@"..\..\..\..\Models\DEM\GIS Samples\Haifa height\hifa_bld.shp",0,0,0,0,1000,null,null);
        }
    }
}
