using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Airplane
{
    /// <summary>
    /// Form that hosts the 3DSTATE render surface and drives the whole demo from the
    /// Application.Idle loop: each pass renders one frame, moves the player plane, fires and
    /// explodes bombs, then reads the keyboard.
    /// </summary>
    public class Airplane : System.Windows.Forms.Form
    {
        // ##################################
        // variables (but not user variables)
        // ##################################
        private EventHandler m_idleEventHandler;
        /// <summary>
        /// Handles of bombs currently in flight; entries are added when fired and removed once the
        /// bomb reaches the ground, so the list only ever holds live engine objects.
        /// </summary>
        private List<uint> m_bombs = new List<uint>();
        private uint m_background_music;
        private uint m_propellor_sound;
        private uint m_explosion_sound;
        /// <summary>
        /// Font handle used for all on-screen status lines; each status line owns a fixed y row
        /// (20, 25, 35, 40, 45, 50), and later writes to the same row replace the earlier text.
        /// </summary>
        private uint m_ariel18;
        /// <summary>
        /// Set on closing so an OnIdle call that is already queued, or a late Paint, does not
        /// render into a window that is being torn down.
        /// </summary>
        private bool m_exiting = false;
        private uint m_plane_object;
        private uint m_bomb_object;
        private uint m_explosion_object;
        /// <summary>
        /// Filled by load_world as [min or max, axis]: row 0 holds the minimum corner and row 1 the
        /// maximum corner, with x, y and z in columns 0 to 2. It stays all zero if the world fails
        /// to load.
        /// </summary>
        private double[,] m_world_bounding_box = new double[2, 3];
	    private UInt32 m_track1;
        private uint m_enemy_plane1;
        private uint m_enemy_tank1;

        // ##################################
        // user variables
        // ##################################
	    private bool m_plane_uses_x_file = true;
        /// <summary>
        /// Current fog distance; J and K scale it by 5% per frame and it is clamped between the min
        /// and max below. Reaching the max turns fog off.
        /// </summary>
        private double m_fog_visible_distance = 1500000;
        private double m_fog_max_visible_distance = 100000000;
        private double m_fog_min_visible_distance = 100000;
        /// <summary>
        /// Speed limits; SPACE and B change the speed by 1 per frame, so it takes 1900 frames to go
        /// from the minimum to the maximum.
        /// </summary>
        private double m_plane_max_speed = 2000;
        private double m_plane_min_speed = 100;
        private double m_plane_speed = 900;
        /// <summary>
        /// Minimum gap in milliseconds between two bombs while M is held.
        /// </summary>
        private Int32 m_fire_rate = 300;
        /// <summary>
        /// A time far in the past, so the very first press of M is never blocked by the fire rate.
        /// </summary>
        private DateTime m_last_time_we_fired = new DateTime(1980,1,1);
        private double m_camera_min_height = 2000;
        /// <summary>
        /// The plane is lifted whenever the bottom of its bounding box comes closer to the ground
        /// than this.
        /// </summary>
        private double m_plane_min_height = 6000;
        private int m_number_of_possible_crashes = 0;
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.PictureBox pictureBox_rendering_window;

        // ##################################
        // user functions
        // ##################################
        public Airplane()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Unhook the idle handler first, so no further frames are rendered once closing has begun.
        /// </summary>
        private void Airplane_FormClosing(object sender, FormClosingEventArgs e)
        {
            m_exiting = true;
            Application.Idle -= m_idleEventHandler;
        }

        private void Form_Load(object sender, System.EventArgs e)
        {
            // sound settings
            m_background_music = _3dstate._3D.STATE_sound_load(@"..\..\..\..\sound\Elgar.mp3", 0, 1);
            // The second argument 1 is also passed for the propeller sound, which loops; the F/D
            // handlers restart the music with the same value.
            _3dstate._3D.STATE_sound_play(m_background_music, 1);
            m_explosion_sound = _3dstate._3D.STATE_sound_load(@"..\..\..\..\sound\Explosion1.wav", 0, 1);

            // font settings
            m_ariel18 = _3dstate._3D.STATE_font_create("Ariel", 18, 0);
            // The last argument appears to be how long the text stays on screen; key handlers pass
            // int.MaxValue so the status stays shown.
            _3dstate._3D.STATE_font_write_text(m_ariel18, "Background music ON", 0, 40, 255, 50, 255, 255, 0, 100);

            // load world
            load_world(@"..\..\..\..\worlds\terrain2\terrain2.3dstate");

            // set speed units
            _3dstate._3D.STATE_object_set_speed_units(2);  // STATE_SPEED_IN_KM_PER_HOUR

            // Both enemies share this track, so it must be fetched before add_enemy_plane and
            // add_enemy_tank run.
            m_track1 = _3dstate._3D.STATE_track_get_using_name("track1");

            // This flag is cleared before load_airplane, so the .3dstate model skips the 180
            // degree turn and gets a scale of 10 instead of 1000.
            m_plane_uses_x_file = false;
            // load plane
            load_airplane(@"..\..\..\..\models\airplane\f16.3dstate");

            // load bomb
            load_bomb(@"..\..\..\..\models\bombs\oildrum.3dstate");

            // load explosion
            load_explosion(@"..\..\..\..\models\effects\explosion.wld");

            // The enemy plane is a duplicate of m_plane_object, so it must be created after
            // load_airplane. If the plane failed to load, the duplicate is made from handle 0.
            add_enemy_plane();
            // add_enemy_tank ignores the result of load_tank, so a tank that fails to load still
            // gets the track setup using handle 0.
            add_enemy_tank();

            // help text
            _3dstate._3D.STATE_font_write_text(m_ariel18, 
                "Keys: M, F1,  1,2,3,4,5,   Q,W,S,   A,S,  D,F,  G,H,   J,K   B, Space bar", 
                0, 20, 255, 80, 80, 0, 0, 100);

            // add shadows underneath plane
            _3dstate._3D.STATE_object_auto_add_shadows(m_plane_object, 1 /* true */, 1);
            // Uses row 35, which the A and S keys later overwrite.
            _3dstate._3D.STATE_font_write_text(m_ariel18, 
                "Shadow ON", 0, 35, 255, 255, 50, 255, 0, 100);

            // sound
            m_propellor_sound = _3dstate._3D.STATE_sound_load(
                @"..\..\..\..\sound\propeller_sound.wav",
                m_plane_object, 600000);
            // The sound was loaded attached to the plane with a range of 600000, so its loudness
            // and panning follow the plane relative to the camera.
            _3dstate._3D.STATE_sound_set_volume(m_propellor_sound, 800);
            _3dstate._3D.STATE_sound_play(m_propellor_sound, 1);
            _3dstate._3D.STATE_font_write_text(m_ariel18,
                "Wind noise: ON", 0, 45, 255, 0, 255, 0, 0, 100);


            // Make camera follow the plane
            // CHASE_WITH_EYE_BEHIND = 4
            make_the_camera_follow_the_airplane_automatically();

            // Fog settings
            _3dstate._3D.STATE_engine_set_fog(1, 220, 220, 180, 1, m_fog_visible_distance, -1, 0);

            // Instructions popup
            show_help_popup();

            // allow the rendering window to capture keyboard input
            m_idleEventHandler = new System.EventHandler(OnIdle);
            // Rendering is driven from Application.Idle; the handler is kept in a field so
            // FormClosing can remove the same delegate.
            Application.Idle += m_idleEventHandler;
            // The picture box has focus, but the keys themselves are read by polling key state,
            // not through key events.
            this.ActiveControl = pictureBox_rendering_window;
        }


        /// <summary>
        /// Loads the tank model, turns it to face the same way as the planes, and scales it.
        /// Returns false, after showing a warning, if the engine returns handle 0.
        /// </summary>
        bool load_tank(String file_name)
        {
            // create tank object
            m_enemy_tank1 = _3dstate._3D.STATE_object_create_from_file(file_name);
            if (m_enemy_tank1 == 0)
            {
                MessageBox.Show("Failed loading tank model.\r\nFile=" + file_name,
                    "Failed loading tank model", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }

            // rotate the tank as it's default position in the file is tail at STATE_AXIS_DIRECTION_MINUS_X
            _3dstate._3D.STATE_object_rotate_z(m_enemy_tank1, 180.0, 0 /* STATE_AXIS_SELECT_LOCAL_AXIS */);

            // redefine axis system so it will fit to our default position (tail at STATE_AXIS_DIRECTION_PLUS_X):
            _3dstate._3D.STATE_object_redefine_axis_system(m_enemy_tank1);
            
            // sizes of the tank must be adjusted
            double[] scale = { 10, 10, 10 };
            _3dstate._3D.STATE_object_set_scale(m_enemy_tank1, scale);

            return true;
        }

        /// <summary>
        /// Puts the tank on track1 at plane speed; it follows the ground height, and falling from
        /// the track is set to half its height.
        /// </summary>
        void add_enemy_tank()
        {
            load_tank(@"..\..\..\..\models\tanks\t72bm-tank_des.3dstate");

            // Do some preperations so the tank will go forward on the track and that it will adjust height
            _3dstate._3D.STATE_object_set_chase_type(m_enemy_tank1,
                135 /* STATE_CHASE_MOVE_FORWARD_WITH_TRACK_AND_ADJUST_HEIGHT */);
            _3dstate._3D.STATE_object_set_track(m_enemy_tank1, m_track1);
            // Same track offset and start shift as the enemy plane, so the two start at matching
            // positions along the track.
            double[] offset = { 0, 0, 50000 };
            _3dstate._3D.STATE_object_set_track_offset(m_enemy_tank1, offset);
            _3dstate._3D.STATE_object_set_absolute_speed(m_enemy_tank1, m_plane_speed);
            _3dstate._3D.STATE_object_move(m_enemy_tank1, 1 /* TRUE */, -50000, 0, 0);
            double height, length, width;
            _3dstate._3D.STATE_object_get_dimensions(m_enemy_tank1, out length, out width, out height);
            // The dimensions are read after scaling, so height/2 is in world units.
            _3dstate._3D.STATE_object_set_falling_from_track(m_enemy_tank1, height/2, 1);
        }
        
        /// <summary>
        /// Duplicates the player's plane and sends it along track1 at the player's starting speed.
        /// Later speed changes by the player do not affect it.
        /// </summary>
        void add_enemy_plane()
        {
            // We will make this plane an exact duplicate of the plane we are driving
            m_enemy_plane1 = _3dstate._3D.STATE_object_duplicate(m_plane_object, 0);            // second plane


            // Do some preperations so the plane will go forward on the track
            _3dstate._3D.STATE_object_set_chase_type(m_enemy_plane1,
                136 /* STATE_CHASE_MOVE_FORWARD_WITH_TRACK */);
            _3dstate._3D.STATE_object_set_track(m_enemy_plane1, m_track1);
            double[] offset = { 0, 0, 50000 };
            _3dstate._3D.STATE_object_set_track_offset(m_enemy_plane1, offset);
            _3dstate._3D.STATE_object_set_absolute_speed(m_enemy_plane1, m_plane_speed);
            _3dstate._3D.STATE_object_move(m_enemy_plane1, 1 /* TRUE */, -50000, 0, 0);
        }

        /// <summary>
        /// Loads the explosion template, which stays disabled; explode_bomb shows a duplicate of it
        /// for each impact.
        /// </summary>
        bool load_explosion(String file_name)
        {
            // create explosion object
            m_explosion_object = _3dstate._3D.STATE_object_create_from_file(file_name);
            if (m_explosion_object == 0)
            {
                MessageBox.Show("Failed loading explosion model.\r\nFile=" + file_name,
                    "Failed loading airplane model", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }

            // sizes of explosion must be adjusted and made relativley big
            double[] explosion_scale = { 10000, 10000, 10000 };
            _3dstate._3D.STATE_object_set_scale(m_explosion_object, explosion_scale);

            // disable explosion so you wont see it
            _3dstate._3D.STATE_object_disable(m_explosion_object);

            return true;
        }

        /// <summary>
        /// Loads the bomb template, which stays disabled; check_whether_a_bomb_is_fired duplicates
        /// it and enables each copy.
        /// </summary>
        bool load_bomb(String file_name)
        {
            // create bomb object
            m_bomb_object = _3dstate._3D.STATE_object_create_from_file(file_name);
            if (m_bomb_object == 0)
            {
                MessageBox.Show("Failed loading bomb model.\r\nFile=" + file_name,
                    "Failed loading airplane model", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }

            // sizes of bomb must be adjusted and made much smaller
            double[] bomb_scale = { 100, 100, 100 };
            _3dstate._3D.STATE_object_set_scale(m_bomb_object, bomb_scale);

            // disable bomb so you wont see it
            _3dstate._3D.STATE_object_disable(m_bomb_object);

            return true;
        }

        /// <summary>
        /// Loads the player plane. The orientation fix and the large scale apply only when
        /// m_plane_uses_x_file is set; Form_Load clears it, so the .3dstate model gets a scale of
        /// 10.
        /// </summary>
        bool load_airplane(String file_name)
        {
            // create plane object
            m_plane_object = _3dstate._3D.STATE_object_create_from_file(file_name);
            if (m_plane_object == 0)
            {
                MessageBox.Show("Failed loading airplane model.\r\nFile=" + file_name,
                "Failed loading airplane model", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }

            if (m_plane_uses_x_file)
            {
                // rotate the plane as it's default position in the x file is tail at STATE_AXIS_DIRECTION_MINUS_X
                _3dstate._3D.STATE_object_rotate_z(m_plane_object, 180.0, 0 /* STATE_AXIS_SELECT_LOCAL_AXIS */);

                // redefine axis system so it will fit to our default position (tail at STATE_AXIS_DIRECTION_PLUS_X):
                _3dstate._3D.STATE_object_redefine_axis_system(m_plane_object);
            }
            
            // sizes of plane in .x file are too big so we must adjust them
            double[] scale = { 1000, 1000, 1000 };
            if (m_plane_uses_x_file)
                _3dstate._3D.STATE_object_set_scale(m_plane_object, scale);
            else
            {
                double[] scale2 = { 10, 10, 10 };
                _3dstate._3D.STATE_object_set_scale(m_plane_object, scale2);
            }

            return true;
        }

        /// <summary>
        /// Loads the world, records its bounding box, sets the camera eye distance from the world
        /// size, wraps an extra bitmap over all groups and adds a light. A non-zero result from the
        /// engine counts as failure.
        /// </summary>
        bool load_world(String world_file_name)
        {
            int r;

            r = _3dstate._3D.STATE_engine_load_world(
                world_file_name /* file_name */,
                "" /* world_3d_model_alternate_path */,
                "" /* path_to_replace_with_world_3d_model_alternate_path */,
                0 /* force_2d_graphics_drawer */);

            if (r != 0)
            {
                MessageBox.Show("Failed to load world", 
                    "Failed to load world", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                return false;
            }
			
            // get world dimensions (right, left, forward, back, up, down)
            _3dstate._3D.STATE_group_get_bounding_box(0 /* STATE_ALL_GROUPS */, m_world_bounding_box);
            // Extents on x and y. For example, a world spanning 0 to 4,000,000 on x and 0 to
            // 3,000,000 on y gives 4,000,000, so the eye distance set below becomes 1000.
            double world_width = m_world_bounding_box[1, 0] - m_world_bounding_box[0, 0];
            double world_height = m_world_bounding_box[1, 1] - m_world_bounding_box[0, 1];
            double distance_from_eye = Math.Max(world_width, world_height);


            // camera is a bit far for a low plane so make it closer
            UInt32 camera = _3dstate._3D.STATE_camera_get_default_camera();
            _3dstate._3D.STATE_camera_set_distance_from_eye(
                camera, distance_from_eye / 4000);

            // Load a bitmap
            UInt32 new_bitmap = _3dstate._3D.STATE_bitmap_load(
                @"..\..\..\..\worlds\terrain1\Bitmaps\second_bitmap.bmp",
                -1);
            // A bitmap that fails to load is skipped silently and the world stays as loaded.
            if (new_bitmap != 0)
            {
                _3dstate._3D.STATE_group_wrap_a_bitmap(0, new_bitmap, 35, 35, 1);
            }


            // Add some light
            add_some_light();

            return true;
        }


        /// <summary>
        /// Runs once per frame. It renders first, so this frame shows the positions from the
        /// previous pass, and then updates motion and input.
        /// </summary>
        private void OnIdle(Object sender, EventArgs e)
        {
            // A Paint can still arrive after FormClosing has removed the idle handler.
            if (m_exiting) return;

            // check if engine is empty
            if (_3dstate._3D.STATE_engine_is_engine_empty() == 1)
                return;
            // Mono raises Idle inside a modal dialog's loop too; nothing here runs while one is open.
            foreach (Form form in Application.OpenForms) if (form.Modal) return;

            // The engine draws straight into the picture box's native window.
            IntPtr window_handle = pictureBox_rendering_window.Handle;
            _3dstate._3D.STATE_engine_render(window_handle, 0 /* pass_mouse_clicks_to_the_world */ );
            _3dstate._3D.STATE_3D_card_set_texture_tiling_mode(3);        // mirror

            // Key polling happens every frame, so a key held down repeats its action each frame
            // (fog scaling, speed steps).
            move_plane();
            check_whether_a_bomb_is_fired();
            check_whether_a_bomb_has_to_explode();
            change_settings_according_to_keyboard_input();
        }

        /// <summary>
        /// Moves the plane by its speed, applies steering and damping, then clamps it to the
        /// terrain, above the ground, and keeps the camera above the ground. The clamps come last
        /// so they correct this frame's move.
        /// </summary>
        private void move_plane()
        {
            // move plane forward
            _3dstate._3D.STATE_object_move(m_plane_object, 1 /* adjust_object_y_axis_to_point_to_direction */,
                -m_plane_speed, 0, 0);

            // change plane direction
            turn_plane_according_to_keyboard_input(m_plane_object);

            // change plane speed
            m_plane_speed = change_speed_according_to_keyboard_input(
                m_plane_speed, m_ariel18);

            // make sure the plane doesnt go outside the terrain
            check_that_the_plane_doesnt_go_out_of_the_terrain();

            // make sure the plane doesnt go under the ground
            make_sure_the_plane_doesnt_go_below_the_ground(m_plane_object,m_ariel18);

            // make sure the camera doesnt go under the ground
            check_that_the_camera_doesnt_go_under_the_ground();
        }

        /// <summary>
        /// Rendering on Paint as well keeps the view drawn during resizes and uncovering, when the
        /// idle event may not fire.
        /// </summary>
        private void pictureBox_rendering_window_Paint(object sender, 
            System.Windows.Forms.PaintEventArgs e)
        {
            // Null sender and args are fine, because OnIdle ignores both.
            OnIdle(null, null);
        } 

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
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_rendering_window)).BeginInit();
            this.SuspendLayout();
            // 
            // pictureBox_rendering_window
            // 
            this.pictureBox_rendering_window.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) 
                | AnchorStyles.Left) 
                | AnchorStyles.Right)));
            this.pictureBox_rendering_window.Location = new System.Drawing.Point(0, 0);
            this.pictureBox_rendering_window.Name = "pictureBox_rendering_window";
            this.pictureBox_rendering_window.Size = new System.Drawing.Size(817, 483);
            this.pictureBox_rendering_window.TabIndex = 0;
            this.pictureBox_rendering_window.TabStop = false;
            this.pictureBox_rendering_window.Paint += new System.Windows.Forms.PaintEventHandler(this.pictureBox_rendering_window_Paint);
            // 
            // Airplane
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(817, 483);
            this.Controls.Add(this.pictureBox_rendering_window);
            this.Name = "Airplane";
            this.Text = "Airplane";
            this.Load += new System.EventHandler(this.Form_Load);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Airplane_FormClosing);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_rendering_window)).EndInit();
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Modal popup; while it is open the idle loop stops. F1 opens it once per press, so a
        /// key still held when it closes does not reopen it.
        /// </summary>
        void show_help_popup()
        {
            MessageBox.Show(
                "Instructions:\n\n" +
                "Press M to Fire\r\n\r\n" +
                "Note that there is an improved version of this demo in the 3D Networking SDK.\r\n\r\n" +
                "Press F1 To get this help popup\n\n" +
                "Use the arrow keys to navigate the plane\n\n" +
                "Use Q,W,E to change the camera modes\n\n" +
                "Use 1,2,3,4,5 to control the camera distance\n\n" +
                "Use A,S to toggle shadow modes\n\n" +
                "Use D,F,G,H to toggle sound modes\n\n" +
                "Use J,K to control fog intensity\n\n" +
                "Use the space bar and 'B' to increase or decrease the speed\n\n" +
                "Things to notice\n" +
                "------------------\n" +
                "1. Press E (NO_CHASE) and notice how the sound gets automatically stronger when the plane gets closer to you\n" +
                "Notice that when the plane is on the right, you hear it more from the right speaker\n" +
                "(make sure your speaker are positioned correctly)\n\n" +
                "2. Press W and then 2 and notice the shadows on the plane's wing and tail (when turning)\n",
                "Instructions", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        /// <summary>
        /// One directional light with strong diffuse, some ambient and no specular. It is created
        /// at height 10000 and then placed high above the world. The 0 passed to activate leaves
        /// other lights on.
        /// </summary>
        void add_some_light()
        {
            double[] location = { 0, 0, 10000 };
            UInt32 light1 = _3dstate._3D.STATE_light_create(
                "light1" /* name */,
                location /* location */);

                // Ambient light is light that has been scattered on all directions by particels in the air.
                // Its intensity does not depend on objects being hit or  angle from objects
			
                // Diffuse-reflection Light: light that strikes a perfect diffuse-reflection surface from
                // a directional light source, and is then redirected in all directions with equal intensity.

                // specular light: Like diffuse-reflection light, specular light is a directional light source.
                // It reflects off the surface of an object in a specific direction without scattering.


            // directional light
            _3dstate._3D.STATE_light_set_type_of_light(light1, 
                24 /* STATE_DIRECTIONAL_LIGHT */);

            _3dstate._3D.STATE_light_set_ambient(light1, 0.8);
            _3dstate._3D.STATE_light_set_specular(light1, 0);
            _3dstate._3D.STATE_light_set_diffuse(light1, 3);
            _3dstate._3D.STATE_light_activate(light1, 0 /* all_others_lights_should_be_turned_off */);

            // move the light high above the world
            location[2] = 10000000;
            _3dstate._3D.STATE_light_set_location(light1, location);
        }

        /// <summary>
        /// The camera starts behind the plane at a distance of 40000 and 10000 above it; the 1 to 5
        /// keys later replace the distance.
        /// </summary>
        void make_the_camera_follow_the_airplane_automatically()
        {
            UInt32 camera = _3dstate._3D.STATE_camera_get_default_camera();

            // Camera will be chasing the plane  
            _3dstate._3D.STATE_camera_set_chase_type(
                camera /* camera */,
                4 /* STATE_CHASE_WITH_EYE_BEHIND */);

            _3dstate._3D.STATE_camera_set_object_to_chase(camera, m_plane_object);

            // distance of camera from plane
            _3dstate._3D.STATE_camera_set_chase_distance(camera, 40000);

            // offset of camera from plane
            double[] chase_offset = { 0, 0, 10000 };
            _3dstate._3D.STATE_camera_set_chase_offset(camera, chase_offset);
        }

        /// <summary>
        /// The camera is raised by the shortfall, so it ends exactly at m_camera_min_height above
        /// the ground. Nothing is done when the engine returns 0.
        /// </summary>
        void check_that_the_camera_doesnt_go_under_the_ground()
        {
            // get default camera
            UInt32 camera = _3dstate._3D.STATE_camera_get_default_camera();

            // ge the camera location
            double height;
            UInt32 is_under_ground = _3dstate._3D.STATE_camera_get_height_above_ground(camera,0, out height);

            if ( is_under_ground != 0)
            {
                if (height < m_camera_min_height)
                {
                    _3dstate._3D.STATE_camera_move( camera , 0, 0,0, m_camera_min_height - height);
                }
            }
        }

        /// <summary>
        /// Replaces a bomb with an explosion that deletes itself after 5 seconds. The bomb's
        /// location is read before the bomb is deleted.
        /// </summary>
        private void explode_bomb(uint bomb)
        {
 
            // duplicate the explosion
            uint new_expl = _3dstate._3D.STATE_object_duplicate(m_explosion_object, 0);
            _3dstate._3D.STATE_object_enable(new_expl);

            // move it to where bomb is (postion in 3 vectors)
            double[] bomb_loc = new double[3];
            _3dstate._3D.STATE_object_get_location1(bomb, bomb_loc);
            _3dstate._3D.STATE_object_set_location1(new_expl, bomb_loc);

            // shift explosion model so its bottom will be on the ground
            double height, length, width;
            _3dstate._3D.STATE_object_get_dimensions(new_expl, out length, out width, out height);
            // Moves it up by half its height, because the object's position is at its center.
            _3dstate._3D.STATE_object_move(new_expl, 0 , 0, 0, height/2);

            // remove the bomb
            _3dstate._3D.STATE_object_delete(bomb);

            // set event on explosion so it will remove itself after 5 seconds (=experation_time)
            Int32 experation_time = 5000;    // 5 seconds
            _3dstate._3D.STATE_object_set_event(new_expl /* object */,
                experation_time /* post_event_time_in_milliseconds_or_mode */,
                1 /* STATE_AUTO_DELETE_OBJECT */);

            // play explosion sound
            _3dstate._3D.STATE_sound_play(m_explosion_sound, 0);
        }


        /// <summary>
        /// Explodes every bomb whose center is at or below ground level. Exploded bombs are
        /// collected first and removed after the loop, because removing from m_bombs while
        /// iterating it would throw.
        /// </summary>
        private void check_whether_a_bomb_has_to_explode()
        {
            // remove exploded bombs. We must not iterate and remove in the same iteration
            // so first collect the ones to remove and will remove them at the end of iterations
            List<uint> to_remove = new List<uint>();
            foreach (uint bomb in m_bombs)
            {
                // check if this bomb is close to the ground
                double bomb_height = _3dstate._3D.STATE_object_get_center_height_above_ground(bomb, 1);
                // A height of exactly 0 also counts as an impact.
                if (bomb_height > 0)
                {
                    // bomb is still in the air
                    continue;
                }

                explode_bomb(bomb);
                to_remove.Add(bomb);
            }

            // remove bombs
            foreach (uint bomb in to_remove)
            {
                m_bombs.Remove(bomb);
            }    
        }

        /// <summary>
        /// True once at least m_fire_rate ms have passed since the last shot. Uses wall-clock time,
        /// so changing the system clock affects it.
        /// </summary>
        private Boolean can_we_fire_again()
        {
            // can we fire yet:
            DateTime current_time = DateTime.Now;
            if ((current_time - m_last_time_we_fired).TotalMilliseconds < m_fire_rate)
                return false;
            return true;
        }

        /// <summary>
        /// check if M key is down
        /// if so, fire the bomb
        /// </summary>
        private void check_whether_a_bomb_is_fired()
        {
            // check whether bomb key is currently down
            // it will return a negative number if key is down
            if (!(_3dstate._3D.STATE_utilities_get_keyboard_key_state(77 /* M_key ascii value */) < 0))
                return;

            // Holding M fires one bomb every 300 ms instead of one per frame.
            if(!can_we_fire_again())
                return;

            // The time is stamped before the bomb is created, so a failed duplicate still uses up
            // this shot.
            m_last_time_we_fired = DateTime.Now;



            // duplicate bomb:
            uint bomb = _3dstate._3D.STATE_object_duplicate(m_bomb_object, 1);
            // The bomb is created from the plane's location, so it would otherwise collide with
            // the plane at once.
            _3dstate._3D.STATE_object_cancel_collision_test_for_chase_physics(bomb);

            // move the bomb to the airplane:
            double[] bomb_location = new double[3];
            _3dstate._3D.STATE_object_get_location1(m_plane_object, bomb_location);
            _3dstate._3D.STATE_object_set_location1(bomb, bomb_location);

            // set bomb to chase all over the place:
            _3dstate._3D.STATE_object_set_chase_type(bomb, 9 /* STATE_CHASE_FOLLOW_SPEED_AND_FORCE */);

            // send bomb in direction of plane:
            double[] plane_direction = new double[3];
            _3dstate._3D.STATE_object_get_direction1(m_plane_object, plane_direction);
            _3dstate._3D.STATE_object_set_speed(bomb, plane_direction);
            // For example, at the default speed of 900 the bomb starts at 45000 in the units set
            // in Form_Load.
            _3dstate._3D.STATE_object_set_absolute_speed(bomb, m_plane_speed * 50);
            
            // set gravity on bomb so it will fall on ground:
            double[] my_bomb_force = { 0, 0, -30 };
            _3dstate._3D.STATE_object_set_force(bomb, my_bomb_force);

            // bomb are heavier than air so they lose speed slower than planes:
            _3dstate._3D.STATE_object_set_friction(bomb, 0.01);

            // bomb wont boune off the ground:
            _3dstate._3D.STATE_object_set_elasticity(bomb, 0);

            // enable bomb:
            _3dstate._3D.STATE_object_enable(bomb);

            // remmeber bomb to remove it later:
            m_bombs.Add(bomb);
        }

        /// <summary>
        /// Checks all setting keys every frame; each handler is independent, so pressing two
        /// opposing keys at once runs both handlers in the order written.
        /// </summary>
        private void change_settings_according_to_keyboard_input()
        {
            // show help popup if user pressed F1
            if ((_3dstate._3D.STATE_utilities_get_keyboard_key_state(
                112 /* ascii value for F1 key*/) & 1) != 0)
                show_help_popup();

            // camera settings:
            UInt32 camera = _3dstate._3D.STATE_camera_get_default_camera();
            change_camera_properties_according_to_keyboard_input(camera);

            // shadow settings
            change_shadow_settings_according_to_keyboard_input(m_plane_object, m_ariel18);

            // sound settings:
            change_sound_settings_according_to_keyboard_input(
                m_background_music, m_propellor_sound, m_ariel18);

            // Fog settings:
            change_fog_settings_according_to_keyboard_input();

        }

        /// <summary>
        /// Arrows pitch and yaw the plane by 1 degree per frame, then bank and tilt are pulled
        /// toward level each frame (bank by 2%, tilt by 10%), so the plane rights itself when the
        /// keys are released.
        /// </summary>
        private void turn_plane_according_to_keyboard_input(UInt32 plane_object)
        {
            // down arrow
            if (_3dstate._3D.STATE_utilities_get_keyboard_key_state(
                40 /*ascii value for STATE_DIRECTION_DOWN_ARROW*/) < 0)
                _3dstate._3D.STATE_object_rotate_y(plane_object,
                    1 /* turn this much */,
                    1 /* adjust_object_z_axis_to_point_to_direction */);

            // up arrow
            if (_3dstate._3D.STATE_utilities_get_keyboard_key_state(
                38 /*ascii value for STATE_DIRECTION_UP_ARROW*/) < 0)
                _3dstate._3D.STATE_object_rotate_y(plane_object,
                    -1 /* turn this much */,
                    1 /* adjust_object_z_axis_to_point_to_direction */);

            // turn left
            if (_3dstate._3D.STATE_utilities_get_keyboard_key_state(
                37 /*ascii value for STATE_DIRECTION_LEFT_ARROW*/) < 0)
                _3dstate._3D.STATE_object_rotate_x(plane_object,
                    1 /* turn this much */,
                    1 /* adjust_object_z_axis_to_point_to_direction */);

            // turn right
            if (_3dstate._3D.STATE_utilities_get_keyboard_key_state(
                39 /*ascii value for STATE_DIRECTION_RIGHT_ARROW*/) < 0)
                _3dstate._3D.STATE_object_rotate_x(plane_object,
                    -1 /* turn this much */,
                    1 /* adjust_object_z_axis_to_point_to_direction */);

            // get bank
            double bank = _3dstate._3D.STATE_object_get_bank(plane_object);

            // set bank:
            _3dstate._3D.STATE_object_rotate_z(plane_object,
                -bank * 0.02 /* turn this much */,
                1 /* adjust_object_z_axis_to_point_to_direction */);

            // calc next banking position
            bank = bank * 0.98;
            // For example, a bank of 30 degrees becomes 29.4 on the next frame.
            _3dstate._3D.STATE_object_set_bank(plane_object, bank);
            
            // get tilt
            double tilt = _3dstate._3D.STATE_object_get_tilt(plane_object);
            tilt = tilt * 0.9;
            _3dstate._3D.STATE_object_set_tilt(plane_object, tilt);
        } 

        /// <summary>
        /// Returns the new speed, clamped to the min and max. The speed text is redrawn only when
        /// the value actually changed, including at a limit.
        /// </summary>
        private double change_speed_according_to_keyboard_input(double speed, uint font_handle)
        {
            double last_plane_speed = speed;

            if (_3dstate._3D.STATE_utilities_get_keyboard_key_state(
                32 /*ascii value for SPACE key*/) < 0)
                speed++;
            if (_3dstate._3D.STATE_utilities_get_keyboard_key_state(
                66 /*ascii value for B key*/) < 0)
                speed--;

            if (speed > m_plane_max_speed) speed = m_plane_max_speed;
            if (speed < m_plane_min_speed) speed = m_plane_min_speed;
            if (last_plane_speed != speed)
            {
                String text = "Speed: " + ((int)speed).ToString();
                _3dstate._3D.STATE_font_write_text(font_handle,
                    text, 0, 25, 255, 255, 255, 120, 0, 100);
            }

            return speed;
        }

        /// <summary>
        /// Checks only x and y. Going past 90% of either bound resets the plane to the origin at
        /// height 5000; the 0.9 factor assumes the bounds lie on opposite sides of zero.
        /// </summary>
        private void check_that_the_plane_doesnt_go_out_of_the_terrain()
        {
            double[] plane_location = new double[3];
            _3dstate._3D.STATE_object_get_location1(m_plane_object, plane_location);

            for (int i = 0; i < 2; i++)
            {
                // Uses m_world_bounding_box, which stays all zero if load_world failed, so the
                // plane is then kept at the middle.
                if (plane_location[i] > m_world_bounding_box[1, i] * 0.9 ||
                    plane_location[i] < m_world_bounding_box[0, i] * 0.9)
                {
                    _3dstate._3D.STATE_object_set_location(m_plane_object, 0, 0, 5000);
                }
            }

 
        }

        // make sure the plane doesnt go below the ground
        // returns the number of crashes
        private int make_sure_the_plane_doesnt_go_below_the_ground(UInt32 plane_object, UInt32 font_handle)
        {
            double length, width;
            // The out arguments are named width and length, but the code only uses width, as the
            // height of the bottom of the bounding box above the ground.
            _3dstate._3D.STATE_object_get_bounding_box_height_above_ground(plane_object, 1, out width, out length);
            if (width < m_plane_min_height)
            {
                // Lifts the plane by the shortfall, so it sits exactly at m_plane_min_height.
                _3dstate._3D.STATE_object_move(plane_object, 0, 0, 0, m_plane_min_height - width);
                m_number_of_possible_crashes++;
            }
            return m_number_of_possible_crashes;
        }

        /// <summary>
        /// Keys 1 to 5 set the chase distance in steps of 15000 (15000 to 75000); Q, W and E select
        /// behind, right-side or no chase.
        /// </summary>
        private void change_camera_properties_according_to_keyboard_input(UInt32 camera)
        {
            // change camera distance
            if (_3dstate._3D.STATE_utilities_get_keyboard_key_state(
                49 /*ascii value for 1 key*/) < 0)
                _3dstate._3D.STATE_camera_set_chase_distance(camera, 15000);
            if (_3dstate._3D.STATE_utilities_get_keyboard_key_state(
                50 /*ascii value for 2 key*/) < 0)
                _3dstate._3D.STATE_camera_set_chase_distance(camera, 30000);
            if (_3dstate._3D.STATE_utilities_get_keyboard_key_state(
                51 /*ascii value for 3 key*/) < 0)
                _3dstate._3D.STATE_camera_set_chase_distance(camera, 45000);
            if (_3dstate._3D.STATE_utilities_get_keyboard_key_state(
                52 /*ascii value for 4 key*/) < 0)
                _3dstate._3D.STATE_camera_set_chase_distance(camera, 60000);
            if (_3dstate._3D.STATE_utilities_get_keyboard_key_state(
                53 /*ascii value for 5 key*/) < 0)
                _3dstate._3D.STATE_camera_set_chase_distance(camera, 75000);

            // change camera angle
            if (_3dstate._3D.STATE_utilities_get_keyboard_key_state(
                81 /*ascii value for Q key*/) < 0)
                _3dstate._3D.STATE_camera_set_chase_type(camera, 4 /* STATE_CHASE_WITH_EYE_BEHIND */);
            if (_3dstate._3D.STATE_utilities_get_keyboard_key_state(
                87 /*ascii value for W key*/) < 0)
                _3dstate._3D.STATE_camera_set_chase_type(camera, 3 /* STATE_CHASE_WITH_EYE_RIGHT */);
            if (_3dstate._3D.STATE_utilities_get_keyboard_key_state(
                69 /*ascii value for E key*/) < 0)
                _3dstate._3D.STATE_camera_set_chase_type(camera, 0 /* STATE_NO_CHASE */);
        }

        private void change_shadow_settings_according_to_keyboard_input(UInt32 plane_object, UInt32 ariel18)
        {
            // add shadow
            if (_3dstate._3D.STATE_utilities_get_keyboard_key_state(
                65 /*ascii value for A key*/) < 0)
            {
                _3dstate._3D.STATE_object_auto_add_shadows(plane_object, 1 /* true */, 1);
                _3dstate._3D.STATE_font_write_text(ariel18,
                    "Shadow ON", 0, 35, 255, 255, 50, 255, 0, int.MaxValue);
            }

            // remove shadow
            if (_3dstate._3D.STATE_utilities_get_keyboard_key_state(
                83 /*ascii value for S key*/) < 0)
            {
                _3dstate._3D.STATE_object_auto_add_shadows(plane_object, 0 /* false */, 1);
                _3dstate._3D.STATE_font_write_text(ariel18,
                    "Shadow OFF", 0, 35, 255, 255, 50, 255, 0, int.MaxValue);
            }

        }

        private void change_sound_settings_according_to_keyboard_input(
            UInt32 background_music, UInt32 propellor_sound, UInt32 ariel18)
        {
            // turn music on
            if (_3dstate._3D.STATE_utilities_get_keyboard_key_state(
                68 /*ascii value for D key*/) < 0)
            {
                // The playing check keeps a held key from restarting the music each frame.
                if (_3dstate._3D.STATE_sound_is_sound_playing(background_music) == 0)
                    _3dstate._3D.STATE_sound_play(background_music, 1);
                _3dstate._3D.STATE_font_write_text(ariel18,
                    "Background music ON", 0, 40, 255, 50, 255, 255, 0, int.MaxValue);
            }

            // turn music off
            if (_3dstate._3D.STATE_utilities_get_keyboard_key_state(
                70 /*ascii value for F key*/) < 0)
            {
                if (_3dstate._3D.STATE_sound_is_sound_playing(background_music) == 1)
                    _3dstate._3D.STATE_sound_stop(background_music);

                _3dstate._3D.STATE_font_write_text(ariel18,
                    "Background music OFF", 0, 40, 255, 50, 255, 255, 0, int.MaxValue);
            }

            // turn propeller sound on
            if (_3dstate._3D.STATE_utilities_get_keyboard_key_state(
                71 /*ascii value for G key*/) < 0)
            {
                if (_3dstate._3D.STATE_sound_is_sound_playing(propellor_sound) == 0)
                    _3dstate._3D.STATE_sound_play(propellor_sound, 1);

                _3dstate._3D.STATE_font_write_text(ariel18,
                    "Wind noise: ON", 0, 45, 255, 0, 255, 0, 0, int.MaxValue);
            }
            
            // turn propeller sound off
            if (_3dstate._3D.STATE_utilities_get_keyboard_key_state(
                72 /*ascii value for H key*/) < 0)
            {
                if (_3dstate._3D.STATE_sound_is_sound_playing(propellor_sound) == 1)
                    _3dstate._3D.STATE_sound_stop(propellor_sound);

                _3dstate._3D.STATE_font_write_text(ariel18,
                    "Wind noise: OFF", 0, 45, 255, 0, 255, 0, 0, int.MaxValue);
            }
        }

        /// <summary>
        /// J multiplies the fog distance by 0.95 and K by 1.05 per frame; if both keys are held, K
        /// wins. Leaving both up makes no engine call.
        /// </summary>
        private void change_fog_settings_according_to_keyboard_input()
        {
            double fog_change = 1;

            // decrease fog
            if (_3dstate._3D.STATE_utilities_get_keyboard_key_state(
                74 /* ascii value for J key */) < 0)
            {
                fog_change = 0.95;
            }

            // increase fog
            if (_3dstate._3D.STATE_utilities_get_keyboard_key_state(
                75 /*ascii value for K key*/) < 0)
            {
                fog_change = 1.05;
            }
            if (fog_change == 1)
                return;

            // set new fog
            m_fog_visible_distance *= fog_change;
            // For example, 100,000 stays at the minimum even if J is still held.
            if(m_fog_visible_distance < m_fog_min_visible_distance)
                m_fog_visible_distance = m_fog_min_visible_distance;
            if ( m_fog_visible_distance > m_fog_max_visible_distance)
            {
                // Above the maximum, the fog is switched off instead of being pushed further out;
                // the next J press turns it back on at 95% of the maximum.
                m_fog_visible_distance = m_fog_max_visible_distance;
                _3dstate._3D.STATE_engine_set_fog(0, 220, 220, 180, 1, m_fog_visible_distance, -1, 0);

                _3dstate._3D.STATE_font_write_text(m_ariel18,
                    "Fog: OFF", 0, 50, 255, 0, 0, 100, 0, int.MaxValue);
 
            }
            else
            {
                _3dstate._3D.STATE_engine_set_fog(1, 220, 220, 180, 1, m_fog_visible_distance, -1, 0);

                String text = "Fog intensity: " + (int)m_fog_visible_distance;
                _3dstate._3D.STATE_font_write_text(m_ariel18,
                    text, 0, 50, 255, 0, 0, 100, 0, int.MaxValue);
            }

        }
    } // class Airplane
} // namespace
