using System;
using System.Windows.Forms;
using _3dstate;

namespace _3D_animation1
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Set when closing starts, so an Idle event that arrives afterwards does nothing.
        /// </summary>
        bool m_exiting = false;
        EventHandler m_idleEventHandler;

        /// <summary>
        /// Engine handles; 0 means none loaded or the call failed.
        /// </summary>
        uint m_md2_object = 0;
        uint m_skin_bmp = 0;
        uint m_camera = 0;
        uint m_light = 0;
        uint m_3d_animation = 0;
        uint m_frame_number_font = 0;

        /// <summary>
        /// Per-tick amounts applied on every idle pass, so actual speed depends on how often Idle
        /// fires.
        /// </summary>
        double STEP = 0.3;
        double ANGLES = 1;

        private ZoomMode m_zoom_mode = ZoomMode.idle;


        public Form1()
        {
            InitializeComponent();
        }

        void fill_sequence_listbox()
        {
            listBox_sequences.Items.Clear();
            // Walks the sequence list until the engine returns 0; an animation with no sequences
            // leaves the box empty.
            uint seq = _3D.STATE_3D_sequence_get_first(m_3d_animation);
            while (seq != 0)
            {
                string seq_name = _3D.STATE_3D_sequence_get_name2(seq);
                int n_frames = _3D.STATE_3D_sequence_get_number_of_frames(seq);
                // A sequence named walk with 6 frames shows as "walk (6 frames)".
                sequence_item item = new sequence_item(seq, seq_name + " (" + n_frames + " frames)");
                listBox_sequences.Items.Add(item);

                seq = _3D.STATE_3D_sequence_get_next(seq);
            }
        }

        void load_md2_object(string file_name)
        {
            // Only one model is kept; the previous one is deleted before its handle is
            // overwritten.
            if (m_md2_object != 0) // purge it!
                _3D.STATE_object_delete(m_md2_object);
            // Its sequences go with it, also when the new file fails to load.
            listBox_sequences.Items.Clear();

            m_md2_object = _3D.STATE_object_create_from_file(file_name);
            // Load failed, so there are no sequences or label to set up.
            if (m_md2_object == 0)
                return;
            m_3d_animation = _3D.STATE_object_get_3D_animation(m_md2_object);
            if (m_3d_animation == 0)
                return;

            fill_sequence_listbox();

            string name = _3D.STATE_3D_animation_get_name2(m_3d_animation);
            object_set_text(m_md2_object, name);
        }


        void set_skin(string file_name)
        {
            if (m_skin_bmp != 0) // purge it!
                _3D.STATE_bitmap_unload(m_skin_bmp);

            m_skin_bmp = _3D.STATE_bitmap_load(file_name, -1);
            _3D.STATE_object_set_bitmap(m_md2_object, m_skin_bmp, 0);
        }
        private void Form1_Load(object sender, EventArgs e)
        {
            // The model must be loaded first, because set_skin attaches the bitmap to
            // m_md2_object.
            load_md2_object(@"..\..\..\..\models\md2\Mclain.md2");
            set_skin(@"..\..\..\..\models\md2\Mclain_3d");

            _3D.STATE_engine_set_background_color(0, 0, 0);

            m_camera = _3D.STATE_camera_get_default_camera();
            // The camera sits on the x axis facing the origin, which is why zoom_camera only
            // checks x.
            _3D.STATE_camera_set_location(m_camera, 50, 0, 0);
            _3D.STATE_camera_point_at(m_camera, 0, 0, 0);

            // This event will be called when our program is in idle.
            m_idleEventHandler = new EventHandler(OnIdle);
            // Kept in a field so the same delegate instance can be removed in Form1_FormClosing.
            Application.Idle += m_idleEventHandler;

        }

        private void Form1_FormClosing(object sender, FormClosingEventArgs e)
        {
            m_exiting = true;

            // We don't want the OnIdle() method being called when this window
            // is closing.
            Application.Idle -= m_idleEventHandler;
        }

        /// <summary>
        /// One render pass per Idle event.
        /// </summary>
        private void OnIdle(object sender, EventArgs e)
        {
            if (m_exiting) // Before the program is closed the m_exiting is set to TRUE.
                return; // The program shouldn't go any further.

            if (_3D.STATE_engine_is_engine_empty() == 1)
                return; // No objects to render
            // Mono raises Idle inside a modal dialog's loop too; nothing here runs while one is open.
            foreach (Form form in Application.OpenForms) if (form.Modal) return;

            // From the page created on our C# form for rendering, we get a Windows handle.
            // We pass this handle to the STATE SDK, so it will render to it.
            IntPtr handle = pictureBox_rendering_window.Handle;

            // Render everything what we have set so far.
            _3D.STATE_engine_render(handle, 0);

            // zoom (if necessary)
            zoom_camera();

            write_frame_number("Sequence name=", m_md2_object, 0, 10);

            // slightly turn them
            if (checkBox_auto_turn.Checked)
                _3D.STATE_object_rotate_z(m_md2_object, ANGLES, 1);

            // Now our job is done, we return. OnIdle will be called by the GUI when there are not messages in the queue.
        }

        /// <summary>
        /// Runs once per idle pass while a zoom button is held, moving STEP each time.
        /// </summary>
        void zoom_camera()
        {
            if (m_zoom_mode == ZoomMode.idle)
                return;

            double x, y, z;
            _3D.STATE_camera_get_location(m_camera, out x, out y, out z);

            if (m_zoom_mode == ZoomMode.closer)
            {
                // x is kept roughly within 0 to 200. The check comes before the move, so it can
                // overshoot by one step: from x = 0.1 one step of 0.3 reaches -0.2.
                if (x <= 0)
                    return;
                _3D.STATE_camera_move(m_camera, 0, -STEP, 0, 0);
            }
            else
            {
                if (x >= 200)
                    return;
                _3D.STATE_camera_move(m_camera, 0, STEP, 0, 0);
            }
        }

        void object_set_text(uint obj, string txt)
        {
            uint font = _3D.STATE_font_create("Ariel", 14, 1);

            double[,] vertexes = new double[2, 3];
            _3D.STATE_object_get_bounding_box(obj, vertexes);
            // Height is the z extent of the bounding box (min corner row 0, max corner row 1). For
            // z from -20 to 20 this gives 40.
            double y_length = vertexes[1, 2] - vertexes[0, 2];

            // Text is placed at three quarters of that height, 30 in the example above.
            double[] position = { 0, 0, y_length * 0.75 };

            _3D.STATE_object_add_text(obj, font, txt,
                255, 0, 0, // red letters
                3, 3, position);
        }

        void write_frame_number(string str, uint obj, int x, int y)
        {
            string seq_name = "error";
            // "error" and -1 are shown when the object has no current sequence.
            int n = -1;

            uint seq = _3D.STATE_object_get_3D_sequence(obj);
            if (seq != 0)
            {
                seq_name = _3D.STATE_3D_sequence_get_name2(seq);
                n = (int)_3D.STATE_3D_sequence_get_current_frame(seq);
            }

            // We will write to the screen a white text. The engine frees no font, so one is made
            // for all frames.
            if (m_frame_number_font == 0)
                m_frame_number_font = _3D.STATE_font_create("Ariel", 14, 1);
            _3D.STATE_font_write_text(m_frame_number_font, str + ": " + seq_name + " " + n, x, y, 255, 255, 255, 120, 0, int.MaxValue);
        }


        //
        // Load md2 object
        //
        private void button_load_object_Click(object sender, EventArgs e)
        {
            // We use a dialog from the Windows API for choosing a file

            OpenFileDialog fileDialog = new OpenFileDialog();
            fileDialog.InitialDirectory = @"..\..\..\..\models\md2\"; // start in this directory
            fileDialog.Filter = "Md2 files (*.md2)|*.md2|All files (*.*)|*.*"; // list only md2 files

            DialogResult res = fileDialog.ShowDialog();        // show the dialog

            if (res != DialogResult.OK) return;                // check if user pressed OK
            if (String.IsNullOrEmpty(fileDialog.FileName)) return; // check if user pressed Cancel

            // OK, the user pressed the "OK" and chose somewhere an md2 file.
            // Let's see if we can load it.
            load_md2_object(fileDialog.FileName);
        }

        private void button_load_skin_Click(object sender, EventArgs e)
        {
            // We use a dialog from the Windows API for choosing a file

            OpenFileDialog fileDialog = new OpenFileDialog();
            fileDialog.InitialDirectory = @"..\..\..\..\models\md2\"; // start in this directory
            fileDialog.Filter = "bmp files (*.bmp)|*.bmp|All files (*.*)|*.*"; // list only bmp files

            DialogResult res = fileDialog.ShowDialog();        // show the dialog

            if (res != DialogResult.OK) return;                // check if user pressed OK
            if (String.IsNullOrEmpty(fileDialog.FileName)) return; // check if user pressed Cancel

            set_skin(fileDialog.FileName);
        }

        /// <summary>
        /// ListBox item that displays through ToString and carries the engine sequence handle.
        /// </summary>
        class sequence_item
        {
            public string name;
            public uint seq_handle;

            public sequence_item(uint handle, string seq_name)
            {
                name = seq_name;
                seq_handle = handle;
            }

            public override string ToString()
            {
                if (name == null) return "no name"; else return name;
            }
        }

        private void listBox_sequences_SelectedIndexChanged(object sender, EventArgs e)
        {
            sequence_item item = (sequence_item)listBox_sequences.SelectedItem;
            // SelectedItem is null when the selection is cleared, for example when the list is
            // refilled.
            if (item == null) return;
            _3D.STATE_object_set_3D_sequence(m_md2_object, item.seq_handle, 1000);
        }

        private void button_play_pause_Click(object sender, EventArgs e)
        {
            uint seq = _3D.STATE_object_get_3D_sequence(m_md2_object);
            if (seq == 0) return;

            if (_3D.STATE_3D_sequence_is_paused(seq) == 1)
            {
                _3D.STATE_3D_sequence_play(seq);
                // Reverse is re-applied on resume so playback direction matches the checkbox.
                if (checkBox_reverse.Checked)
                    _3D.STATE_3D_sequence_backwards_play(seq, true);
                // The button text names the action the next click will perform.
                button_play_pause.Text = "Pause";
            }
            else
            {
                _3D.STATE_3D_sequence_pause(seq);
                button_play_pause.Text = "Play";
            }
        }


        private void checkBox_reverse_CheckedChanged(object sender, EventArgs e)
        {
            uint seq = _3D.STATE_object_get_3D_sequence(m_md2_object);
            // With no current sequence, the change is ignored.
            if (seq == 0) return;
            if (checkBox_reverse.Checked)
            {
                _3D.STATE_3D_sequence_backwards_play(seq, true);
            }
            else
                _3D.STATE_3D_sequence_backwards_play(seq, false);
        }

        private void numericUpDown1_ValueChanged(object sender, EventArgs e)
        {
            uint seq = _3D.STATE_object_get_3D_sequence(m_md2_object);
            if (seq == 0) return;

            // The designer limits this to a minimum of 0.1 in 0.1 steps, starting at 1.
            _3D.STATE_3D_sequence_set_speed(seq, (double)numericUpDown1.Value);
        }

        enum ZoomMode { idle, closer, away };

        private void button_closer_MouseDown(object sender, MouseEventArgs e)
        {
            // Zoom continues for as long as the button is held down and stops on MouseUp.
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

        private void create_light()
        {
            double[] light_direction = { -1, -1, -1 };
            m_light = _3D.STATE_light2_create_directional_light("my_light", light_direction);
        }

        private void checkBox_light_CheckedChanged(object sender, EventArgs e)
        {
            if (checkBox_light.Checked)
            {
                // The light is created on the first check only and reused afterwards.
                if (m_light == 0) create_light();
                // Global lighting is switched back on before enabling this light.
                _3D.STATE_light2_disable_all_lighting(false);
                _3D.STATE_light2_enable(m_light);
            }
            else
                _3D.STATE_light2_disable_all_lighting(true);
        }
    }
}
