/*
 * Runs a third-person 3D demo in a Windows Forms window. TrainYard2_Load loads a world, builds an
 * animated MD3 character from legs, torso, head and weapon, adds a muzzle-flash quad, a template
 * shred object, sounds and a crosshair layer, and then hooks OnIdle to Application.Idle. On each
 * idle pass, OnIdle places the camera, either behind the legs object or by the A/W/D/Z keys. It
 * then casts a ray from the model's mid-height along its facing to place the crosshair, fires on
 * Ctrl when that ray hits a polygon, moves and animates the model from the arrow keys, and renders
 * into the picture box. The engine handles kept in fields are created once during Load and used by
 * every later step, so the order of calls in Load matters.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace TrainYard2
{
    public class TrainYard2 : System.Windows.Forms.Form
    {
        private class sequence_item
        {
            public string name;
            public UInt32 seq_handle;

            public sequence_item(UInt32 handle, string seq_name)
            {
                name = seq_name;
                seq_handle = handle;
            }

            /// <summary>
            /// A null name falls back to the fixed text "no name", so a list showing these items
            /// never displays an empty entry.
            /// </summary>
            public override String ToString()
            {
                if (name == null)
                    return "no name";
                return name;
            }
        }


        private System.Windows.Forms.PictureBox pictureBox_rendering_window;
        private System.Windows.Forms.CheckBox checkBox_follow_model;
        private System.Windows.Forms.Label label_instructions;
        private System.Windows.Forms.ListBox listBox_skins;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.CheckBox checkBox_light;
        /// <summary>
        /// Set by TrainYard2_FormClosing and checked first in OnIdle, so no engine call runs after
        /// closing has begun.
        /// </summary>
        private bool m_exiting = false;
        /// <summary>
        /// Used as the step length for both the model and the free camera, and also scaled (times
        /// 10 and times 30) to form the last argument of the collision-detection moves.
        /// </summary>
        private double m_walking_step = 2; // each cycle
        /// <summary>
        /// Passed to the rotate calls for both the model (arrow keys) and the free camera (A/D
        /// keys) on every idle pass while a key is held.
        /// </summary>
        private double m_angles_to_turn = 2; // each cycle

        private EventHandler m_idleEventHandler;
        /// <summary>
        /// Four step sounds loaded from step1.wav to step4.wav; make_step_sound walks through them
        /// with m_step_sound_index.
        /// </summary>
        private UInt32[] m_step_sounds = new UInt32[4];
        /// <summary>
        /// Set by create_master_shred and reused by add_shooting_mark as the bitmap for wall
        /// patches, so create_master_shred must run before the first shot.
        /// </summary>
        private UInt32 m_shooting_mark_bmp;
        private UInt32 m_shooting_sound;
        private UInt32 m_fall_sound;
        private UInt32 m_hit_wall_sound;
        private UInt32 m_pain_sound;
        private UInt32 m_fire_effect_polygon_front;
        private UInt32 m_fire_effect_polygon_back;
        private UInt32 m_fire_animation;
        /// <summary>
        /// Disabled template object; create_a_shooting_shred makes a duplicate of it for every
        /// shot.
        /// </summary>
        private UInt32 m_master_shred; // the original shred
        /// <summary>
        /// Set by find_a_point_at_the_end_of_the_weapon to the weapon point with the lowest x, or
        /// left at 0 if the weapon has no points.
        /// </summary>
        private UInt32 m_weapon_edge_point;
        private Random m_rnd = new Random();

        private UInt32 m_body_obj;
        private UInt32 m_legs_obj;
        private UInt32 m_weapon_obj;
        private UInt32 m_head_obj;
        /// <summary>
        /// Height read from the legs object's dimensions plus 30. Half of it is used as the eye or
        /// aim height above the legs' location, and a tenth of it as the camera's side offset.
        /// </summary>
        private double m_model_height;

        private UInt32 m_camera;
        /// <summary>
        /// Collision probe: get_possible_location puts this camera at the model's position and
        /// moves it with collision detection to learn where the model may go, so the real camera is
        /// never disturbed.
        /// </summary>
        private UInt32 m_temp_camera;
        /// <summary>
        /// How far behind the model put_camera_behind_object places the camera; it also sets the
        /// crosshair depth in set_crosshair_location.
        /// </summary>
        private double m_camera_distance_from_object = 80;

        /// <summary>
        /// Stays 0 until the Light checkbox is first checked; checkBox_light_CheckedChanged creates
        /// the light lazily from that value.
        /// </summary>
        private UInt32 m_light;

        /// <summary>
        /// Indexed by listBox_skins.SelectedIndex, so the entries must stay in the same order and
        /// count as the list items "Skin 1" to "Skin 4".
        /// </summary>
        private string[] m_skin_files = new string[] { 
                                    @"..\..\..\..\models\human_character\skins\skin1.jpg",
                                    @"..\..\..\..\models\human_character\skins\skin2.jpg",
                                    @"..\..\..\..\models\human_character\skins\skin3.jpg",
                                    @"..\..\..\..\models\human_character\skins\skin4.jpg"
                                };

        /// <summary>
        /// Passed to the engine as the camera's distance from the eye in load_world, and divided
        /// into m_camera_distance_from_object to get the crosshair depth (80 / 0.1 * 1.3 = 1040).
        /// </summary>
        private double m_camera_projection_palne_distance = 0.1;
        private UInt32 m_crosshair_layer;

        /// <summary>
        /// Starts at the time the form is built, so add_shooting_mark places no mark during the
        /// first 0.3 seconds.
        /// </summary>
        private DateTime m_last_shooting = DateTime.Now;
        /// <summary>
        /// Starts at DateTime's default value, so the first step sound always plays at once.
        /// </summary>
        private DateTime m_last_time_we_made_a_step_sound;
        /// <summary>
        /// Always kept in 0..3 by the wrap-around in make_step_sound.
        /// </summary>
        private int m_step_sound_index = 0;

        public TrainYard2()
        {
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);            
        }

        private void InitializeComponent()
        {
            this.pictureBox_rendering_window = new System.Windows.Forms.PictureBox();
            this.checkBox_follow_model = new System.Windows.Forms.CheckBox();
            this.label_instructions = new System.Windows.Forms.Label();
            this.listBox_skins = new System.Windows.Forms.ListBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.checkBox_light = new System.Windows.Forms.CheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_rendering_window)).BeginInit();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // pictureBox_rendering_window
            // 
            this.pictureBox_rendering_window.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pictureBox_rendering_window.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.pictureBox_rendering_window.Location = new System.Drawing.Point(22, 24);
            this.pictureBox_rendering_window.Name = "pictureBox_rendering_window";
            this.pictureBox_rendering_window.Size = new System.Drawing.Size(643, 462);
            this.pictureBox_rendering_window.TabIndex = 1;
            this.pictureBox_rendering_window.TabStop = false;
            // 
            // checkBox_follow_model
            // 
            this.checkBox_follow_model.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.checkBox_follow_model.AutoSize = true;
            this.checkBox_follow_model.Checked = true;
            this.checkBox_follow_model.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBox_follow_model.Location = new System.Drawing.Point(686, 24);
            this.checkBox_follow_model.Name = "checkBox_follow_model";
            this.checkBox_follow_model.Size = new System.Drawing.Size(128, 17);
            this.checkBox_follow_model.TabIndex = 2;
            this.checkBox_follow_model.Text = "Camera follows model";
            this.checkBox_follow_model.UseVisualStyleBackColor = true;
            this.checkBox_follow_model.CheckedChanged += new System.EventHandler(this.checkBox_follow_model_CheckedChanged);
            // 
            // label_instructions
            // 
            this.label_instructions.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label_instructions.AutoSize = true;
            this.label_instructions.Location = new System.Drawing.Point(686, 48);
            this.label_instructions.Name = "label_instructions";
            this.label_instructions.Size = new System.Drawing.Size(117, 26);
            this.label_instructions.TabIndex = 3;
            this.label_instructions.Text = "Use the A,W,D,Z keys \r\nto move the camera";
            this.label_instructions.Visible = false;
            // 
            // listBox_skins
            // 
            this.listBox_skins.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.listBox_skins.FormattingEnabled = true;
            this.listBox_skins.Items.AddRange(new object[] {
            "Skin 1",
            "Skin 2",
            "Skin 3",
            "Skin 4"});
            this.listBox_skins.Location = new System.Drawing.Point(6, 30);
            this.listBox_skins.Name = "listBox_skins";
            this.listBox_skins.Size = new System.Drawing.Size(100, 56);
            this.listBox_skins.TabIndex = 33;
            this.listBox_skins.TabStop = false;
            this.listBox_skins.SelectedIndexChanged += new System.EventHandler(this.listBox_skins_SelectedIndexChanged);
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox1.Controls.Add(this.listBox_skins);
            this.groupBox1.Location = new System.Drawing.Point(681, 159);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(112, 102);
            this.groupBox1.TabIndex = 35;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Select Skin";
            // 
            // checkBox_light
            // 
            this.checkBox_light.AutoSize = true;
            this.checkBox_light.Location = new System.Drawing.Point(686, 112);
            this.checkBox_light.Name = "checkBox_light";
            this.checkBox_light.Size = new System.Drawing.Size(49, 17);
            this.checkBox_light.TabIndex = 36;
            this.checkBox_light.Text = "Light";
            this.checkBox_light.UseVisualStyleBackColor = true;
            this.checkBox_light.CheckedChanged += new System.EventHandler(this.checkBox_light_CheckedChanged);
            // 
            // TrainYard2
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(830, 500);
            this.Controls.Add(this.checkBox_light);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.label_instructions);
            this.Controls.Add(this.checkBox_follow_model);
            this.Controls.Add(this.pictureBox_rendering_window);
            this.Name = "TrainYard2";
            this.Text = "TrainYard2 - Adding 3D Animation";
            this.Load += new System.EventHandler(this.TrainYard2_Load);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.TrainYard2_FormClosing);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_rendering_window)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Handled before the process ends so that an Idle event arriving late finds m_exiting set
        /// and touches no engine object.
        /// </summary>
        private void TrainYard2_FormClosing(object sender,
                                            System.Windows.Forms.FormClosingEventArgs e)
        {
            // signal that we are exiting.
            // this is done because the idle event can
            // be active between m_idleEventHandler removeal and
            // process end.
            m_exiting = true;

            // This line removes OnIdle from the Idle event
            Application.Idle -= m_idleEventHandler;
        }

        /// <summary>
        /// The order of these steps is required: the world must exist before the camera is fetched,
        /// the model must load before the fire effect (which reads the weapon's points) and before
        /// the sounds (which attach to the legs object), and the idle handler is added only after
        /// every handle it uses has been set.
        /// </summary>
        private void TrainYard2_Load(object sender, System.EventArgs e)
        {
            // Load world
            load_world(@"..\..\..\..\worlds\TrainYard\TrainYard.3dstate");

            // set the background color to be brownish
            _3dstate._3D.STATE_engine_set_background_color(135, 90, 60);

            // create the model
            load_model();

            // Needs m_weapon_obj from load_model, because the flash quad is placed at the weapon
            // tip and added to the weapon object.
            create_the_weapon_fire_effect();

            // Also loads m_shooting_mark_bmp, which add_shooting_mark needs once shooting starts.
            m_master_shred = create_master_shred();

            //load sounds
            load_sounds();

            // Used only as the collision probe in get_possible_location.
            m_temp_camera = _3dstate._3D.STATE_camera_create("test collision");

            // create the crosshair layer
            UInt32 crosshair_bitmap = _3dstate._3D.STATE_bitmap_load(@"..\..\..\..\worlds\TrainYard\extra_bitmaps\crosshair",
                    0);
            // The layer starts as the box from 45 to 55 in both directions, which is 10 units wide
            // as in the ±5 shape that set_crosshair_location later gives it; the last argument is
            // passed through unchanged.
            m_crosshair_layer = _3dstate._3D.STATE_layer_create(45.0, 45.0, 55.0, 55.0, crosshair_bitmap, 
                                                68);

            // This is used to call the OnIdle function when 
            // there are no system events to process
            m_idleEventHandler = new EventHandler(OnIdle);
            Application.Idle += m_idleEventHandler;
            
            // The form is already loaded but the idle handler is already attached; OnIdle returns
            // early while this modal box is open.
            MessageBox.Show("Use the arrow keys to move.\r\n\n" +
                            "Press the Ctrl key to shoot " +
                            "(makes a mark)\r\n\r\n" +
                            "Click with the mouse on the 3D window to " +
                            "put a shooting mark\r\n\r\n" +
                            "This demo demonstrates how to use the mouse " +
                            "to interact with the 3D world " +
                            "and how to get the polygon and " +
                            "location for a specific point on the 2D window ", "Instructions",
                            MessageBoxButtons.OK, MessageBoxIcon.Asterisk);

            // Focus goes to the picture box so that key presses are not taken by the checkbox or
            // the list box.
            ActiveControl = pictureBox_rendering_window;
        }


        private bool load_world(string world_file_name)
        {
            // Any nonzero return is treated as failure; the empty strings and 0 are passed
            // straight to the engine.
            Int32 ret = _3dstate._3D.STATE_engine_load_world(world_file_name, "", "", 0);

            if (ret != 0)
            {
                // On failure m_camera is never set and the method returns false; TrainYard2_Load
                // does not look at this value.
                MessageBox.Show("Failed to load world", "Failed to load world", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return false;
            }

            // The default camera becomes m_camera, which every camera move and render call uses
            // from here on.
            m_camera = _3dstate._3D.STATE_camera_get_default_camera();
            _3dstate._3D.STATE_camera_set_distance_from_eye(m_camera, m_camera_projection_palne_distance);

            return true;
        }

        /// <summary>
        /// Step, fall, wall and pain sounds are attached to m_legs_obj, so this must run after
        /// load_model; the shooting sound is loaded with 0 in that argument.
        /// </summary>
        private void load_sounds()
        {
            // load the sounds...
            m_shooting_sound = _3dstate._3D.STATE_sound_load(@"..\..\..\..\sound\shoot.wav", 0, 1);

            _3dstate._3D.STATE_sound_set_volume(m_shooting_sound, 1000);

            // Builds the file names step1.wav to step4.wav from the array length; i + 1 gives
            // names that start at 1.
            for (int i = 0; i < m_step_sounds.Length; ++i)
            {
                m_step_sounds[i] = _3dstate._3D.STATE_sound_load(@"..\..\..\..\sound\step" + (i + 1).ToString() + ".wav", m_legs_obj, 1);
                _3dstate._3D.STATE_sound_set_volume(m_step_sounds[i], 700);
            }
            m_fall_sound = _3dstate._3D.STATE_sound_load(@"..\..\..\..\sound\fall1.wav", m_legs_obj, 1);
            m_hit_wall_sound = _3dstate._3D.STATE_sound_load(@"..\..\..\..\sound\hit_wall.wav", m_legs_obj, 1);
            _3dstate._3D.STATE_sound_set_volume(m_hit_wall_sound, 700);
            m_pain_sound = _3dstate._3D.STATE_sound_load(@"..\..\..\..\sound\pain1.wav", m_legs_obj, 1);
        }

        /// <summary>
        /// Called only when the aiming ray hit a polygon. Like the other key checks here, a
        /// negative key state means the key is held, so when Ctrl is not held the flash is hidden
        /// and nothing else happens.
        /// </summary>
        private void check_shooting(double[] hitting_point, UInt32 polygon_hit, UInt32 obj_hit)
        {
            if (_3dstate._3D.STATE_utilities_get_keyboard_key_state((int)System.Windows.Forms.Keys.ControlKey) >= 0)
            {
                _3dstate._3D.STATE_polygon_disable(m_fire_effect_polygon_front);
                _3dstate._3D.STATE_polygon_disable(m_fire_effect_polygon_back);
                return;
            }

            // add_shooting_mark has to come before create_a_shooting_shred, because the shred code
            // shifts hitting_point in place and the mark would otherwise land off the surface.
            add_shooting_mark(hitting_point, polygon_hit);
            play_shooting_sound();
            create_a_shooting_shred(hitting_point, polygon_hit, obj_hit);

            // The crosshair is hidden while firing; set_crosshair_location enables it again on the
            // next pass when the ray hits something.
            _3dstate._3D.STATE_polygon_disable(m_crosshair_layer);
            _3dstate._3D.STATE_polygon_enable(m_fire_effect_polygon_front);
            _3dstate._3D.STATE_polygon_enable(m_fire_effect_polygon_back);
        }

        /// <summary>
        /// Runs whenever the message queue is empty, so it acts as the frame loop. The steps run in
        /// this order on each pass: camera, aim, shoot, move, render.
        /// </summary>
        private void OnIdle(Object sender, System.EventArgs e)
        {
            // If we are exiting, the just exit
            if (m_exiting == true)
                return;

            // Skips the frame while the engine reports it is empty, for example before the world
            // has loaded.
            if (_3dstate._3D.STATE_engine_is_engine_empty() == 1)
                return;
            // Mono raises Idle inside a modal dialog's loop too; nothing here runs while one is open.
            foreach (Form form in Application.OpenForms) if (form.Modal) return;

            // When the checkbox is cleared, A/W/D/Z drive the free camera instead; the arrow keys
            // still move the model either way.
            if (checkBox_follow_model.Checked == true)
                put_camera_behind_object(m_legs_obj);
            else
                move_camera_according_to_keyboard_input();

            UInt32 object_aimed;
            double[] hitting_point = new double[3];
            UInt32 polygon_hit;
            // Fills hitting_point and object_aimed and returns the polygon hit, or 0 if the ray
            // hit nothing.
            polygon_hit = set_crosshair_location(hitting_point, out object_aimed);

            // Shooting is only checked when the aiming ray hit a polygon, so firing into empty
            // space does nothing but put out the muzzle flash.
            if (polygon_hit != 0)
                check_shooting(hitting_point, polygon_hit, object_aimed);
            else
            {
                _3dstate._3D.STATE_polygon_disable(m_fire_effect_polygon_front);
                _3dstate._3D.STATE_polygon_disable(m_fire_effect_polygon_back);
            }

            // Movement comes after aiming, so the crosshair always reflects where the model faced
            // at the start of the frame.
            move_object_according_to_keyboard_input();
            IntPtr hWnd = pictureBox_rendering_window.Handle;
            // The picture box's native handle is passed each frame as the target window for
            // rendering.
            _3dstate._3D.STATE_engine_render(hWnd, m_camera);
        }

        /// <summary>
        /// Builds the aiming ray by moving the legs object a million units along its own axis,
        /// reading that far location, and moving it back. The object ends where it started, and
        /// from/to form a segment from mid-body along the facing.
        /// </summary>
        private UInt32 set_crosshair_location(double[] hitting_point, out UInt32 object_aimed)
        {
            object_aimed = 0;
            UInt32 object_to_match = m_legs_obj;
            double[] from = new double[3], to = new double[3];
            _3dstate._3D.STATE_object_get_location1(object_to_match, from);
            from[2] += m_model_height / 2;

            _3dstate._3D.STATE_object_move(object_to_match, 1, -1000000.0, 0, 0);

            _3dstate._3D.STATE_object_get_location1(object_to_match, to);
            to[2] += m_model_height / 2;

            _3dstate._3D.STATE_object_move(object_to_match, 1, 1000000.0, 0, 0);

            UInt32 polygon_hit;
            // Asks the engine whether a move from the model to the far point is possible; the
            // first polygon in the way, the point where it stops and the object hit come back
            // through the out parameters.
            _3dstate._3D.STATE_engine_is_movement_possible(from, to, out polygon_hit, hitting_point, out object_aimed);

            // Nothing in the way: the crosshair is hidden and 0 tells OnIdle not to shoot.
            if (polygon_hit == 0)
            {
                _3dstate._3D.STATE_polygon_disable(m_crosshair_layer);
                return 0;
            }

            _3dstate._3D.STATE_polygon_enable(m_crosshair_layer);

            Int32[] screen_point = new Int32[2];
            Int32 ret = _3dstate._3D.STATE_engine_3D_point_to_2D(hitting_point, screen_point);

            // A nonzero return means the point could not be projected to the window; the crosshair
            // is hidden, but the polygon is still returned so shooting works.
            if (ret != 0)
            {
                _3dstate._3D.STATE_polygon_disable(m_crosshair_layer);
                return polygon_hit;
            }

            double rendering_window_width = _3dstate._3D.STATE_engine_get_rendering_window_width();
            double rendering_window_height = _3dstate._3D.STATE_engine_get_rendering_window_height();
            // Converts the pixel position to a percent of the window, e.g. x 320 in a 640-wide
            // window gives 50. Only the upper end is clamped at 100.
            double x_percent = Math.Round((screen_point[0] * 100.0) / rendering_window_width);
            double y_percent = Math.Round((screen_point[1] * 100.0) / rendering_window_height);

            if (x_percent > 100)
                x_percent = 100;

            if (y_percent > 100)
                y_percent = 100;

            // set crosshair
            double[] from2, to2;
            // A 10-unit-wide segment centred on the hit point, e.g. from 45 to 55 when x_percent
            // is 50. The third value is the depth, 80 / 0.1 * 1.3 = 1040 with the default fields.
            from2 = new double[] { x_percent - 5, y_percent, m_camera_distance_from_object / m_camera_projection_palne_distance * 1.3 };
            to2 = new double[] { x_percent + 5, y_percent, m_camera_distance_from_object / m_camera_projection_palne_distance * 1.3 };
            _3dstate._3D.STATE_layer_set_shape(m_crosshair_layer, from2, to2, 10.0, 10.0);
            return polygon_hit;
        }

        /// <summary>
        /// Lets the engine work out the target spot by moving the camera a raw step, records where
        /// it ended, puts it back, and then moves it to that spot with collision detection so that
        /// walls stop it.
        /// </summary>
        private void move_camera(double step)
        {
            double[] original_pos = new double[3];
            _3dstate._3D.STATE_camera_get_location1(m_camera, original_pos);

            _3dstate._3D.STATE_camera_move(m_camera, 2, step, 0, 0);

            double[] new_pos = new double[3];
            _3dstate._3D.STATE_camera_get_location1(m_camera, new_pos);
            _3dstate._3D.STATE_camera_set_location1(m_camera, original_pos);

            _3dstate._3D.STATE_camera_move_with_collision_detection(m_camera, new_pos, m_walking_step * 10);
        }

        private void move_camera_according_to_keyboard_input()
        {
            // A negative key state means the key is down; A and D turn the camera, W moves it by a
            // negative step, Z by a positive one, the same sign rule as the Up and Down keys for
            // the model.
            if (_3dstate._3D.STATE_utilities_get_keyboard_key_state((int)System.Windows.Forms.Keys.A) < 0)
                _3dstate._3D.STATE_camera_rotate_z(m_camera, m_angles_to_turn, 0);

            if (_3dstate._3D.STATE_utilities_get_keyboard_key_state((int)System.Windows.Forms.Keys.D) < 0)
                _3dstate._3D.STATE_camera_rotate_z(m_camera, -m_angles_to_turn, 0);

            if (_3dstate._3D.STATE_utilities_get_keyboard_key_state((int)System.Windows.Forms.Keys.W) < 0)
                move_camera(-m_walking_step);

            if (_3dstate._3D.STATE_utilities_get_keyboard_key_state((int)System.Windows.Forms.Keys.Z) < 0)
                move_camera(m_walking_step);
        }

        private void get_possible_location(double[] current_location, double[] wanted_location, double[] possible_location)
        {
            // Make sure our temporary camera has the same location as our model
            _3dstate._3D.STATE_camera_set_location1(m_temp_camera, current_location);

            // Ask our temporary camera to coliision-detect move it to the final location
            int ret = _3dstate._3D.STATE_camera_move_with_collision_detection(m_temp_camera, wanted_location, m_walking_step * 30);

            // Get the possible location
            _3dstate._3D.STATE_camera_get_location1(m_temp_camera, possible_location);
        }

        /// <summary>
        /// Raises the legs by half the model height first, so the collision probe travels at body
        /// height instead of along the floor.
        /// </summary>
        private void move_object(double step)
        {
            _3dstate._3D.STATE_object_move(m_legs_obj, 1, 0, 0, m_model_height / 2.0);

            // find the position where the model should be (if there were no collisions) 
            double[] wanted_location = new double[3];
            _3dstate._3D.STATE_object_get_location1(m_legs_obj, wanted_location);

            // Move model in step size
            _3dstate._3D.STATE_object_move(m_legs_obj, 1, step, 0, 0);

            // Get the location after moving (before collision dtection)
            double[] location_after_stepping = new double[3];
            _3dstate._3D.STATE_object_get_location1(m_legs_obj, location_after_stepping);

            // Ask the engine where we should be after collision dtecion
            double[] possible_location = new double[3];
            // The probe starts at the raised location from before the step and aims at the
            // location after it, so the engine checks the whole stepping path.
            get_possible_location(wanted_location, location_after_stepping, possible_location);

            // should we make a hit wall sound
            if (Math3D.Vector.is_equal(possible_location, location_after_stepping, step * 0.8) == false)
                play_hit_wall_sound();

            // our model should now get the new location we found
            _3dstate._3D.STATE_object_set_location1(m_legs_obj, possible_location);

            // Move down a bit so the model would be on the floor
            Math3D.Vector.copy(wanted_location, possible_location);
            double height_above_ground, height_bellow_ground;
            _3dstate._3D.STATE_object_get_bottom_height_above_ground(m_legs_obj, 60, 1, out height_above_ground, out height_bellow_ground);
            // Leaves a 5-unit gap: if the engine reports 35 units above ground, the model moves
            // down 30; at 5 or less it is not moved.
            height_above_ground = height_above_ground - 5;
            if (height_above_ground > 0)
                _3dstate._3D.STATE_object_move(m_legs_obj, 0, 0, 0, -height_above_ground);
        }

        /// <summary>
        /// Turning and moving are tested on their own, so Left/Right can be combined with Up or
        /// Down. Up takes priority over Down, and with neither held the legs go back to the LANDB
        /// sequence.
        /// </summary>
        private void move_object_according_to_keyboard_input()
        {
            if (_3dstate._3D.STATE_utilities_get_keyboard_key_state((int)System.Windows.Forms.Keys.Left) < 0)
            {
                _3dstate._3D.STATE_object_rotate_z(m_legs_obj, m_angles_to_turn, 0);
                ActiveControl = pictureBox_rendering_window;
            }

            if (_3dstate._3D.STATE_utilities_get_keyboard_key_state((int)System.Windows.Forms.Keys.Right) < 0)
            {
                _3dstate._3D.STATE_object_rotate_z(m_legs_obj, -m_angles_to_turn, 0);
                ActiveControl = pictureBox_rendering_window;
            }

            if (_3dstate._3D.STATE_utilities_get_keyboard_key_state((int)System.Windows.Forms.Keys.Up) < 0)
            {
                // Forward uses a negative step, the same sign as the free camera's W key, and the
                // step sound index goes up.
                set_animation_sequence(m_legs_obj, @"WALK", false);
                move_object(-m_walking_step);
                make_step_sound(1);
                ActiveControl = pictureBox_rendering_window;
            }
            else if (_3dstate._3D.STATE_utilities_get_keyboard_key_state((int)System.Windows.Forms.Keys.Down) < 0)
            {
                // Backward plays the same WALK sequence in reverse and counts the step sounds
                // down.
                set_animation_sequence(m_legs_obj, @"WALK", true);
                move_object(m_walking_step);
                make_step_sound(-1);
                ActiveControl = pictureBox_rendering_window;
            }
            else
                set_animation_sequence(m_legs_obj, @"LANDB", false);
        }

        /// <summary>
        /// Puts the camera m_camera_distance_from_object behind the object along its direction
        /// vector, at half the model height and shifted sideways by a tenth of the height, then
        /// points it back at that spot.
        /// </summary>
        private void put_camera_behind_object(UInt32 /* group_handle or object handle */ obj)
        {
            // get object's location
            double[] object_location = new double[3];
            _3dstate._3D.STATE_object_get_location1(obj, object_location);

            // rise it a bit up
            object_location[2] += m_model_height / 2;

            // slightly change object location
            object_location[0] = object_location[0] + m_model_height / 10;
            object_location[1] = object_location[1] + m_model_height / 10;

            double[] camera_location = Math3D.Vector.copy(object_location);

            // get object's direction
            double[] object_direction = new double[3];
            _3dstate._3D.STATE_object_get_direction1(obj, object_direction);

            // make it m_camera_distance_from_object long
            Math3D.Vector.mul_vec(object_direction, -m_camera_distance_from_object);

            // move camera_location in the direction of object_direction
            Math3D.Vector.add_vec(camera_location, object_direction);

            UInt32 polygon_hit;
            UInt32 object_hit;
            double[] stopped_at = new double[3];
            // Checks the straight line from the model to the wanted camera position, so walls
            // between them are found.
            Int32 ret = _3dstate._3D.STATE_engine_is_movement_possible(object_location, camera_location, out polygon_hit, stopped_at, out object_hit);

            // A return of 1 is treated as a clear path, and the camera goes to the full distance.
            if (ret == 1)
                _3dstate._3D.STATE_camera_set_location1(m_camera, camera_location);
            else
            {
                // When blocked, the camera is placed 80% of the way from the model to the hit
                // point, e.g. 40 units out when the wall is 50 units away, so it stays in front of
                // the wall.
                Math3D.Vector.sub_vec(stopped_at, object_location);
                Math3D.Vector.mul_vec(stopped_at, 0.8);
                Math3D.Vector.add_vec(stopped_at, object_location);
                _3dstate._3D.STATE_camera_set_location1(m_camera, stopped_at);
            }

            _3dstate._3D.STATE_camera_point_at(m_camera, object_location[0], object_location[1], object_location[2]);
        }

        private void set_light_location()
        {
            double[] legs_location = new double[3];
            _3dstate._3D.STATE_object_get_location1(m_legs_obj, legs_location);
            double[] light_location = new double[3];
            _3dstate._3D.STATE_object_move(m_legs_obj, 1, 100, 0, 0);
            _3dstate._3D.STATE_object_get_location1(m_legs_obj, light_location);
            _3dstate._3D.STATE_object_set_location1(m_legs_obj, legs_location);
            _3dstate._3D.STATE_light2_set_location(m_light, light_location);
        }

        /// <summary>
        /// Called only once, the first time the Light checkbox is checked, since the caller tests
        /// m_light for 0.
        /// </summary>
        private void create_light()
        {
            m_light = _3dstate._3D.STATE_light2_create_default_light("light_model");

            _3dstate._3D.STATE_light2_set_ambient_color(m_light, new double[3] { 512, 512, 512 });
        }

        private void add_some_ight_to_the_model2()
        {
            UInt32[] objs = new UInt32[] { m_legs_obj, m_body_obj, m_head_obj, m_weapon_obj };
            byte[] intensity = new byte[] { 128, 128, 128 };

            foreach (UInt32 obj in objs)
                _3dstate._3D.STATE_object_set_light(obj, intensity);
        }

        /// <summary>
        /// Head and weapon get no cfg file, so they load as plain objects and
        /// set_animation_sequence gives 0 for them; only the legs and torso are animated.
        /// </summary>
        private void load_model()
        {
            // legs
            m_legs_obj = load_object(@"..\..\..\..\models\human_character\Lower.md3",
                            @"..\..\..\..\models\human_character\skins\skin1.jpg",
                        @"..\..\..\..\models\human_character\animation.cfg", "LEGS_");

            // body
            m_body_obj = load_object(@"..\..\..\..\models\human_character\Upper.md3",
                                    @"..\..\..\..\models\human_character\skins\skin1.jpg",
                        @"..\..\..\..\models\human_character\animation.cfg", "TORSO_");
            // head
            m_head_obj = load_object(@"..\..\..\..\models\human_character\Head.md3",
                                    @"..\..\..\..\models\human_character\skins\skin1.jpg", null, null);
            //weapon

            m_weapon_obj = load_object(@"..\..\..\..\models\human_character\railgun.md3", null, null, null);

            // arrange model objects in dependencies
            double dummy;
            // Only the third out value, the height, is kept; the other two both go into dummy.
            _3dstate._3D.STATE_object_get_dimensions(m_legs_obj, out dummy, out dummy, out m_model_height);

            // we want the model some room above it
            m_model_height += 30;

            // make sure legs model is really on the floor 
            // (vehicle models or CEL models may hang above the floor)
            _3dstate._3D.STATE_object_drop_down_fast(m_legs_obj, m_model_height, 1, 0);

            // connect body to the legs
            _3dstate._3D.STATE_object_md3_connect_models_automatic(m_legs_obj, m_body_obj);

            // connect head to the body
            _3dstate._3D.STATE_object_md3_connect_models_automatic(m_body_obj, m_head_obj);

            // connect weapon to the body
            _3dstate._3D.STATE_object_md3_connect_models_automatic(m_body_obj, m_weapon_obj);

            // set the animation squences for body and legs
            set_animation_sequence(m_legs_obj, @"LANDB", false);
            set_animation_sequence(m_body_obj, @"STAND", false);

            // All four parts are made non-collisional; the aiming ray and the camera check both
            // start inside the model.
            _3dstate._3D.STATE_object_make_non_collisional(m_legs_obj);
            _3dstate._3D.STATE_object_make_non_collisional(m_body_obj);
            _3dstate._3D.STATE_object_make_non_collisional(m_head_obj);
            _3dstate._3D.STATE_object_make_non_collisional(m_weapon_obj);

            // update all points to point to the right direction
            _3dstate._3D.STATE_group_calculate_points_normals(0);
        }

        /// <summary>
        /// Returns 0 when the object has no animation control or no sequence of that name, and
        /// otherwise the sequence handle. It is called every frame with the same names, so it must
        /// be cheap to repeat.
        /// </summary>
        private UInt32 set_animation_sequence(UInt32 /*legs or body object*/ obj,
                                    string /* animation sequence name */ sequence_name,
                                    bool play_backwards)
        {
            // get the needed model animation control struct
            UInt32 animation_control = _3dstate._3D.STATE_object_get_3D_animation(obj);

            // make sure the model is expecting a animation squevce
            if (animation_control == 0)
                return 0;

            // get sequence for legs
            UInt32 animation_sequence = _3dstate._3D.STATE_3D_sequence_get_using_name(animation_control, sequence_name);

            // make sure such animation sequence exists
            if (animation_sequence == 0)
                return 0;

            // set sequence to the legs object
            _3dstate._3D.STATE_object_set_3D_sequence(obj, animation_sequence, 0);

            // should animation be played backwards?
            _3dstate._3D.STATE_3D_sequence_backwards_play(animation_sequence, play_backwards);

            // The backwards flag is set on the sequence itself, so playing it in reverse for Down
            // also changes it for any later use of that sequence.
            return animation_sequence;
        }

        private UInt32 load_object(string /* const char* */ file_name,
                                 string /* const char* */ bmp_file,
                                 string /* const char* */ cfg_file,
                                 string /* const char* */ token)
        {
            // An object with a cfg file is loaded as an MD3 model keyed by the token prefix
            // ("LEGS_" or "TORSO_"); anything else goes through the plain file loader.
            UInt32 obj;

            if (String.IsNullOrEmpty(cfg_file) == false)
            {
                // md3 model require cfg file and a token as the key for its animation
                obj = _3dstate._3D.STATE_object_md3_create_from_file(file_name, cfg_file, token);
            }

            else
                obj = _3dstate._3D.STATE_object_create_from_file(file_name);

            /* if the object was not loaded */
            if (obj == 0)
                return 0;

            // if there is no bitmap to load, return the obj
            if (String.IsNullOrEmpty(bmp_file))
                return obj;

            // load skin_1 and update the material with the skin
            UInt32 bmp_skin = _3dstate._3D.STATE_bitmap_load(bmp_file, -1);

            // A skin that fails to load still leaves the object usable; it is returned without a
            // bitmap.
            if (bmp_skin == 0)
                return obj;

            _3dstate._3D.STATE_object_set_bitmap(obj, bmp_skin, 0);
          
            return obj;
        }

        /// <summary>
        /// The instruction label lists the A/W/D/Z keys, so it is shown only while the free camera
        /// is in use.
        /// </summary>
        private void checkBox_follow_model_CheckedChanged(object sender, EventArgs e)
        {
            if (checkBox_follow_model.Checked == true)
                label_instructions.Visible = false;
            else
                label_instructions.Visible = true;
        }

        /// <summary>
        /// Reskins the legs, torso and head with one bitmap and leaves the weapon unchanged; a
        /// bitmap that fails to load leaves the current skin in place.
        /// </summary>
        private void listBox_skins_SelectedIndexChanged(object sender, EventArgs e)
        {
            Int32 skin_selected = listBox_skins.SelectedIndex;
            string file_name = m_skin_files[skin_selected];

            UInt32 skin = _3dstate._3D.STATE_bitmap_load(file_name, -1);

            if (skin == 0)
                return;

            _3dstate._3D.STATE_object_set_bitmap(m_legs_obj, skin, 0);

            _3dstate._3D.STATE_object_set_bitmap(m_body_obj, skin, 0);

            _3dstate._3D.STATE_object_set_bitmap(m_head_obj, skin, 0);

            // Gives focus back to the render window so that the arrow keys do not move the list
            // selection.
            ActiveControl = pictureBox_rendering_window;
        }

        /// <summary>
        /// A three-frame flash animation with each frame given a time of 1; it is assigned to the
        /// front flash quad, and the back quad is duplicated from that quad.
        /// </summary>
        private void create_fire_animation()
        {
            m_fire_animation = _3dstate._3D.STATE_animation_create("shoot");
            UInt32 bmp1, bmp2, bmp3;
            bmp1 = _3dstate._3D.STATE_bitmap_load(@"../../../../Models/human_character/bitmaps/Mflash2.bmp", -1);
            bmp2 = _3dstate._3D.STATE_bitmap_load(@"../../../../Models/human_character/bitmaps/Mflash3.bmp", -1);
            bmp3 = _3dstate._3D.STATE_bitmap_load(@"../../../../Models/human_character/bitmaps/Mflash4.bmp", -1);
            _3dstate._3D.STATE_animation_add_bitmap(m_fire_animation, 1, bmp1, -1);
            _3dstate._3D.STATE_animation_add_bitmap(m_fire_animation, 1, bmp2, -1);
            _3dstate._3D.STATE_animation_add_bitmap(m_fire_animation, 1, bmp3, -1);
            UInt32[] times = new UInt32[3] {1, 1, 1};

            _3dstate._3D.STATE_animation_set_times(m_fire_animation, times, 3);
        }

        private void find_a_point_at_the_end_of_the_weapon(double[] result, out UInt32 edge_point)
        {
            // If the weapon has no polygons or points, result stays at the origin and edge_point
            // stays 0.
            edge_point = 0;
            // The weapon tip is taken to be the point with the lowest x among all its polygons.
            double min_x = 999999999;
            result[0] = result[1] = result[2] = 0;

            // Visits every point of every polygon. The strict < keeps the first point found when
            // several share the lowest x.
            for (UInt32 poly = _3dstate._3D.STATE_object_get_first_polygon(m_weapon_obj);
                poly != 0;
                poly = _3dstate._3D.STATE_object_get_next_polygon(m_weapon_obj, poly))
            {
                for (UInt32 point = _3dstate._3D.STATE_polygon_get_first_point(poly);
                    point != 0;
                    point = _3dstate._3D.STATE_point_get_next_point(point))
                {
                    double []xyz = new double[3];
                    _3dstate._3D.STATE_point_get_xyz(point, xyz);
                    if (xyz[0] < min_x)
                    {
                        Math3D.Vector.copy(result, xyz);
                        min_x = xyz[0];
                        edge_point = point;
                    }
                }
            }
        }

        /// <summary>
        /// Builds a 60×60 quad centred 5 units below the weapon tip in the y-z plane, gives it the
        /// flash animation, and duplicates and flips it so the flash also shows from behind. Both
        /// quads start disabled, and check_shooting switches them on and off.
        /// </summary>
        private void create_the_weapon_fire_effect()
        {
            create_fire_animation();

            m_fire_effect_polygon_front = _3dstate._3D.STATE_polygon_create();
          
            double[] p = new double[3];
            find_a_point_at_the_end_of_the_weapon(p, out m_weapon_edge_point);

            double[] p1 = { 0, 0, 0, 0, 0, 100 };
            double[] p2 = { 0, 0, 0, 1, 0, 100 };
            double[] p3 = { 0, 0, 0, 1, 1, 100 };
            double[] p4 = { 0, 0, 0, 0, 1, 100 };

            double height = 30;

            // With height 30 the corners span p.y ± 30 and p.z + 25 down to p.z − 35.
            Math3D.Vector.set(p1, p[0], p[1]-height, p[2]+height-5);
            Math3D.Vector.set(p2, p[0], p[1]+height, p[2]+height-5);
            Math3D.Vector.set(p3, p[0], p[1]+height, p[2]-height-5);
            Math3D.Vector.set(p4, p[0], p[1]-height, p[2]-height-5);

            _3dstate._3D.STATE_polygon_add_point(m_fire_effect_polygon_front, p1);
            _3dstate._3D.STATE_polygon_add_point(m_fire_effect_polygon_front, p2);
            _3dstate._3D.STATE_polygon_add_point(m_fire_effect_polygon_front, p3);
            _3dstate._3D.STATE_polygon_add_point(m_fire_effect_polygon_front, p4);

            _3dstate._3D.STATE_object_add_polygon(m_weapon_obj, m_fire_effect_polygon_front);
            _3dstate._3D.STATE_polygon_set_animation(m_fire_effect_polygon_front, m_fire_animation);
            _3dstate._3D.STATE_polygon_set_translucent(m_fire_effect_polygon_front, 34);
            _3dstate._3D.STATE_polygon_disable(m_fire_effect_polygon_front);

            // The back quad is duplicated only after the front has its animation and translucency,
            // so it carries both; it is then flipped and added to the weapon object.
            m_fire_effect_polygon_back = _3dstate._3D.STATE_polygon_duplicate(m_fire_effect_polygon_front);
            _3dstate._3D.STATE_polygon_flip_visible_side(m_fire_effect_polygon_back);
            _3dstate._3D.STATE_object_add_polygon(m_weapon_obj, m_fire_effect_polygon_back);
            _3dstate._3D.STATE_polygon_disable(m_fire_effect_polygon_back);
        }

        /// <summary>
        /// Builds a 6×6 square centred on the object's origin in the y-z plane, textured with the
        /// shooting-mark bitmap, and disables it so that only its duplicates appear in the world.
        /// </summary>
        private UInt32 create_master_shred()
        {
            UInt32 shred = _3dstate._3D.STATE_object_create("shred");
            UInt32 poly = _3dstate._3D.STATE_polygon_create();

            double[] p1 = { 0, 0, 0, 0, 0, 100 };
            double[] p2 = { 0, 0, 0, 1, 0, 100 };
            double[] p3 = { 0, 0, 0, 1, 1, 100 };
            double[] p4 = { 0, 0, 0, 0, 1, 100 };

            double size = 3;
            Math3D.Vector.set(p1, 0, -size, size);
            Math3D.Vector.set(p2, 0, size, size);
            Math3D.Vector.set(p3, 0, size, -size);
            Math3D.Vector.set(p4, 0, -size, -size);

            _3dstate._3D.STATE_polygon_add_point(poly, p1);
            _3dstate._3D.STATE_polygon_add_point(poly, p2);
            _3dstate._3D.STATE_polygon_add_point(poly, p3);
            _3dstate._3D.STATE_polygon_add_point(poly, p4);

            _3dstate._3D.STATE_object_add_polygon(shred, poly);
            _3dstate._3D.STATE_polygon_set_rotated(poly, 1);
            m_shooting_mark_bmp = _3dstate._3D.STATE_bitmap_load(@"..\..\..\..\worlds\TrainYard\extra_bitmaps\smark", 0);
            _3dstate._3D.STATE_polygon_set_bitmap_fill(poly, m_shooting_mark_bmp);
            _3dstate._3D.STATE_polygon_set_translucent(poly, 49);
            _3dstate._3D.STATE_object_disable(shred);
            return shred;
        }

        /// <summary>
        /// Shreds are spawned only when the hit polygon belongs to no object (target_object is 0).
        /// </summary>
        private void create_a_shooting_shred(double[] target, UInt32 target_polygon, UInt32 target_object)
        {
            if (target_polygon == 0)
                return;

            if (target_object != 0) // can only damage objects
                return;

            UInt32 new_shred = _3dstate._3D.STATE_object_duplicate(m_master_shred, 0);
            double[] plane = new double[4];
            _3dstate._3D.STATE_polygon_get_plane(target_polygon, plane);
            // Shifts the spawn point off the surface along the polygon's plane by a factor of 5.
            // This changes the caller's hitting_point array in place.
            Math3D.Vector.mul_vec(plane, 5.0);
            Math3D.Vector.add_vec(target, plane);
            _3dstate._3D.STATE_object_set_location1(new_shred, target);
            _3dstate._3D.STATE_object_set_chase_type(new_shred, 9);
            _3dstate._3D.STATE_object_set_max_speed(new_shred, 60.0);

            // x and y fall in [-0.5, 0.5) and z in [0, 1), so every shred starts with an upward or
            // level part to its speed.
            double[] speed = { m_rnd.NextDouble() - 0.5, m_rnd.NextDouble() - 0.5, m_rnd.NextDouble() };
            _3dstate._3D.STATE_object_set_speed(new_shred, speed);

                
            _3dstate._3D.STATE_object_set_absolute_speed(new_shred, 6.0);
            _3dstate._3D.STATE_object_set_friction(new_shred, 0.0);
            _3dstate._3D.STATE_object_set_elasticity(new_shred, 0.4);
            // A constant downward force with elasticity 0.4 makes each shred fall and bounce with
            // some energy lost.
            double[] force = { 0, 0, -1 };
            _3dstate._3D.STATE_object_set_force(new_shred, force);
            _3dstate._3D.STATE_object_set_event(new_shred, 5000, 1);
        }

        private void add_shooting_mark(double[] xyz, UInt32 poly)
        {
            // Throttles marks to at most one every 0.3 seconds while Ctrl is held; a throttled
            // call skips the patch and the sound, and does not reset the timer.
            if ((DateTime.Now - m_last_shooting).TotalSeconds < 0.3)
                return;

            if (poly == 0)
                return;

            Int32[] color = { 255, 255, 255 };
            double[] up = { 0, 0, 1 };
            // Places a patch of size 5 on the hit polygon at the hit point, with the shooting-mark
            // bitmap and a white colour.
            UInt32 patch = _3dstate._3D.STATE_polygon_add_patch_easy(poly, xyz, 5.0, up, m_shooting_mark_bmp, color);
            _3dstate._3D.STATE_polygon_set_translucent(patch, 49);
            _3dstate._3D.STATE_polygon_set_second_bitmap(patch, 0);
            _3dstate._3D.STATE_sound_play(m_shooting_sound, 0);
            m_last_shooting = DateTime.Now;
        }

        /// <summary>
        /// Plays the wall sound only if it is not already playing, so steady pushing against a wall
        /// does not restart it every frame.
        /// </summary>
        private void play_hit_wall_sound()
        {
            if (_3dstate._3D.STATE_sound_is_sound_playing(m_hit_wall_sound) == 0)
                _3dstate._3D.STATE_sound_play(m_hit_wall_sound, 0);
        }

        /// <summary>
        /// Plays at most one step sound every half second and then moves through the four sounds in
        /// the given direction, e.g. index 0 with direction -1 wraps to 3, and index 3 with +1
        /// wraps to 0.
        /// </summary>
        private void make_step_sound(Int32 direction)
        {
            DateTime now = DateTime.Now;

            if ((now - m_last_time_we_made_a_step_sound).TotalSeconds < 0.5)
                return;

            _3dstate._3D.STATE_sound_play(m_step_sounds[m_step_sound_index], 0);

            m_last_time_we_made_a_step_sound = now;

            m_step_sound_index += direction;

            if (m_step_sound_index < 0)
            {
                m_step_sound_index = m_step_sounds.Length - 1;
            }

            else if (m_step_sound_index >= m_step_sounds.Length)
            {
                m_step_sound_index = 0;
            }
        }

        /// <summary>
        /// Like the wall sound, this does not restart a shooting sound that is still playing.
        /// </summary>
        private void play_shooting_sound()
        {
            if (_3dstate._3D.STATE_sound_is_sound_playing(m_shooting_sound) == 0)
                _3dstate._3D.STATE_sound_play(m_shooting_sound, 0);
        }

        /// <summary>
        /// Checking turns lighting on and enables the single light, creating it the first time;
        /// unchecking only turns lighting off and keeps m_light, so a later check reuses it.
        /// </summary>
        private void checkBox_light_CheckedChanged(object sender, EventArgs e)
        {
            if (checkBox_light.Checked == true)
            {
                if (m_light == 0)
                    create_light();
                _3dstate._3D.STATE_light2_disable_all_lighting(false);
                _3dstate._3D.STATE_light2_enable(m_light);
            }
            else
            {
                _3dstate._3D.STATE_light2_disable_all_lighting(true);
            }

        }
    } // class TrainYard2
}
