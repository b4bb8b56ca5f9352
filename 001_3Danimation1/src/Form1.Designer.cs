using System.Drawing;
using System.Windows.Forms;

namespace _3D_animation1
{
    partial class Form1
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            pictureBox_rendering_window = new PictureBox();
            button_load_object = new Button();
            button_load_skin = new Button();
            listBox_sequences = new ListBox();
            label1 = new Label();
            button_play_pause = new Button();
            checkBox_reverse = new CheckBox();
            numericUpDown1 = new NumericUpDown();
            label2 = new Label();
            checkBox_auto_turn = new CheckBox();
            button_closer = new Button();
            button_away = new Button();
            checkBox_light = new CheckBox();
            ((System.ComponentModel.ISupportInitialize)pictureBox_rendering_window).BeginInit();
            ((System.ComponentModel.ISupportInitialize)numericUpDown1).BeginInit();
            SuspendLayout();
            // 
            // pictureBox_rendering_window
            // 
            pictureBox_rendering_window.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            pictureBox_rendering_window.Location = new Point(12, 12);
            pictureBox_rendering_window.Name = "pictureBox_rendering_window";
            pictureBox_rendering_window.Size = new Size(379, 427);
            pictureBox_rendering_window.TabIndex = 0;
            pictureBox_rendering_window.TabStop = false;
            // 
            // button_load_object
            // 
            button_load_object.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            button_load_object.Location = new Point(561, 12);
            button_load_object.Name = "button_load_object";
            button_load_object.Size = new Size(109, 23);
            button_load_object.TabIndex = 1;
            button_load_object.Text = "Load md2 object";
            button_load_object.UseVisualStyleBackColor = true;
            button_load_object.Click += button_load_object_Click;
            // 
            // button_load_skin
            // 
            button_load_skin.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            button_load_skin.Location = new Point(561, 41);
            button_load_skin.Name = "button_load_skin";
            button_load_skin.Size = new Size(109, 23);
            button_load_skin.TabIndex = 2;
            button_load_skin.Text = "Set Skin";
            button_load_skin.UseVisualStyleBackColor = true;
            button_load_skin.Click += button_load_skin_Click;
            // 
            // listBox_sequences
            // 
            listBox_sequences.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            listBox_sequences.FormattingEnabled = true;
            listBox_sequences.Location = new Point(408, 118);
            listBox_sequences.Name = "listBox_sequences";
            listBox_sequences.Size = new Size(262, 238);
            listBox_sequences.TabIndex = 3;
            listBox_sequences.SelectedIndexChanged += listBox_sequences_SelectedIndexChanged;
            // 
            // label1
            // 
            label1.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            label1.AutoSize = true;
            label1.Location = new Point(407, 100);
            label1.Name = "label1";
            label1.Size = new Size(61, 13);
            label1.TabIndex = 4;
            label1.Text = "Sequences";
            // 
            // button_play_pause
            // 
            button_play_pause.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            button_play_pause.Location = new Point(408, 409);
            button_play_pause.Name = "button_play_pause";
            button_play_pause.Size = new Size(75, 23);
            button_play_pause.TabIndex = 5;
            button_play_pause.Text = "Pause";
            button_play_pause.UseVisualStyleBackColor = true;
            button_play_pause.Click += button_play_pause_Click;
            // 
            // checkBox_reverse
            // 
            checkBox_reverse.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            checkBox_reverse.AutoSize = true;
            checkBox_reverse.Location = new Point(504, 413);
            checkBox_reverse.Name = "checkBox_reverse";
            checkBox_reverse.Size = new Size(66, 17);
            checkBox_reverse.TabIndex = 6;
            checkBox_reverse.Text = "Reverse";
            checkBox_reverse.UseVisualStyleBackColor = true;
            checkBox_reverse.CheckedChanged += checkBox_reverse_CheckedChanged;
            // 
            // numericUpDown1
            // 
            numericUpDown1.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            numericUpDown1.DecimalPlaces = 1;
            numericUpDown1.Increment = new decimal(new int[] { 1, 0, 0, 65536 });
            numericUpDown1.Location = new Point(410, 372);
            numericUpDown1.Minimum = new decimal(new int[] { 1, 0, 0, 65536 });
            numericUpDown1.Name = "numericUpDown1";
            numericUpDown1.Size = new Size(120, 20);
            numericUpDown1.TabIndex = 7;
            numericUpDown1.Value = new decimal(new int[] { 1, 0, 0, 0 });
            numericUpDown1.ValueChanged += numericUpDown1_ValueChanged;
            // 
            // label2
            // 
            label2.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            label2.AutoSize = true;
            label2.Location = new Point(545, 374);
            label2.Name = "label2";
            label2.Size = new Size(38, 13);
            label2.TabIndex = 8;
            label2.Text = "Speed";
            // 
            // checkBox_auto_turn
            // 
            checkBox_auto_turn.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            checkBox_auto_turn.AutoSize = true;
            checkBox_auto_turn.Checked = true;
            checkBox_auto_turn.CheckState = CheckState.Checked;
            checkBox_auto_turn.Location = new Point(590, 413);
            checkBox_auto_turn.Name = "checkBox_auto_turn";
            checkBox_auto_turn.Size = new Size(80, 17);
            checkBox_auto_turn.TabIndex = 9;
            checkBox_auto_turn.Text = "Turn object";
            checkBox_auto_turn.UseVisualStyleBackColor = true;
            // 
            // button_closer
            // 
            button_closer.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            button_closer.Location = new Point(410, 12);
            button_closer.Name = "button_closer";
            button_closer.Size = new Size(28, 23);
            button_closer.TabIndex = 10;
            button_closer.Text = "/\\";
            button_closer.UseVisualStyleBackColor = true;
            button_closer.MouseDown += button_closer_MouseDown;
            button_closer.MouseUp += button_closer_MouseUp;
            // 
            // button_away
            // 
            button_away.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            button_away.Location = new Point(410, 34);
            button_away.Name = "button_away";
            button_away.Size = new Size(28, 23);
            button_away.TabIndex = 11;
            button_away.Text = "\\/";
            button_away.UseVisualStyleBackColor = true;
            button_away.MouseDown += button_away_MouseDown;
            button_away.MouseUp += button_away_MouseUp;
            // 
            // checkBox_light
            // 
            checkBox_light.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            checkBox_light.AutoSize = true;
            checkBox_light.Location = new Point(459, 12);
            checkBox_light.Name = "checkBox_light";
            checkBox_light.Size = new Size(49, 17);
            checkBox_light.TabIndex = 12;
            checkBox_light.Text = "Light";
            checkBox_light.UseVisualStyleBackColor = true;
            checkBox_light.CheckedChanged += checkBox_light_CheckedChanged;
            // 
            // Form1
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(693, 451);
            Controls.Add(checkBox_light);
            Controls.Add(button_away);
            Controls.Add(button_closer);
            Controls.Add(checkBox_auto_turn);
            Controls.Add(label2);
            Controls.Add(numericUpDown1);
            Controls.Add(checkBox_reverse);
            Controls.Add(button_play_pause);
            Controls.Add(label1);
            Controls.Add(listBox_sequences);
            Controls.Add(button_load_skin);
            Controls.Add(button_load_object);
            Controls.Add(pictureBox_rendering_window);
            Name = "Form1";
            Text = "3D Animation 1 - using md2 models";
            Load += Form1_Load;
            FormClosing += Form1_FormClosing;
            ((System.ComponentModel.ISupportInitialize)pictureBox_rendering_window).EndInit();
            ((System.ComponentModel.ISupportInitialize)numericUpDown1).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion

        private PictureBox pictureBox_rendering_window;
        private Button button_load_object;
        private Button button_load_skin;
        private ListBox listBox_sequences;
        private Label label1;
        private Button button_play_pause;
        private CheckBox checkBox_reverse;
        private NumericUpDown numericUpDown1;
        private Label label2;
        private CheckBox checkBox_auto_turn;
        private Button button_closer;
        private Button button_away;
        private CheckBox checkBox_light;
    }
}
