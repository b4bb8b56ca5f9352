/*
 * Lists 3D model files from a folder in the list box and, when one is picked, loads it, fits the
 * camera to its size and renders it into the picture box on a timer. The handle m_3d_obj (0
 * meaning none), the camera distance fields and no_object_was_loaded are shared by the load path
 * and the tick path. The timer and the light are set up once, by first_time_init, only after a
 * model loads with a non-zero size, so nothing renders on a tick before that.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

namespace Viewer
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Each pattern is searched separately and the results appended, so the list comes out
        /// grouped by extension in this order.
        /// </summary>
        string[] m_3dfile_types = new string[] 
        {
            "*.3dstate",
            "*.morfit",
            "*.state",
            "*.wld",
            "*.x"
        };

        /// <summary>
        /// Checked by timer_Tick before rotating and by load_object before deleting the previous
        /// model.
        /// </summary>
        uint m_3d_obj = 0;
        /// <summary>
        /// Stays 0 until create_light runs; both callers check for 0 first, so the light is created
        /// at most once.
        /// </summary>
        uint m_light = 0;
        /// <summary>
        /// Cleared only by first_time_init, so a load that fails or has zero size leaves it true.
        /// </summary>
        bool no_object_was_loaded = true;
        Timer m_timer = null;

        /// <summary>
        /// Set by load_object from the model's largest dimension: for 100 that gives min 25, max
        /// 400, start 100 and step 4; the A and Z keys then move the distance by the step within
        /// these limits.
        /// </summary>
        double m_camera_min_distance_to_object;
        double m_camera_max_distance_to_object;
        double m_camera_distance_to_object;
        double m_step;

        public Form1()
        {
            // Must run before Form1_Load, which reads checkBox_sub_folders.
            InitializeComponent();
        }

        private void Form1_Load(object sender, EventArgs e)
        {
            // A relative path, resolved against the working directory. If it does not exist, the
            // list stays empty.
            fill_list_box_with_files(
                "..\\..\\..\\..\\models",
                m_3dfile_types, 
                checkBox_sub_folders.Checked);
        }

        private void init_timer()
        {
            m_timer = new Timer();
            // A WinForms Timer ticks on the UI thread, so rendering never overlaps the event
            // handlers; the real rate is bounded by the system timer resolution, not 1 ms.
            m_timer.Interval = 1;
            m_timer.Tick += timer_Tick;
            m_timer.Start();
        }

        private void Form1_FormClosing(object sender, FormClosingEventArgs e)
        {
            // m_timer is null if no model ever finished first_time_init.
            if (m_timer != null) m_timer.Stop();
        }

        void handle_mouse_dragging()
        {
            // Handle mouse:
            double[] delta = { 0, 0, 0 };
            // The camera orbit uses the distance from before this tick's key checks, so a zoom
            // step shows on the next tick.
            uint camera = _3dstate._3D.STATE_camera_get_default_camera();
            _3dstate._3D.STATE_camera_move_around_point_according_to_mouse_position(
                camera, delta, m_camera_distance_to_object, 1, 0);

            // Zoom in/out using A,Z keys:            
            if (_3dstate._3D.GetAsyncKeyState(Keys.A) < 0)
                if (m_camera_distance_to_object > m_camera_min_distance_to_object)
                    m_camera_distance_to_object -= m_step;

            // A negative key state counts as held; the limit is tested before stepping, so with
            // min 25, step 4 and distance 27 one press gives 23.
            if (_3dstate._3D.GetAsyncKeyState(Keys.Z) < 0)
                if (m_camera_distance_to_object < m_camera_max_distance_to_object)
                    m_camera_distance_to_object += m_step;
        }

        private void timer_Tick(object sender, EventArgs e)
        {
            // Camera input is applied before rendering so the frame reflects it.
            handle_mouse_dragging();

            IntPtr window_handle = pictureBox_rendering_window.Handle;
            // Rendering happens even with no model; only the rotation below needs one.
            _3dstate._3D.STATE_engine_render(window_handle, 0);

            if (m_3d_obj == 0) return;

            // The turn is a fixed 0.4 per tick, so its speed follows the tick rate.
            if (checkBox_auto_turn.Checked)
                _3dstate._3D.STATE_object_rotate_z(m_3d_obj, 0.4, 1);
        }

        // Select a new folder, and show its files:
        private void button_browse_Click(object sender, EventArgs e)
        {
            FolderBrowserDialog fbd = new FolderBrowserDialog();
            string current_folder = Directory.GetCurrentDirectory();
            // Starts the dialog at the same relative folder that Form1_Load lists.
            fbd.SelectedPath = "..\\..\\..\\..\\models";
            DialogResult result = fbd.ShowDialog();
            if (result != DialogResult.OK) return;

            string folder = fbd.SelectedPath;
            if (string.IsNullOrEmpty(folder)) return;

            fill_list_box_with_files(folder, m_3dfile_types, checkBox_sub_folders.Checked);
        }
        
        // Shows all 3d model files in the selected folder/sub-folders:
        int fill_list_box_with_files(
            string folder, 
            string[] file_types, 
            bool include_sub_directories)
        {
            textBox_folder.Text = folder;
            SearchOption search_option = SearchOption.AllDirectories;
            // Unchecked limits the search to the chosen folder; checked searches every folder
            // below it too.
            if (include_sub_directories == false) search_option = SearchOption.TopDirectoryOnly;
            List<string> filenames =
                get_all_filenames_in_folder(folder, file_types, search_option);
            // Replaces, not appends, the previous folder's files.
            listBox_models.Items.Clear();
            foreach (string f in filenames)
                listBox_models.Items.Add(f);
            if (listBox_models.Items.Count>0)
                label_select_object.Visible = true;
            else
                label_select_object.Visible = false;
            // Both callers ignore this count.
            return filenames.Count;
        }

        // Show all 3D files found in the selected folder/sub-folders:
        private List<string> get_all_filenames_in_folder(
            string folder,
            string[] filters,
            SearchOption search_option)
        {
            List<string> files = new List<string>();
            // Directory.GetFiles throws for a folder that does not exist; it has no files to list.
            if (!Directory.Exists(folder))
                return files;
            foreach (string file_type in filters)
            {
                // The order within one pattern is whatever Directory.GetFiles returns.
                string[] new_files = Directory.GetFiles(folder, file_type, search_option);
                foreach (string new_file in new_files)
                    files.Add(new_file);
            }
            return files;
        }
        
        // When object is clicked, load it:
        private void listBox_models_SelectedIndexChanged(object sender, EventArgs e)
        {
            object item = listBox_models.SelectedItem;
            // Null when nothing is selected.
            if (item == null) return;
            load_object(item.ToString());
            label_instructions.Visible = true;
        }

        // Load the selected 3d model:
        private void load_object(string file_name)
        {
            // Delete old object:
            if (m_3d_obj != 0)
            {
                // Deleting first keeps at most one model loaded, and zeroing the handle means a
                // failed create below leaves 0, not a stale handle.
                _3dstate._3D.STATE_object_delete(m_3d_obj);
                m_3d_obj = 0;
            }

            // Load new object:
            m_3d_obj = _3dstate._3D.STATE_object_create_from_file(file_name);
            if (m_3d_obj == 0)
            {
                MessageBox.Show("Failed to load model: \r\n" + file_name,
                    "Failed to load model");
                // The timer, if already running, keeps rendering with no model to rotate.
                return;
            }

            // ### possible issue - the rendering engine must have at least
            // one object in order to set view_port, yet on first time we must
            // set view_port otherwise we get a black screen on rendering. 
            // Solution for now - call engine render before getting object dimensions: 
            if (no_object_was_loaded)
            {
                IntPtr window_handle = pictureBox_rendering_window.Handle;
                _3dstate._3D.STATE_engine_render(window_handle, 0);
            }

            double width, height, depth;
            // Only the largest of the three values is used, so the order of the out arguments does
            // not affect the camera.
            _3dstate._3D.STATE_object_get_dimensions(m_3d_obj, out depth, out width, out height);
            double max_dimension = Math.Max(height, depth);
            max_dimension = Math.Max(max_dimension, width);
            if (max_dimension <= 0)
            {
                MessageBox.Show("Model volume is 0.\r\nModel=\r\n" + file_name,
                    "Model volume is 0");
                // The model stays loaded but the camera fields keep their previous values, and on
                // a first load first_time_init is not reached.
                return;
            }

            // Set camera according to model's dimensions:
            m_camera_min_distance_to_object = max_dimension / 4;
            m_camera_max_distance_to_object = max_dimension * 4;
            m_camera_distance_to_object = max_dimension;
            m_step = max_dimension / 25;
            uint camera = _3dstate._3D.STATE_camera_get_default_camera();            
            // Places the camera on the x axis at the same distance that
            // m_camera_distance_to_object starts at, aimed at the origin.
            _3dstate._3D.STATE_camera_set_location(camera, max_dimension, 0, 0);
            _3dstate._3D.STATE_camera_point_at(camera, 0, 0, 0);
            // Scales with the model: a dimension of 100 gives 1.
            _3dstate._3D.STATE_camera_set_distance_from_eye(camera, max_dimension / 100);

            // Runs after the camera is set, so the first tick already uses it.
            if (no_object_was_loaded)
                first_time_init();
        }

        // Call once after an object was loaded:
        private void first_time_init()
        {
            _3dstate._3D.STATE_engine_show_frames_per_second_rate(-1);
            // A light toggle before this load may have made the light already.
            if (m_light == 0) create_light();
            // The timer is started only here, once.
            init_timer();
            no_object_was_loaded = false;
        }
        
        private void checkBox_light_CheckedChanged(object sender, EventArgs e)
        {
            // The checkbox starts checked, so first_time_init creates the light before any toggle.
            if (checkBox_light.Checked)
            {
                if (m_light == 0) create_light();
                // Lighting is re-enabled globally before this light, the reverse of the order used
                // when turning it off.
                _3dstate._3D.STATE_light2_disable_all_lighting(false);
                _3dstate._3D.STATE_light2_enable(m_light);
            }
            else
            {
                _3dstate._3D.STATE_light2_disable(m_light);
                _3dstate._3D.STATE_light2_disable_all_lighting(true);
            }
        }

        // Light the current model with a parallel light:
        private void create_light()
        {
            // Points equally down the negative x, y and z axes.
            double[] direction = { -1, -1, -1 };
            m_light = _3dstate._3D.STATE_light2_create_directional_light(
                "my_light", direction);
        }

        private void button_help_Click(object sender, EventArgs e)
        {
            // The steps listed here match the controls: Select Folder, the list box on the right,
            // and A and Z for zoom.
            MessageBox.Show(
                "This viewer will show you all the 3D models in the " +
                "selected folder and sub folders (if checked).\r\n\r\n" +
                "1) First select a folder (by clicking on the select " +
                "folder button)\r\n\r\n" +
                "2) Click on one of the 3d models showing at the list " +
                "appearing at the right\r\n\r\n" +
                "3) Use the Keys A,Z to zoom in and out. You can also " +
                "drag the object with the mouse\r\n\r\nEnjoy !",
                "Help",
                MessageBoxButtons.OK,
                MessageBoxIcon.Information);
        }
    }
}
