/*
 * Loads a four-part MD3 character (legs, body, head, weapon) into StateEngine3D, draws it into the
 * picture box on every Application.Idle tick, and lets the controls change sequences, speed,
 * direction, skin, weapon visibility and camera distance. On Load, load_model builds and connects
 * the parts and fills the two sequence lists, then the camera and light are set and OnIdle is
 * hooked; FormClosing sets m_exiting and unhooks it. The object handles are shared by every
 * handler, and m_zoom_mode is written by the zoom buttons' mouse down and up and read by
 * zoom_camera on each idle tick. The reverse, speed and play/pause handlers look up the object's
 * sequence at call time, so they affect only the sequence active at that moment.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using State3D;

namespace animation2
{
    public partial class _3D_Animation2 : Form
    {
        /// <summary>
        /// Kept so that the same delegate instance can be removed from Application.Idle on closing.
        /// </summary>
        private EventHandler m_idleEventHandler;
        /// <summary>
        /// Set on closing so that an idle tick arriving after closing has begun does nothing.
        /// </summary>
        private bool m_exiting = false;
        /// <summary>
        /// Both are applied once per idle tick, so their real rate depends on how often Idle fires:
        /// at 60 ticks a second, STEP moves the camera 18 units a second.
        /// </summary>
        const double STEP = 0.3;
        const double ANGLES = 1;
        /// <summary>
        /// Which zoom button is currently held; idle means zoom_camera leaves the camera where it
        /// is.
        /// </summary>
        private enum ZoomMode
        {
            idle,
            closer,
            away
        };

        /// <summary>
        /// Indexed by listBox_skins.SelectedIndex, so the order must match the four designer items
        /// "Skin 1" to "Skin 4".
        /// </summary>
        private string[] m_skin_files = { @"..\..\..\..\models\human_character\skins\skin1.jpg",
                                          @"..\..\..\..\models\human_character\skins\skin2.jpg",
                                          @"..\..\..\..\models\human_character\skins\skin3.jpg",
                                          @"..\..\..\..\models\human_character\skins\skin4.jpg"};

        ZoomMode m_zoom_mode = ZoomMode.idle;

        /// <summary>
        /// Engine handles; load_object returns 0 when a model fails to load, and the handlers below
        /// test the sequence handle rather than these.
        /// </summary>
        private uint m_legs_obj;
        private uint m_body_obj;
        private uint m_weapon_obj;
        private uint m_head_obj;
        private uint m_camera;
        private uint m_3d_animation;
        /// <summary>
        /// Created on the first write_frame_number call and reused afterwards; 0 until then.
        /// </summary>
        private uint m_frame_number_font;

        public _3D_Animation2()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Renders a frame, then advances any held zoom, draws the two sequence lines and turns the
        /// model if Turn object is checked.
        /// </summary>
        private void OnIdle(System.Object sender, EventArgs e)
        {
            if (m_exiting) return;
            if (StateEngine3D.STATE_engine_is_engine_empty() == 1) return;
            // Mono raises Idle inside a modal dialog's loop too; nothing here runs while one is open.
            foreach (Form form in Application.OpenForms) if (form.Modal) return;
            // The picture box's window handle is what the engine renders into.
            System.IntPtr hDC = pictureBox_rendering_window.Handle;

            StateEngine3D.STATE_engine_render(hDC, 0);

            zoom_camera();

            // Two text lines, 10 pixels apart, at the left edge.
            write_frame_number("Legs sequence name=", m_legs_obj, 0, 80);
            write_frame_number("Body sequence name=", m_body_obj, 0, 90);

            // Only the legs object is rotated; load_model attaches the body to the legs, and the
            // head and weapon to the body.
            if (checkBox_auto_turn.Checked)
                StateEngine3D.STATE_object_rotate_z(m_legs_obj, ANGLES, StateEngine3D.spaceFlags.WORLD_SPACE);
        }

        /// <summary>
        /// Moves the camera along world X by STEP while a zoom button is held, within about 20 to
        /// 200. The camera starts at x=50 looking at the origin, so reducing x brings it closer:
        /// from 50, 100 ticks of closer reach 20 and stop. The bound is tested before the move, so
        /// x can pass it by up to one STEP, e.g. 20.1 becomes 19.8.
        /// </summary>
        private void zoom_camera()
        {
            double x, y, z;

            if (m_zoom_mode == ZoomMode.idle) return;

            StateEngine3D.STATE_camera_get_location(m_camera, out x, out y, out z);

            if (m_zoom_mode == ZoomMode.closer)
            {
                if (x <= 20) return;
                StateEngine3D.STATE_camera_move(m_camera, StateEngine3D.spaceFlags.WORLD_SPACE, -STEP, 0, 0);
            }
            else //moving away
            {
                if (x >= 200) return;
                StateEngine3D.STATE_camera_move(m_camera, StateEngine3D.spaceFlags.WORLD_SPACE, STEP, 0, 0);
            }
        }

        /*write the sequence name, and the frame within the sequence on the screen*/
        private void write_frame_number(string str, uint obj, int x, int y)
        {
            // If the object has no sequence, the line shows "error" and frame -1.
            uint seq;
            string sequence_name = "error";
            int frame_number = -1;

            seq = StateEngine3D.STATE_object_get_3D_sequence(obj);
            if (seq != 0)
            {
                sequence_name = StateEngine3D.STATE_3D_sequence_get_name2(seq);
                frame_number = (int)StateEngine3D.STATE_3D_sequence_get_current_frame(seq);
            }

            // The engine frees no font, so one is made for all frames and both lines.
            if (m_frame_number_font == 0)
                m_frame_number_font = StateEngine3D.STATE_font_create("Ariel", 14, (int)FontStyle.Bold);
            // Produces for example "Legs sequence name=: <name> 12"; the four numbers before the
            // flag are the colour and alpha values used with ALPHA_FOR_COLOR.
            StateEngine3D.STATE_font_write_text(m_frame_number_font, str + ": " + sequence_name + " " + frame_number, x, y,
                    255, 255, 255, 120, (uint)Color_flags.ALPHA_FOR_COLOR, Int32.MaxValue);
        }

        /*this is a very important function to load md3 models.
         * file_name is the name of the model itself (a .MD3 file).
         * bmp_file is the dafault bitmap (skin) that covers the object model
         * cfg_file is a large string, ment to contain old-style Quake animation data. 
         * For the Quake torso and legs .MD3 models provided here, there is no such data, as the 
         * animation data is contained in the animation.cfg file. For models that
         * have no predefined animations, such as the "head.md3" model here,
         * consider this variable to be NULL.
         * token is the name of the prefix for the animation sequences (see the 3dstate manual).
         */
        private uint load_object(string file_name, string bmp_file, string cfg_file, string token)
        {
            // Uses the MD3 loader with animation config and sequence prefix when cfg_file is
            // given, otherwise the plain loader. Returns 0 only when the model fails to load; a
            // missing or unloadable skin still returns the object, just without a bitmap.
            uint obj;
            uint bitmap;

            if (!String.IsNullOrEmpty(cfg_file))
                obj = StateEngine3D.STATE_object_md3_create_from_file(file_name, cfg_file, token);
            else
                obj = StateEngine3D.STATE_object_create_from_file(file_name);
            if (obj == 0) return 0;

            if (String.IsNullOrEmpty(bmp_file)) return obj;

            //Load the bitmap, Note the zero color bitmap.
            bitmap = StateEngine3D.STATE_bitmap_load(bmp_file, -1);
            if (bitmap == 0) return obj; //Weapon has no bitmap

            //load bitmap to the object (see 3dstate manual)
            StateEngine3D.STATE_object_set_bitmap(obj, bitmap, 0);

            return obj;
        }

        /*sets sequence, and also sets the obj parent 3D animation*/
        private uint set_animation_sequence(uint obj, string sequence_name, bool play_backwards)
        {
            // Finds the sequence by name inside the object's animation and makes it current with
            // backwards play set as requested. Returns 0, leaving the object's sequence unchanged,
            // when the object has no animation or the name is not found.
            uint animation_handle = StateEngine3D.STATE_object_get_3D_animation(obj);
            if (animation_handle == 0) return 0;

            uint seq = StateEngine3D.STATE_3D_sequence_get_using_name(animation_handle, sequence_name);
            if (seq == 0) return 0;

            StateEngine3D.STATE_object_set_3D_sequence(obj, seq, 0); //Set the sequence
            StateEngine3D.STATE_3D_sequence_backwards_play(seq, play_backwards);

            return seq;
        }

        /// <summary>
        /// The parts must be loaded before they are connected, and sequences chosen before the
        /// lists are filled so the display has a current sequence. Head and weapon pass no cfg and
        /// so use the plain loader; the weapon also gets no skin.
        /// </summary>
        private void load_model()
        {
            //WARNING: we must use 3dstate.h names (e.g., "LEGS_"), not q3 names (e.g., "BOTH_"))
            m_legs_obj = load_object(@"..\..\..\..\models\human_character\Lower.md3", @"..\..\..\..\models\human_character\skins\skin1.jpg",
                                     @"..\..\..\..\models\human_character\animation.cfg", "LEGS_");
            m_body_obj = load_object(@"..\..\..\..\models\human_character\Upper.md3", @"..\..\..\..\models\human_character\skins\skin1.jpg",
                                     @"..\..\..\..\models\human_character\animation.cfg", "TORSO_");
            m_head_obj = load_object(@"..\..\..\..\models\human_character\Head.md3", @"..\..\..\..\models\human_character\skins\skin1.jpg", null, null);
            m_weapon_obj = load_object(@"..\..\..\..\models\human_character\railgun.md3", null, null, null);

            // The legs are the root: the body hangs on the legs, and the head and weapon on the
            // body.
            StateEngine3D.STATE_object_md3_connect_models_automatic(m_legs_obj, m_body_obj);
            StateEngine3D.STATE_object_md3_connect_models_automatic(m_body_obj, m_head_obj); //connect head to body
            StateEngine3D.STATE_object_md3_connect_models_automatic(m_body_obj, m_weapon_obj);

            //choose default sequences
            set_animation_sequence(m_legs_obj, "LANDB", false);
            set_animation_sequence(m_body_obj, "STAND", false);

            fill_sequence_listbox(listBox_legs, m_legs_obj);
            fill_sequence_listbox(listBox_body, m_body_obj);
        }

        //In this class we'll hold the sequence name, and the handle
        private class sequence_item
        {
            public string name; //name for the ListBox
            public uint seq_handle; //sequence handle

            public sequence_item(uint handle, string seq_name)
            {
                name = seq_name;
                seq_handle = handle;
            }

            public override string ToString()
            {
                if (name == null) return "no name";
                return name;
            }
        };

        /// <summary>
        /// Walks the animation's sequences with get_first and get_next until 0, adding items like
        /// "name (12 frames)". When the object or its animation is 0, it returns before Clear, so
        /// the list keeps its previous items.
        /// </summary>
        private void fill_sequence_listbox(ListBox lb, uint obj)
        {
            if (obj == 0) return;

           uint animation_handle = StateEngine3D.STATE_object_get_3D_animation(obj);
            if (animation_handle == 0) return;

            lb.Items.Clear(); //Erase all items
            uint seq = StateEngine3D.STATE_3D_sequence_get_first(animation_handle);
            while (seq != 0)
            {
                string name = StateEngine3D.STATE_3D_sequence_get_name2(seq);
                int frames = StateEngine3D.STATE_3D_sequence_get_number_of_frames(seq);
                sequence_item item = new sequence_item(seq, name + " ("+frames+" frames)");
                lb.Items.Add(item);

                seq = StateEngine3D.STATE_3D_sequence_get_next(seq);
            }
        }

        /// <summary>
        /// The flag is set on the sequence handle, so a sequence picked later from the list does
        /// not get the checkbox state applied.
        /// </summary>
        private void checkBox_reverse_legs_CheckedChanged(object sender, EventArgs e)
        {
            uint seq = StateEngine3D.STATE_object_get_3D_sequence(m_legs_obj);
            if (seq == 0) return;

            if (checkBox_reverse_legs.Checked)
                StateEngine3D.STATE_3D_sequence_backwards_play(seq, true);
            else
                StateEngine3D.STATE_3D_sequence_backwards_play(seq, false);
        }

        private void checkBox_reverse_body_CheckedChanged(object sender, EventArgs e)
        {
            uint seq = StateEngine3D.STATE_object_get_3D_sequence(m_body_obj);
            if (seq == 0) return;
            if (checkBox_reverse_body.Checked)
                StateEngine3D.STATE_3D_sequence_backwards_play(seq, true);
            else
                StateEngine3D.STATE_3D_sequence_backwards_play(seq, false);
        }

        /// <summary>
        /// Zoom lasts only while the mouse button is held; MouseUp on either button returns to
        /// idle.
        /// </summary>
        private void button_closer_MouseDown(object sender, MouseEventArgs e)
        {
            m_zoom_mode = ZoomMode.closer;
        }

        private void button_closer_MouseUp(object sender, MouseEventArgs e)
        {
            m_zoom_mode = ZoomMode.idle;
        }

        private void button_away_MouseDown(object sender, MouseEventArgs e)
        {
            m_zoom_mode = ZoomMode.away;
        }

        private void button_away_MouseUp(object sender, MouseEventArgs e)
        {
            m_zoom_mode = ZoomMode.idle;
        }

        /// <summary>
        /// The camera at (50,0,0) aimed at the origin matches zoom_camera's X range. Idle is hooked
        /// last so OnIdle never renders before the model and camera exist.
        /// </summary>
        private void _3D_Animation2_Load(object sender, EventArgs e)
        {
            load_model();

            StateEngine3D.STATE_engine_set_background_color(0, 0, 0);
            m_camera = StateEngine3D.STATE_camera_get_default_camera();
            StateEngine3D.STATE_camera_set_location(m_camera, 50, 0, 0);
            StateEngine3D.STATE_camera_point_at(m_camera, 0, 0, 0);

 
            double[] dl = new double[3] { 1.0,1.0,0.0 };
            // The direction is (1,1,0); the light handle is not kept.
            uint light = StateEngine3D.STATE_light2_create_directional_light("my_light", dl);
 
            //Render the scene when gui is not busy
            m_idleEventHandler = new EventHandler(OnIdle);
            Application.Idle += m_idleEventHandler;
        }

        private void _3D_Animation2_FormClosing(object sender, FormClosingEventArgs e)
        {
            m_exiting = true;
            Application.Idle -= m_idleEventHandler;
        }

        /// <summary>
        /// The designer sets minimum 0.1 and step 0.1; the value goes only to the legs' current
        /// sequence.
        /// </summary>
        private void numericUpDown1_legs_speed_ValueChanged(object sender, EventArgs e)
        {
            uint seq = StateEngine3D.STATE_object_get_3D_sequence(m_legs_obj);
            if (seq == 0) return;
            StateEngine3D.STATE_3D_sequence_set_speed(seq, (double)numericUpDown_legs_speed.Value);
        }

        private void numericUpDown_body_speed_ValueChanged(object sender, EventArgs e)
        {
            uint seq = StateEngine3D.STATE_object_get_3D_sequence(m_body_obj);
            if (seq == 0) return;
            StateEngine3D.STATE_3D_sequence_set_speed(seq, (double)numericUpDown_body_speed.Value);
        }
        /*play/pause animation applied to the 3D object*/
        private void button_play_pause_object(Button button, uint obj, bool reverse_play)
        {
            uint seq = StateEngine3D.STATE_object_get_3D_sequence(obj);
            if (seq == 0) return;

            if (StateEngine3D.STATE_3D_sequence_is_paused(seq) == 1)
            {
                StateEngine3D.STATE_3D_sequence_play(seq);
                if (reverse_play) StateEngine3D.STATE_3D_sequence_backwards_play(seq, true);
                button.Text = "Pause";
            }
            else
            {
                StateEngine3D.STATE_3D_sequence_pause(seq);
                button.Text = "Play";
            }
        }

        private void button_play_pause_legs_Click(object sender, EventArgs e)
        {
            Button button = (Button)sender;
            button_play_pause_object(button, m_legs_obj, checkBox_reverse_legs.Checked);
        }

        private void button_play_pause_body_Click(object sender, EventArgs e)
        {
            Button button = (Button)sender;
            button_play_pause_object(button, m_body_obj, checkBox_reverse_body.Checked);
        }

        /// <summary>
        /// Loads the chosen file afresh on every change and applies it to legs, body and head; the
        /// weapon keeps its own look.
        /// </summary>
        private void listBox_skins_SelectedIndexChanged(object sender, EventArgs e)
        {
            int skin_index = listBox_skins.SelectedIndex;
            string str = m_skin_files[skin_index];
            uint bitmap = StateEngine3D.STATE_bitmap_load(str, -1);
            if (bitmap == 0) return;

            StateEngine3D.STATE_object_set_bitmap(m_legs_obj, bitmap, 0);
            StateEngine3D.STATE_object_set_bitmap(m_body_obj, bitmap, 0);
            StateEngine3D.STATE_object_set_bitmap(m_head_obj, bitmap, 0);
        }

        private void checkBox_weapon_CheckedChanged(object sender, EventArgs e)
        {
            if (checkBox_weapon.Checked)
                StateEngine3D.STATE_object_enable(m_weapon_obj);
            else
                StateEngine3D.STATE_object_disable(m_weapon_obj);
        }

        /// <summary>
        /// Unlike set_animation_sequence, this sets no backwards play, so the reverse checkbox is
        /// not applied to the new sequence.
        /// </summary>
        private void listBox_body_SelectedIndexChanged(object sender, EventArgs e)
        {
            sequence_item si = (sequence_item)listBox_body.SelectedItem;
            if (si == null) return;
            StateEngine3D.STATE_object_set_3D_sequence(m_body_obj, si.seq_handle, 300);
            
        }

        private void listBox_legs_SelectedIndexChanged(object sender, EventArgs e)
        {
            sequence_item si = (sequence_item)listBox_legs.SelectedItem;
            if (si == null) return;

            StateEngine3D.STATE_object_set_3D_sequence(m_legs_obj, si.seq_handle, 300);
        }

        private void label5_Click(object sender, EventArgs e)
        {

        }
    }
}
