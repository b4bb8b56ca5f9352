/*
 * Drives a tank across a 3D terrain world that the _3DST engine renders into a picture box, with a
 * side panel that configures the chase camera and the sound. Tank_Load loads the font, sounds,
 * world, tank, bomb and explosion templates, sets up the camera and fog, and then hooks
 * Application.Idle so that OnIdle runs the per-frame loop. Each frame renders, launches bombs on
 * Ctrl, explodes bombs that have reached the ground, reads the F1, F and V keys, and then moves
 * the tank and keeps both tank and camera in bounds. State shared across frames lives in fields:
 * engine handles, the live bomb list, the tank speed and the fog distance. The panel's handlers
 * write their values straight to the camera handle that load_world stores in m_camera.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Math3D;
using _3DST = _3dstate._3D;

namespace Tank
{
	/// <summary>
	/// The form owns both the rendering surface and the control panel. Engine calls all go through
	/// the static _3DST functions, and the uint fields below hold handles that those functions
	/// returned.
	/// </summary>
	public class Tank : System.Windows.Forms.Form
	{
		private PictureBox pictureBox_rendering_window;
		private RadioButton radioButton_precise;
		private GroupBox groupBox1;
		private Label label1;
		private RadioButton radioButton_no_chase;
		private RadioButton radioButton_location;
		private RadioButton radioButton_flexible;
		private NumericUpDown numericUpDown_distance;
		private Label label2;
		private Label label3;
		private GroupBox groupBox2;
		private NumericUpDown numericUpDown_y_offset;
		private NumericUpDown numericUpDown_x_offset;
		private Label label4;
		private NumericUpDown numericUpDown_z_offset;
		private Label label5;
		private Label label6;
		private NumericUpDown numericUpDown_chase_softness;
		private CheckBox checkBox_background_music;
		private GroupBox groupBox3;
		private CheckBox checkBox_tank_engine_sound;
		private TextBox textBox_last_explosion_volume;
		private Label label7;
		/// <summary>
		/// Kept in a field so that Tank_FormClosing can unsubscribe the same delegate instance from
		/// Application.Idle.
		/// </summary>
		private EventHandler m_idleEventHandler;

		/// <summary>
		/// Engine handles are filled in by Tank_Load and the load_* methods. A 0 from
		/// object_create_from_file is treated as a load failure in load_tank, load_bomb and
		/// load_explosion.
		/// </summary>
		private uint m_background_music;
		private uint m_tank_engine_sound;
		private uint m_ariel18;
		private uint m_tank_object;
		private uint m_camera;
		/// <summary>
		/// Read from the model's dimensions in load_tank and passed to drop_down_fast on every
		/// frame in move_tank.
		/// </summary>
		private double m_tank_height;
		/// <summary>
		/// These two are disabled templates; each bomb and each explosion on screen is a duplicate
		/// of one of them.
		/// </summary>
		private uint m_bomb_object;
		private uint m_explosion_object;
		private uint m_explosion_sound;
		protected override void Dispose (bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Designer layout. The picture box fills the left side and stretches with the form, while
		/// the group boxes and up-down controls are anchored top-right. The event wiring here ties
		/// each control to one of the handlers further down.
		/// </summary>
		private void InitializeComponent ()
		{
			this.pictureBox_rendering_window = new System.Windows.Forms.PictureBox();
			this.radioButton_precise = new System.Windows.Forms.RadioButton();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.radioButton_no_chase = new System.Windows.Forms.RadioButton();
			this.radioButton_location = new System.Windows.Forms.RadioButton();
			this.radioButton_flexible = new System.Windows.Forms.RadioButton();
			this.label1 = new System.Windows.Forms.Label();
			this.numericUpDown_distance = new System.Windows.Forms.NumericUpDown();
			this.label2 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.numericUpDown_z_offset = new System.Windows.Forms.NumericUpDown();
			this.label5 = new System.Windows.Forms.Label();
			this.numericUpDown_y_offset = new System.Windows.Forms.NumericUpDown();
			this.label4 = new System.Windows.Forms.Label();
			this.numericUpDown_x_offset = new System.Windows.Forms.NumericUpDown();
			this.label6 = new System.Windows.Forms.Label();
			this.numericUpDown_chase_softness = new System.Windows.Forms.NumericUpDown();
			this.checkBox_background_music = new System.Windows.Forms.CheckBox();
			this.groupBox3 = new System.Windows.Forms.GroupBox();
			this.checkBox_tank_engine_sound = new System.Windows.Forms.CheckBox();
			this.label7 = new System.Windows.Forms.Label();
			this.textBox_last_explosion_volume = new System.Windows.Forms.TextBox();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox_rendering_window)).BeginInit();
			this.groupBox1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDown_distance)).BeginInit();
			this.groupBox2.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDown_z_offset)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDown_y_offset)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDown_x_offset)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDown_chase_softness)).BeginInit();
			this.groupBox3.SuspendLayout();
			this.SuspendLayout();
			// 
			// pictureBox_rendering_window
			// 
			this.pictureBox_rendering_window.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.pictureBox_rendering_window.Location = new System.Drawing.Point(0, -1);
			this.pictureBox_rendering_window.Name = "pictureBox_rendering_window";
			this.pictureBox_rendering_window.Size = new System.Drawing.Size(481, 635);
			this.pictureBox_rendering_window.TabIndex = 0;
			this.pictureBox_rendering_window.TabStop = false;
			// 
			// radioButton_precise
			// 
			this.radioButton_precise.AutoSize = true;
			this.radioButton_precise.Location = new System.Drawing.Point(15, 72);
			this.radioButton_precise.Name = "radioButton_precise";
			this.radioButton_precise.Size = new System.Drawing.Size(93, 17);
			this.radioButton_precise.TabIndex = 0;
			this.radioButton_precise.TabStop = true;
			this.radioButton_precise.Text = "Chase Precise";
			this.radioButton_precise.UseVisualStyleBackColor = true;
			this.radioButton_precise.CheckedChanged += new System.EventHandler(this.radioButton_precise_CheckedChanged);
			// 
			// groupBox1
			// 
			this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.groupBox1.Controls.Add(this.radioButton_no_chase);
			this.groupBox1.Controls.Add(this.radioButton_location);
			this.groupBox1.Controls.Add(this.radioButton_flexible);
			this.groupBox1.Controls.Add(this.label1);
			this.groupBox1.Controls.Add(this.radioButton_precise);
			this.groupBox1.Location = new System.Drawing.Point(496, 12);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(213, 202);
			this.groupBox1.TabIndex = 2;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Camera Chase Type";
			// 
			// radioButton_no_chase
			// 
			this.radioButton_no_chase.AutoSize = true;
			this.radioButton_no_chase.Location = new System.Drawing.Point(15, 162);
			this.radioButton_no_chase.Name = "radioButton_no_chase";
			this.radioButton_no_chase.Size = new System.Drawing.Size(72, 17);
			this.radioButton_no_chase.TabIndex = 0;
			this.radioButton_no_chase.TabStop = true;
			this.radioButton_no_chase.Text = "No Chase";
			this.radioButton_no_chase.UseVisualStyleBackColor = true;
			this.radioButton_no_chase.CheckedChanged += new System.EventHandler(this.radioButton_no_chase_CheckedChanged);
			// 
			// radioButton_location
			// 
			this.radioButton_location.AutoSize = true;
			this.radioButton_location.Location = new System.Drawing.Point(15, 132);
			this.radioButton_location.Name = "radioButton_location";
			this.radioButton_location.Size = new System.Drawing.Size(99, 17);
			this.radioButton_location.TabIndex = 0;
			this.radioButton_location.TabStop = true;
			this.radioButton_location.Text = "Chase Location";
			this.radioButton_location.UseVisualStyleBackColor = true;
			this.radioButton_location.CheckedChanged += new System.EventHandler(this.radioButton_location_CheckedChanged);
			// 
			// radioButton_flexible
			// 
			this.radioButton_flexible.AutoSize = true;
			this.radioButton_flexible.Location = new System.Drawing.Point(15, 102);
			this.radioButton_flexible.Name = "radioButton_flexible";
			this.radioButton_flexible.Size = new System.Drawing.Size(93, 17);
			this.radioButton_flexible.TabIndex = 0;
			this.radioButton_flexible.TabStop = true;
			this.radioButton_flexible.Text = "Chase Flexible";
			this.radioButton_flexible.UseVisualStyleBackColor = true;
			this.radioButton_flexible.CheckedChanged += new System.EventHandler(this.radioButton_flexible_CheckedChanged);
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(12, 28);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(177, 26);
			this.label1.TabIndex = 2;
			this.label1.Text = "Set the method in which the camera\r\ntracks/follows/chases the tank";
			// 
			// numericUpDown_distance
			// 
			this.numericUpDown_distance.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			// Chase distance runs from 250 to 30000 in steps of 50 and starts at 1400.
			// make_the_camera_follow_the_tank_automatically reads this starting value.
			this.numericUpDown_distance.Increment = new decimal(new int[] {
            50,
            0,
            0,
            0});
			this.numericUpDown_distance.Location = new System.Drawing.Point(589, 236);
			this.numericUpDown_distance.Maximum = new decimal(new int[] {
            30000,
            0,
            0,
            0});
			this.numericUpDown_distance.Minimum = new decimal(new int[] {
            250,
            0,
            0,
            0});
			this.numericUpDown_distance.Name = "numericUpDown_distance";
			this.numericUpDown_distance.Size = new System.Drawing.Size(114, 20);
			this.numericUpDown_distance.TabIndex = 0;
			this.numericUpDown_distance.Value = new decimal(new int[] {
            1400,
            0,
            0,
            0});
			this.numericUpDown_distance.ValueChanged += new System.EventHandler(this.numericUpDown_distance_ValueChanged);
			// 
			// label2
			// 
			this.label2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(493, 238);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(82, 13);
			this.label2.TabIndex = 4;
			this.label2.Text = "Chase Distance";
			// 
			// label3
			// 
			this.label3.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.label3.AutoSize = true;
			this.label3.Location = new System.Drawing.Point(13, 33);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(14, 13);
			this.label3.TabIndex = 5;
			this.label3.Text = "X";
			// 
			// groupBox2
			// 
			this.groupBox2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.groupBox2.Controls.Add(this.numericUpDown_z_offset);
			this.groupBox2.Controls.Add(this.label5);
			this.groupBox2.Controls.Add(this.numericUpDown_y_offset);
			this.groupBox2.Controls.Add(this.label4);
			this.groupBox2.Controls.Add(this.numericUpDown_x_offset);
			this.groupBox2.Controls.Add(this.label3);
			this.groupBox2.Location = new System.Drawing.Point(496, 281);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new System.Drawing.Size(213, 142);
			this.groupBox2.TabIndex = 6;
			this.groupBox2.TabStop = false;
			this.groupBox2.Text = "Camera Offset";
			// 
			// numericUpDown_z_offset
			// 
			this.numericUpDown_z_offset.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.numericUpDown_z_offset.Increment = new decimal(new int[] {
            50,
            0,
            0,
            0});
			this.numericUpDown_z_offset.Location = new System.Drawing.Point(93, 97);
			this.numericUpDown_z_offset.Maximum = new decimal(new int[] {
            30000,
            0,
            0,
            0});
			// In the decimal int[] form the fourth element carries the sign bit, so -2147483648
			// makes this minimum -30000. Each offset axis therefore runs from -30000 to 30000.
			this.numericUpDown_z_offset.Minimum = new decimal(new int[] {
            30000,
            0,
            0,
            -2147483648});
			this.numericUpDown_z_offset.Name = "numericUpDown_z_offset";
			this.numericUpDown_z_offset.Size = new System.Drawing.Size(114, 20);
			this.numericUpDown_z_offset.TabIndex = 10;
			// Only Z gets a starting value, so the initial chase offset is (0, 0, 600).
			this.numericUpDown_z_offset.Value = new decimal(new int[] {
            600,
            0,
            0,
            0});
			this.numericUpDown_z_offset.ValueChanged += new System.EventHandler(this.numericUpDown_z_offset_ValueChanged);
			// 
			// label5
			// 
			this.label5.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.label5.AutoSize = true;
			this.label5.Location = new System.Drawing.Point(13, 104);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(14, 13);
			this.label5.TabIndex = 9;
			this.label5.Text = "Z";
			// 
			// numericUpDown_y_offset
			// 
			this.numericUpDown_y_offset.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.numericUpDown_y_offset.Increment = new decimal(new int[] {
            50,
            0,
            0,
            0});
			this.numericUpDown_y_offset.Location = new System.Drawing.Point(93, 61);
			this.numericUpDown_y_offset.Maximum = new decimal(new int[] {
            30000,
            0,
            0,
            0});
			this.numericUpDown_y_offset.Minimum = new decimal(new int[] {
            30000,
            0,
            0,
            -2147483648});
			this.numericUpDown_y_offset.Name = "numericUpDown_y_offset";
			this.numericUpDown_y_offset.Size = new System.Drawing.Size(114, 20);
			this.numericUpDown_y_offset.TabIndex = 8;
			this.numericUpDown_y_offset.ValueChanged += new System.EventHandler(this.numericUpDown_y_offset_ValueChanged);
			// 
			// label4
			// 
			this.label4.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.label4.AutoSize = true;
			this.label4.Location = new System.Drawing.Point(13, 68);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(14, 13);
			this.label4.TabIndex = 7;
			this.label4.Text = "Y";
			// 
			// numericUpDown_x_offset
			// 
			this.numericUpDown_x_offset.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.numericUpDown_x_offset.Increment = new decimal(new int[] {
            50,
            0,
            0,
            0});
			this.numericUpDown_x_offset.Location = new System.Drawing.Point(93, 26);
			this.numericUpDown_x_offset.Maximum = new decimal(new int[] {
            30000,
            0,
            0,
            0});
			this.numericUpDown_x_offset.Minimum = new decimal(new int[] {
            30000,
            0,
            0,
            -2147483648});
			this.numericUpDown_x_offset.Name = "numericUpDown_x_offset";
			this.numericUpDown_x_offset.Size = new System.Drawing.Size(114, 20);
			this.numericUpDown_x_offset.TabIndex = 6;
			this.numericUpDown_x_offset.ValueChanged += new System.EventHandler(this.numericUpDown_x_offset_ValueChanged);
			// 
			// label6
			// 
			this.label6.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.label6.AutoSize = true;
			this.label6.Location = new System.Drawing.Point(491, 452);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(93, 13);
			this.label6.TabIndex = 8;
			this.label6.Text = "Tracking Softness";
			// 
			// numericUpDown_chase_softness
			// 
			this.numericUpDown_chase_softness.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.numericUpDown_chase_softness.DecimalPlaces = 2;
			// 131072 puts a scale of 2 in the decimal flags, so this is 0.01. Softness runs from
			// 0.01 to 1 in 0.01 steps and starts at 0.05.
			this.numericUpDown_chase_softness.Increment = new decimal(new int[] {
            1,
            0,
            0,
            131072});
			this.numericUpDown_chase_softness.Location = new System.Drawing.Point(589, 450);
			this.numericUpDown_chase_softness.Maximum = new decimal(new int[] {
            1,
            0,
            0,
            0});
			this.numericUpDown_chase_softness.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            131072});
			this.numericUpDown_chase_softness.Name = "numericUpDown_chase_softness";
			this.numericUpDown_chase_softness.Size = new System.Drawing.Size(114, 20);
			this.numericUpDown_chase_softness.TabIndex = 7;
			this.numericUpDown_chase_softness.Value = new decimal(new int[] {
            5,
            0,
            0,
            131072});
			this.numericUpDown_chase_softness.ValueChanged += new System.EventHandler(this.numericUpDown_chase_softness_ValueChanged);
			// 
			// checkBox_background_music
			// 
			this.checkBox_background_music.AutoSize = true;
			// Set before the CheckedChanged handler is attached below, so this does not fire it;
			// Tank_Load starts the music itself.
			this.checkBox_background_music.Checked = true;
			this.checkBox_background_music.CheckState = System.Windows.Forms.CheckState.Checked;
			this.checkBox_background_music.Location = new System.Drawing.Point(15, 19);
			this.checkBox_background_music.Name = "checkBox_background_music";
			this.checkBox_background_music.Size = new System.Drawing.Size(115, 17);
			this.checkBox_background_music.TabIndex = 9;
			this.checkBox_background_music.Text = "Background Music";
			this.checkBox_background_music.UseVisualStyleBackColor = true;
			this.checkBox_background_music.CheckedChanged += new System.EventHandler(this.checkBox_background_music_CheckedChanged);
			// 
			// groupBox3
			// 
			this.groupBox3.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.groupBox3.Controls.Add(this.textBox_last_explosion_volume);
			this.groupBox3.Controls.Add(this.label7);
			this.groupBox3.Controls.Add(this.checkBox_tank_engine_sound);
			this.groupBox3.Controls.Add(this.checkBox_background_music);
			this.groupBox3.Location = new System.Drawing.Point(496, 493);
			this.groupBox3.Name = "groupBox3";
			this.groupBox3.Size = new System.Drawing.Size(207, 109);
			this.groupBox3.TabIndex = 10;
			this.groupBox3.TabStop = false;
			this.groupBox3.Text = "Sound";
			// 
			// checkBox_tank_engine_sound
			// 
			this.checkBox_tank_engine_sound.AutoSize = true;
			// As with the music box, this is checked before its handler is attached, and Tank_Load
			// starts the engine sound directly.
			this.checkBox_tank_engine_sound.Checked = true;
			this.checkBox_tank_engine_sound.CheckState = System.Windows.Forms.CheckState.Checked;
			this.checkBox_tank_engine_sound.Location = new System.Drawing.Point(15, 42);
			this.checkBox_tank_engine_sound.Name = "checkBox_tank_engine_sound";
			this.checkBox_tank_engine_sound.Size = new System.Drawing.Size(121, 17);
			this.checkBox_tank_engine_sound.TabIndex = 10;
			this.checkBox_tank_engine_sound.Text = "Tank Engine Sound";
			this.checkBox_tank_engine_sound.UseVisualStyleBackColor = true;
			this.checkBox_tank_engine_sound.CheckedChanged += new System.EventHandler(this.checkBox_tank_engine_sound_CheckedChanged);
			// 
			// label7
			// 
			this.label7.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.label7.AutoSize = true;
			this.label7.Location = new System.Drawing.Point(13, 75);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(107, 13);
			this.label7.TabIndex = 11;
			this.label7.Text = "last explosion volume";
			// 
			// textBox_last_explosion_volume
			// 
			this.textBox_last_explosion_volume.Location = new System.Drawing.Point(126, 72);
			this.textBox_last_explosion_volume.Name = "textBox_last_explosion_volume";
			// Written only by get_explosion_sound_volume, each time a bomb explodes.
			this.textBox_last_explosion_volume.ReadOnly = true;
			this.textBox_last_explosion_volume.Size = new System.Drawing.Size(75, 20);
			this.textBox_last_explosion_volume.TabIndex = 12;
			// 
			// Tank
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(733, 632);
			this.Controls.Add(this.groupBox3);
			this.Controls.Add(this.label6);
			this.Controls.Add(this.numericUpDown_chase_softness);
			this.Controls.Add(this.groupBox2);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.numericUpDown_distance);
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.pictureBox_rendering_window);
			this.Name = "Tank";
			this.Text = "Tank";
			// Load performs all engine setup and starts the idle loop; FormClosing stops it.
			this.Load += new System.EventHandler(this.Tank_Load);
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Tank_FormClosing);
			((System.ComponentModel.ISupportInitialize)(this.pictureBox_rendering_window)).EndInit();
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDown_distance)).EndInit();
			this.groupBox2.ResumeLayout(false);
			this.groupBox2.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDown_z_offset)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDown_y_offset)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDown_x_offset)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDown_chase_softness)).EndInit();
			this.groupBox3.ResumeLayout(false);
			this.groupBox3.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		/// <summary>
		/// Modal message box. It is called once at the end of Tank_Load and again from the F1 check
		/// on each press.
		/// </summary>
		private void show_help_popup ()
		{
			MessageBox.Show("Instructions:\n\nPress F1 To get this help popup\n\nUse the Left and Right arrow keys to navigate the tank\r\nUse the Up and Down arrow keys to change the speed\r\nP to pause/stop the tank\r\n\r\nPress the Ctrl key to fire a bomb\r\n\r\nPress F to set more fog and V to decrease fog\r\n\r\n","Instructions",MessageBoxButtons.OK,MessageBoxIcon.Information);
		}

		/// <summary>
		/// Creates one light, configures and activates it, then moves it from height 10000 to
		/// 10000000 above the origin.
		/// </summary>
		private void add_some_light ()
		{
			double[] pos = {0, 0, 10000};
			uint light = _3DST.STATE_light_create("light1",pos);
			_3DST.STATE_light_set_type_of_light(light,24);
			_3DST.STATE_light_set_ambient(light,0.8);
			_3DST.STATE_light_set_specular(light,0);
			_3DST.STATE_light_set_diffuse(light,3);
			_3DST.STATE_light_activate(light,0);
			// Reuses the same array, so the light's creation position is replaced after
			// activation.
			pos[2] = 10000000;
			_3DST.STATE_light_set_location(light,pos);
		}

		/// <summary>
		/// Attaches the default camera to the tank in precise mode and copies the panel's starting
		/// distance, XYZ offset and softness into the engine. Must run after load_tank sets
		/// m_tank_object and load_world sets m_camera.
		/// </summary>
		private void make_the_camera_follow_the_tank_automatically ()
		{
			uint camera = _3DST.STATE_camera_get_default_camera();
			_3DST.STATE_camera_set_chase_type(camera,3/*precise*/);
			_3DST.STATE_camera_set_object_to_chase(camera,m_tank_object);
			_3DST.STATE_camera_set_chase_distance(camera,(double)numericUpDown_distance.Value);
			double[] offset = new double[3];
			offset[0] = (double)numericUpDown_x_offset.Value;
			offset[1] = (double)numericUpDown_y_offset.Value;
			offset[2] = (double)numericUpDown_z_offset.Value;
			_3DST.STATE_camera_set_chase_offset(camera,offset);
			// Setting Checked fires radioButton_precise_CheckedChanged. That handler sets the
			// precise chase type again, enables the distance box and moves focus to the rendering
			// window.
			radioButton_precise.Checked = true;
			// m_camera is the same default camera handle that load_world stored.
			_3DST.STATE_camera_set_chase_softness(m_camera,(double)numericUpDown_chase_softness.Value);
		}

		/// <summary>
		/// Only X and Y (i = 0, 1) are tested, each against 90% of the matching bounding-box
		/// coordinate. For a box from -20000 to 20000, the tank is reset once it passes 18000 or
		/// -18000. The reset puts it at (0, 0, 5000), and the next move_tank drops it back onto the
		/// ground.
		/// </summary>
		private void check_that_the_tank_doesnt_go_out_of_the_terrain ()
		{
			double[] location = new double[3];
			_3DST.STATE_object_get_location1(m_tank_object,location);
			for (int i = 0; i < 2; i++)
			{
				if (location[i] > m_world_bounding_box[1,i]*0.9 || location[i] < m_world_bounding_box[0,i]*0.9)
				{
					_3DST.STATE_object_set_location(m_tank_object,0,0,5000);
				}
			}
		}

		/// <summary>
		/// Keeps the default camera at least m_camera_min_height above the ground beneath it.
		/// </summary>
		private void check_that_the_camera_doesnt_go_under_the_ground ()
		{
			uint camera = _3DST.STATE_camera_get_default_camera();
			double height;
			uint ret = _3DST.STATE_camera_get_height_above_ground(camera,0,out height);
			// A nonzero ret is taken as a valid height reading. With a height of 150, the camera
			// is lifted by 400 - 150 = 250.
			if (ret != 0)
			{
				if (height < m_camera_min_height)
				{
					_3DST.STATE_camera_move(camera,0,0,0,m_camera_min_height-height);
				}
			}
			else
			{
				// With no reading, the camera is first moved up by 1e10 and measured again. If
				// that second reading succeeds, the negative difference brings it back down to 400
				// above the ground.
				_3DST.STATE_camera_move(camera,0,0,0,1e10);
				ret = _3DST.STATE_camera_get_height_above_ground(camera,0,out height);
				if (ret != 0)
					_3DST.STATE_camera_move(camera,0,0,0,m_camera_min_height-height);
			}
		}

		/// <summary>
		/// Per-frame hotkeys other than driving and firing: F1 for help, and F and V for fog.
		/// </summary>
		private void change_settings_according_to_keyboard_input ()
		{
			// Bit 0 is set once per press, so holding F1 opens one popup. The help popup is modal
			// and stops the frame until it is closed.
			if ((_3DST.STATE_utilities_get_keyboard_key_state(0x70/*VK_F1*/) & 1) > 0)
				show_help_popup();
			change_fog_settings_according_to_keyboard_input();
		}

		/// <summary>
		/// While a key is held, the tank rotates by m_angle around Z on each frame, so turning
		/// speed depends on frame rate. A negative key state is taken as held. Left turns by a
		/// positive angle and right by a negative one.
		/// </summary>
		private void turn_tank_according_to_keyboard_input (uint tank_object)
		{
			if (_3DST.STATE_utilities_get_keyboard_key_state(0x25/*VK_LEFT*/) < 0)
				_3DST.STATE_object_rotate_z(tank_object,m_angle,1);
			if (_3DST.STATE_utilities_get_keyboard_key_state(0x27/*VK_RIGHT*/) < 0)
				_3DST.STATE_object_rotate_z(tank_object,-m_angle,1);
		}

		/// <summary>
		/// Returns the new speed, which the caller stores in m_tank_speed. move_tank computes this
		/// frame's step before calling here, so the change takes effect on the next frame. Also
		/// writes the speed readout using font_handle.
		/// </summary>
		private double change_speed_according_to_keyboard_input (double speed, uint font_handle)
		{
			if (_3DST.STATE_utilities_get_keyboard_key_state(0x26/*VK_UP*/) < 0)
			{
				// Outside ±30, each held frame changes speed by 5; inside it, by 1. From 30, Up
				// gives 31, then 36, 41 and so on.
				if (speed > 30 || speed < -30)
					speed += 5;
				else
					speed++;
				// Moves focus back to the rendering window, away from the panel's up-down and
				// radio controls.
				this.ActiveControl = pictureBox_rendering_window;
			}

			// P toggles pause: a nonzero speed is saved and zeroed, and a zero speed restores the
			// saved value, which starts at 150. The early return skips the Down key, the clamping
			// and the speed readout for that frame.
			if ((_3DST.STATE_utilities_get_keyboard_key_state('P') & 1) > 0)
			{
				if (speed == 0)
					speed = m_speed_before_pause;
				else
				{
					m_speed_before_pause = speed;
					speed = 0;
				}
				return speed;
			}

			if (_3DST.STATE_utilities_get_keyboard_key_state(0x28/*VK_DOWN*/) < 0)
			{
				if (speed > 30 || speed < -30)
					speed -= 5;
				else
					speed--;
				this.ActiveControl = pictureBox_rendering_window;
			}

			// Clamped to [-80, 150] after both keys are read. A negative speed makes move_tank
			// step opposite to the tank's direction.
			if (speed > m_tank_max_speed)
				speed = m_tank_max_speed;
			if (speed < m_tank_min_speed)
				speed = m_tank_min_speed;

			// The cast truncates, so 36.7 is shown as "Speed: 36".
			string text = "Speed: " + ((int)speed).ToString();
			_3DST.STATE_font_write_text(font_handle,text,0,25,255,0,255,120,0,int.MaxValue);
			return speed;
		}

		/// <summary>
		/// F shrinks and V grows the fog visible distance by 5% per held frame. If both are held, V
		/// wins because it is checked second. Example: one frame of F takes 500000 to 475000.
		/// </summary>
		private void change_fog_settings_according_to_keyboard_input ()
		{
			double factor = 1;
			if (_3DST.STATE_utilities_get_keyboard_key_state('F') < 0)
			{
				factor = 0.95;
			}
			if (_3DST.STATE_utilities_get_keyboard_key_state('V') < 0)
			{
				factor = 1.05;
			}
			// With neither key held nothing is changed or drawn, so the fog text appears only
			// while F or V is down.
			if (factor == 1)
				return;

			m_fog_visible_distance *= factor;
			// Floor of 100000, so repeated F presses stop shrinking the visible distance there.
			if (m_fog_visible_distance < m_fog_min_visible_distance)
				m_fog_visible_distance = m_fog_min_visible_distance;
			// Going past the cap of 100000000 turns fog off (first argument 0) and shows "Fog:
			// OFF". Any lower value keeps fog on at the new distance and shows it as an integer.
			if (m_fog_visible_distance > m_fog_max_visible_distance)
			{
				m_fog_visible_distance = m_fog_max_visible_distance;
				_3DST.STATE_engine_set_fog(0,220,220,180,1,m_fog_visible_distance,-1,0);
				_3DST.STATE_font_write_text(m_ariel18,"Fog: OFF",0,50,255,0,0,100,0,int.MaxValue);
			}
			else
			{
				_3DST.STATE_engine_set_fog(1,220,220,180,1,m_fog_visible_distance,-1,0);
				string text = "Fog intensity: " + (int)m_fog_visible_distance;
				_3DST.STATE_font_write_text(m_ariel18,text,0,50,255,0,0,100,0,int.MaxValue);
			}
		}

		/// <summary>
		/// CheckedChanged fires on the button being cleared as well as on the one being set; the
		/// early return leaves the work to the newly checked button. Precise and flexible modes use
		/// a chase distance, so the distance box is enabled.
		/// </summary>
		private void radioButton_precise_CheckedChanged (object sender, EventArgs e)
		{
			this.ActiveControl = pictureBox_rendering_window;
			if (!radioButton_precise.Checked)
				return;
			_3DST.STATE_camera_set_chase_type(m_camera,3/*precise*/);
			numericUpDown_distance.Enabled = true;
		}

		private void radioButton_flexible_CheckedChanged (object sender, EventArgs e)
		{
			this.ActiveControl = pictureBox_rendering_window;
			if (!radioButton_flexible.Checked)
				return;
			_3DST.STATE_camera_set_chase_type(m_camera,4/*flexible*/);
			numericUpDown_distance.Enabled = true;
		}

		/// <summary>
		/// Location and no-chase modes do not use the distance, so the box is disabled.
		/// </summary>
		private void radioButton_location_CheckedChanged (object sender, EventArgs e)
		{
			this.ActiveControl = pictureBox_rendering_window;
			if (!radioButton_location.Checked)
				return;
			_3DST.STATE_camera_set_chase_type(m_camera,2/*location*/);
			numericUpDown_distance.Enabled = false;
		}

		private void radioButton_no_chase_CheckedChanged (object sender, EventArgs e)
		{
			this.ActiveControl = pictureBox_rendering_window;
			if (!radioButton_no_chase.Checked)
				return;
			_3DST.STATE_camera_set_chase_type(m_camera,0/*no chase*/);
			numericUpDown_distance.Enabled = false;
		}

		/// <summary>
		/// Sends the new distance straight to the engine; no local copy is kept.
		/// </summary>
		private void numericUpDown_distance_ValueChanged (object sender, EventArgs e)
		{
			_3DST.STATE_camera_set_chase_distance(m_camera,(double)numericUpDown_distance.Value);
		}

		/// <summary>
		/// Reads the engine's current offset and replaces only X, so Y and Z keep their values. The
		/// Y and Z handlers below do the same for their own axes.
		/// </summary>
		private void numericUpDown_x_offset_ValueChanged (object sender, EventArgs e)
		{
			double[] offset = new double[3];
			_3DST.STATE_camera_get_chase_offset(m_camera,offset);
			offset[0] = (double)numericUpDown_x_offset.Value;
			_3DST.STATE_camera_set_chase_offset(m_camera,offset);
		}

		private void numericUpDown_y_offset_ValueChanged (object sender, EventArgs e)
		{
			double[] offset = new double[3];
			_3DST.STATE_camera_get_chase_offset(m_camera,offset);
			offset[1] = (double)numericUpDown_y_offset.Value;
			_3DST.STATE_camera_set_chase_offset(m_camera,offset);
		}

		private void numericUpDown_z_offset_ValueChanged (object sender, EventArgs e)
		{
			double[] offset = new double[3];
			_3DST.STATE_camera_get_chase_offset(m_camera,offset);
			offset[2] = (double)numericUpDown_z_offset.Value;
			_3DST.STATE_camera_set_chase_offset(m_camera,offset);
		}

		private void numericUpDown_chase_softness_ValueChanged (object sender, EventArgs e)
		{
			_3DST.STATE_camera_set_chase_softness(m_camera,(double)numericUpDown_chase_softness.Value);
		}

		/// <summary>
		/// Checks the playing state first, so play is not started twice and stop is sent only to
		/// music that is playing. Play uses the same second argument as Tank_Load.
		/// </summary>
		private void checkBox_background_music_CheckedChanged (object sender, EventArgs e)
		{
			if (checkBox_background_music.Checked)
			{
				if (_3DST.STATE_sound_is_sound_playing(m_background_music) == 0)
					_3DST.STATE_sound_play(m_background_music,1);
			}
			else if (_3DST.STATE_sound_is_sound_playing(m_background_music) == 1)
				_3DST.STATE_sound_stop(m_background_music);
		}

		private void checkBox_tank_engine_sound_CheckedChanged (object sender, EventArgs e)
		{
			if (checkBox_tank_engine_sound.Checked)
			{
				if (_3DST.STATE_sound_is_sound_playing(m_tank_engine_sound) == 0)
					_3DST.STATE_sound_play(m_tank_engine_sound,1);
			}
			else if (_3DST.STATE_sound_is_sound_playing(m_tank_engine_sound) == 1)
				_3DST.STATE_sound_stop(m_tank_engine_sound);
		}

		/// <summary>
		/// The step is the tank's direction multiplied by m_tank_speed; with direction (0, 1, 0)
		/// and speed 50, the tank moves 50 along Y. Turning, speed changes and bounds checks run
		/// after the move, so their effects show from the next frame.
		/// </summary>
		private void move_tank ()
		{
			double[] location = new double[3];
			_3DST.STATE_object_get_location1(m_tank_object,location);
			double[] direction = new double[3];
			_3DST.STATE_object_get_direction1(m_tank_object,direction);
			double[] step = Vector.copy(direction);
			Vector.mul_vec(step,m_tank_speed);
			double[] new_location = Vector.copy(location);
			Vector.add_vec(new_location,step);
			// Z is not carried over. The tank is placed at Z 1e10 and drop_down_fast settles it on
			// the terrain wherever the new X/Y lands.
			_3DST.STATE_object_set_location(m_tank_object,new_location[0],new_location[1],1e10);
			_3DST.STATE_object_drop_down_fast(m_tank_object,m_tank_height,1,1);

			turn_tank_according_to_keyboard_input(m_tank_object);
			m_tank_speed = change_speed_according_to_keyboard_input(m_tank_speed,m_ariel18);
			check_that_the_tank_doesnt_go_out_of_the_terrain();
			check_that_the_camera_doesnt_go_under_the_ground();
		}

		/// <summary>
		/// Casts a vertical segment through the point from Z 1e10 to -1e10 and returns the Z of the
		/// intersection. Dynamic objects are ignored during the test and switched back on
		/// afterwards, so the tank and bombs are not reported as ground.
		/// </summary>
		private double get_terrain_height_at_location (double[] location)
		{
			double[] top = Vector.copy(location);
			top[2] = 1e10;
			double[] bottom = Vector.copy(location);
			bottom[2] = -1e10;
			_3DST.STATE_engine_ignore_dynamic_objects_for_collision_detection(1);
			double[] intersection = new double[3];
			uint polygon_hit, object_hit;
			_3DST.STATE_engine_is_movement_possible(top,bottom,out polygon_hit,intersection,out object_hit);
			_3DST.STATE_engine_ignore_dynamic_objects_for_collision_detection(0);
			return intersection[2];
		}

		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Turn amount applied on each frame that an arrow key is held.
		/// </summary>
		private double m_angle = 1.0;
		/// <summary>
		/// Speed restored by a P press when the tank is already stopped.
		/// </summary>
		private double m_speed_before_pause = 150;
		/// <summary>
		/// Set in Tank_FormClosing and checked first in OnIdle.
		/// </summary>
		private bool m_exiting = false;

		/// <summary>
		/// [0,*] holds the minimum and [1,*] the maximum X, Y and Z of group 0, filled in by
		/// load_world.
		/// </summary>
		private double[,] m_world_bounding_box = new double[2,3];

		/// <summary>
		/// Kept between the min and max below by change_fog_settings_according_to_keyboard_input;
		/// reaching the max switches fog off.
		/// </summary>
		double m_fog_visible_distance = 500000;
		double m_fog_max_visible_distance = 100000000;
		double m_fog_min_visible_distance = 100000;

		/// <summary>
		/// Speed limits and starting speed; the tank starts moving at 50.
		/// </summary>
		private double m_tank_max_speed = 150;
		private double m_tank_min_speed = -80;
		private double m_tank_speed = 50;

		/// <summary>
		/// Minimum camera height above the ground, enforced on every frame.
		/// </summary>
		private double m_camera_min_height = 400;

		/// <summary>
		/// Handles of bombs in flight. They are added in check_whether_a_bomb_is_fired and removed
		/// in check_whether_a_bomb_has_to_explode.
		/// </summary>
		private List<uint> m_bombs = new List<uint>();

		/// <summary>
		/// Used through its square root, 500, as the falloff distance in
		/// get_explosion_sound_volume.
		/// </summary>
		private double m_explosion_sound_radius = 250000;
		private int m_min_explosion_sound = 30;//0..1000

		/// <summary>
		/// Absolute speed given to each new bomb; set_speed_units selects meters per second just
		/// before it is applied.
		/// </summary>
		private double m_bomb_initial_speed = 5000;

		/// <summary>
		/// Starts at construction time, so holding Ctrl within the first 300 ms after the form is
		/// built fires nothing.
		/// </summary>
		private DateTime m_last_time_a_bomb_was_fired = DateTime.Now;

		public Tank ()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Loads the world, records its bounding box, scales the camera's eye distance to the world
		/// size, wraps an optional bitmap over group 0 and adds the light. Returns false only when
		/// the engine load itself fails.
		/// </summary>
		private bool load_world (string world_file_name)
		{
			int ret = _3DST.STATE_engine_load_world(world_file_name,"","",0);
			if (ret != 0)
			{
				MessageBox.Show("Failed to load world","Failed to load world",MessageBoxButtons.OK,MessageBoxIcon.Error);
				return false;
			}
			_3DST.STATE_group_get_bounding_box(0,m_world_bounding_box);

			double world_x = m_world_bounding_box[1,0]-m_world_bounding_box[0,0];
			double world_y = m_world_bounding_box[1,1]-m_world_bounding_box[0,1];

			double max_xy = Math.Max(world_x,world_y);

			m_camera = _3DST.STATE_camera_get_default_camera();
			// Example: a world 400000 across on its wider axis gives 400000 / 40000 = 10.
			_3DST.STATE_camera_set_distance_from_eye(m_camera,max_xy/40000);

			uint bitmap = _3DST.STATE_bitmap_load(@"..\..\..\..\worlds\terrain1\Bitmaps\second_bitmap.bmp",-1);
			// A 0 handle means the bitmap did not load; the wrap is skipped and loading continues.
			if (bitmap != 0)
			{
				_3DST.STATE_group_wrap_a_bitmap(0,bitmap,250,250,1);
			}

			add_some_light();

			return true;
		}

		/// <summary>
		/// Order matters. m_camera comes from load_world and m_tank_object from load_tank, and the
		/// shadows, engine sound and camera chase set up afterwards all use them. The Idle hook is
		/// added last, so no frame runs before everything is loaded.
		/// </summary>
		private void Tank_Load (object sender, EventArgs e)
		{
			m_ariel18 = _3DST.STATE_font_create("Ariel",18,0);
			m_background_music = _3DST.STATE_sound_load(@"..\..\..\..\sound\Elgar.mp3",0,1.0);
			_3DST.STATE_sound_play(m_background_music,1);
			m_explosion_sound = _3DST.STATE_sound_load(@"..\..\..\..\sound\Explosion1.wav",0,1.0);

			load_world(@"..\..\..\..\worlds\terrain1\terrain1.3dstate");

			load_tank(@"..\..\..\..\models\tanks\t72bm-tank_des.3dstate");

			load_bomb(@"..\..\..\..\models\bombs\oildrum.3dstate");

			load_explosion(@"..\..\..\..\models\effects\explosion.wld");

			_3DST.STATE_object_auto_add_shadows(m_tank_object,1,1);

			// This sound is tied to the tank object, unlike the music and explosion sounds, which
			// were loaded with 0.
			m_tank_engine_sound = _3DST.STATE_sound_load(@"..\..\..\..\sound\propeller_sound.wav",m_tank_object,600000.0);
			_3DST.STATE_sound_set_volume(m_tank_engine_sound,800);
			_3DST.STATE_sound_play(m_tank_engine_sound,1);

			_3DST.STATE_engine_show_frames_per_second_rate(-1);
			make_the_camera_follow_the_tank_automatically();

			_3DST.STATE_engine_set_fog(1,220,220,180,1,m_fog_visible_distance,-1,0);

			show_help_popup();

			// Hook up OnIdle event, sent when our Windows message queue is empty
			this.m_idleEventHandler = new EventHandler(this.OnIdle);
			Application.Idle += this.m_idleEventHandler;

			this.ActiveControl = pictureBox_rendering_window;
		}

		/// <summary>
		/// After the 180-degree turn, the axis system is redefined from the current pose, and the
		/// third dimension is stored in m_tank_height for move_tank. When the file does not load,
		/// the method warns, returns false and leaves m_tank_object at 0.
		/// </summary>
		private bool load_tank (string file_name)
		{
			m_tank_object = _3DST.STATE_object_create_from_file(file_name);
			if (m_tank_object == 0)
			{
				MessageBox.Show("Failed loading tank model.\r\nFile="+file_name,"Failed loading tank model",MessageBoxButtons.OK,MessageBoxIcon.Warning);
				return false;
			}
			_3DST.STATE_object_rotate_z(m_tank_object,180,0);
			_3DST.STATE_object_redefine_axis_system(m_tank_object);
			double length,width;
			_3DST.STATE_object_get_dimensions(m_tank_object,out length,out width,out m_tank_height);
			return true;
		}

		/// <summary>
		/// The flag makes any further OnIdle call return at once, and unsubscribing stops new idle
		/// calls from reaching OnIdle.
		/// </summary>
		private void Tank_FormClosing (object sender, FormClosingEventArgs e)
		{
			m_exiting = true;
			Application.Idle -= this.m_idleEventHandler;
		}

		/// <summary>
		/// Runs one frame per idle call: render into the picture box, then bombs, hotkeys and tank
		/// movement. Changes made here therefore appear in the next render.
		/// </summary>
		private void OnIdle (object sender, EventArgs e)
		{
			if (m_exiting)
				return;
			// Skips the frame while the engine reports that it has nothing loaded.
			if (_3DST.STATE_engine_is_engine_empty() == 1)
				return;
			// Mono raises Idle inside a modal dialog's loop too; nothing here runs while one is open.
			foreach (Form form in Application.OpenForms) if (form.Modal) return;
			IntPtr window_handle = pictureBox_rendering_window.Handle;
			_3DST.STATE_engine_render(window_handle,0);
			check_whether_a_bomb_is_fired();
			check_whether_a_bomb_has_to_explode();
			change_settings_according_to_keyboard_input();
			move_tank();
		}

		/// <summary>
		/// Fires while Ctrl is held, with shots at least 300 ms apart; holding Ctrl for one second
		/// can launch bombs at 0, 300, 600 and 900 ms. Each bomb is a duplicate of the disabled
		/// template, started at the tank's location and aimed along the tank's direction.
		/// </summary>
		private void check_whether_a_bomb_is_fired ()
		{
			if ((_3DST.STATE_utilities_get_keyboard_key_state(0x11/*VK_CONTROL*/) & 0x8000) == 0)
				return;
			DateTime now = DateTime.Now;
			if ((now-m_last_time_a_bomb_was_fired).TotalMilliseconds < 300)
				return;
			m_last_time_a_bomb_was_fired = DateTime.Now;
			uint bomb = _3DST.STATE_object_duplicate(m_bomb_object,1);
			_3DST.STATE_object_cancel_collision_test_for_chase_physics(bomb);
			// Set before the absolute speed below, so 5000 is taken in meters per second.
			_3DST.STATE_object_set_speed_units(2/*meters per second*/);
			double[] location = new double[3];
			_3DST.STATE_object_get_location1(m_tank_object,location);
			_3DST.STATE_object_set_location1(bomb,location);
			_3DST.STATE_object_set_chase_type(bomb,9/*physics*/);
			double[] direction = new double[3];
			_3DST.STATE_object_get_direction1(m_tank_object,direction);
			_3DST.STATE_object_set_speed(bomb,direction);
			_3DST.STATE_object_set_absolute_speed(bomb,m_bomb_initial_speed);
			// A constant downward force brings the bomb to the ground, where
			// check_whether_a_bomb_has_to_explode picks it up.
			double[] force = {0, 0, -20};
			_3DST.STATE_object_set_force(bomb,force);
			_3DST.STATE_object_set_friction(bomb,0.001);
			_3DST.STATE_object_set_elasticity(bomb,0);
			// The template is disabled, so the duplicate must be enabled to appear and move.
			_3DST.STATE_object_enable(bomb);
			m_bombs.Add(bomb);
		}

		/// <summary>
		/// Replaces a bomb with an enabled copy of the explosion template, placed at the bomb's
		/// position and lifted by half the explosion's height. Deletes the bomb, then plays the
		/// shared explosion sound at a distance-based volume.
		/// </summary>
		private void explode_bomb (uint bomb)
		{
			uint explosion = _3DST.STATE_object_duplicate(m_explosion_object,0);
			_3DST.STATE_object_enable(explosion);
			double[] location = new double[3];
			_3DST.STATE_object_get_location1(bomb,location);
			_3DST.STATE_object_set_location1(explosion,location);
			double length,width,height;
			_3DST.STATE_object_get_dimensions(explosion,out length,out width,out height);
			_3DST.STATE_object_move(explosion,0,0,0,height/2);
			_3DST.STATE_object_delete(bomb);
			_3DST.STATE_object_set_event(explosion,5000,1);

			int volume = get_explosion_sound_volume(location);
			_3DST.STATE_sound_set_volume(m_explosion_sound,volume);
			// All explosions share one sound handle, so each new explosion resets that sound's
			// volume before playing.
			_3DST.STATE_sound_play(m_explosion_sound,0);
		}

		/// <summary>
		/// Linear falloff from 1000 down to m_min_explosion_sound. dist is the square root of
		/// distance_between_points, and max_dist is sqrt(250000) = 500. At dist 250, p = 1000 -
		/// 970*250/500 = 515; at dist 500 or more, p is clamped to 30. The result is also shown in
		/// the read-only text box.
		/// </summary>
		private int get_explosion_sound_volume (double[] explosion_location)
		{
			double[] location = new double[3];
			_3DST.STATE_camera_get_location1(m_camera,location);

			double dist = Math.Sqrt(Vector.distance_between_points(explosion_location,location));
			double max_dist = Math.Sqrt(m_explosion_sound_radius);

			double p = -1*(1000-m_min_explosion_sound)*dist/max_dist + 1000.0;
			if (p < m_min_explosion_sound)
				p = m_min_explosion_sound;
			if (p > 1000)
				p = 1000;

			int volume = (int)p; //0..1000
			textBox_last_explosion_volume.Text = volume.ToString();
			return volume;
		}

		/// <summary>
		/// A bomb explodes once its center height above ground is 0 or less. Removals are collected
		/// first, because removing from m_bombs inside its own foreach would throw.
		/// </summary>
		private void check_whether_a_bomb_has_to_explode ()
		{
			List<uint> bombs_to_remove = new List<uint>();

			foreach (uint bomb in m_bombs)
			{
				double height = _3DST.STATE_object_get_center_height_above_ground(bomb,1);
				if (height > 0)
					continue;
				explode_bomb(bomb);
				bombs_to_remove.Add(bomb);
			}
			foreach (uint bomb in bombs_to_remove)
			{
				m_bombs.Remove(bomb);
			}
		}

		/// <summary>
		/// Loads the explosion template, scales it by 2000 on each axis and disables it so that
		/// only duplicates show. On failure it warns and returns false, leaving m_explosion_object
		/// at 0.
		/// </summary>
		private bool load_explosion (string file_name)
		{
			m_explosion_object = _3DST.STATE_object_create_from_file(file_name);
			if (m_explosion_object == 0)
			{
				MessageBox.Show("Failed loading explosion model.\r\nFile="+file_name,"Failed loading airplane model",MessageBoxButtons.OK,MessageBoxIcon.Warning);
				return false;
			}
			double[] scale = {2000.0,2000.0,2000.0};
			_3DST.STATE_object_set_scale(m_explosion_object,scale);
			_3DST.STATE_object_disable(m_explosion_object);
			return true;
		}

		/// <summary>
		/// Follows the same pattern as load_explosion, with a scale of 10 on each axis.
		/// </summary>
		private bool load_bomb (string file_name)
		{
			m_bomb_object = _3DST.STATE_object_create_from_file(file_name);
			if (m_bomb_object == 0)
			{
				MessageBox.Show("Failed loading bomb model.\r\nFile="+file_name,"Failed loading airplane model",MessageBoxButtons.OK,MessageBoxIcon.Warning);
				return false;
			}
			double[] scale = {10.0,10.0,10.0};
			_3DST.STATE_object_set_scale(m_bomb_object,scale);
			_3DST.STATE_object_disable(m_bomb_object);
			return true;
		}

	}
}
