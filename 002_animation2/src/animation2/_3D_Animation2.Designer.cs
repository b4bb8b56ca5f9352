namespace animation2
{
    partial class _3D_Animation2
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
            this.button_away = new System.Windows.Forms.Button();
            this.button_closer = new System.Windows.Forms.Button();
            this.checkBox_auto_turn = new System.Windows.Forms.CheckBox();
            this.label2 = new System.Windows.Forms.Label();
            this.numericUpDown_legs_speed = new System.Windows.Forms.NumericUpDown();
            this.checkBox_reverse_legs = new System.Windows.Forms.CheckBox();
            this.button_play_pause_legs = new System.Windows.Forms.Button();
            this.pictureBox_rendering_window = new System.Windows.Forms.PictureBox();
            this.label1 = new System.Windows.Forms.Label();
            this.listBox_body = new System.Windows.Forms.ListBox();
            this.label3 = new System.Windows.Forms.Label();
            this.listBox_legs = new System.Windows.Forms.ListBox();
            this.label4 = new System.Windows.Forms.Label();
            this.numericUpDown_body_speed = new System.Windows.Forms.NumericUpDown();
            this.checkBox_reverse_body = new System.Windows.Forms.CheckBox();
            this.listBox_skins = new System.Windows.Forms.ListBox();
            this.label5 = new System.Windows.Forms.Label();
            this.button_play_pause_body = new System.Windows.Forms.Button();
            this.checkBox_weapon = new System.Windows.Forms.CheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown_legs_speed)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_rendering_window)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown_body_speed)).BeginInit();
            this.SuspendLayout();
            // 
            // button_away
            // 
            this.button_away.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.button_away.Location = new System.Drawing.Point(409, 50);
            this.button_away.Name = "button_away";
            this.button_away.Size = new System.Drawing.Size(28, 23);
            this.button_away.TabIndex = 23;
            this.button_away.Text = "\\/";
            this.button_away.UseVisualStyleBackColor = true;
            this.button_away.MouseDown += new System.Windows.Forms.MouseEventHandler(this.button_away_MouseDown);
            this.button_away.MouseUp += new System.Windows.Forms.MouseEventHandler(this.button_away_MouseUp);
            // 
            // button_closer
            // 
            this.button_closer.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.button_closer.Location = new System.Drawing.Point(409, 28);
            this.button_closer.Name = "button_closer";
            this.button_closer.Size = new System.Drawing.Size(28, 23);
            this.button_closer.TabIndex = 22;
            this.button_closer.Text = "/\\";
            this.button_closer.UseVisualStyleBackColor = true;
            this.button_closer.MouseDown += new System.Windows.Forms.MouseEventHandler(this.button_closer_MouseDown);
            this.button_closer.MouseUp += new System.Windows.Forms.MouseEventHandler(this.button_closer_MouseUp);
            // 
            // checkBox_auto_turn
            // 
            this.checkBox_auto_turn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.checkBox_auto_turn.AutoSize = true;
            this.checkBox_auto_turn.Checked = true;
            this.checkBox_auto_turn.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBox_auto_turn.Location = new System.Drawing.Point(454, 56);
            this.checkBox_auto_turn.Name = "checkBox_auto_turn";
            this.checkBox_auto_turn.Size = new System.Drawing.Size(80, 17);
            this.checkBox_auto_turn.TabIndex = 21;
            this.checkBox_auto_turn.Text = "Turn object";
            this.checkBox_auto_turn.UseVisualStyleBackColor = true;
            // 
            // label2
            // 
            this.label2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(408, 410);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(38, 13);
            this.label2.TabIndex = 20;
            this.label2.Text = "Speed";
            // 
            // numericUpDown_legs_speed
            // 
            this.numericUpDown_legs_speed.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.numericUpDown_legs_speed.DecimalPlaces = 1;
            this.numericUpDown_legs_speed.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this.numericUpDown_legs_speed.Location = new System.Drawing.Point(483, 406);
            this.numericUpDown_legs_speed.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this.numericUpDown_legs_speed.Name = "numericUpDown_legs_speed";
            this.numericUpDown_legs_speed.Size = new System.Drawing.Size(75, 20);
            this.numericUpDown_legs_speed.TabIndex = 19;
            this.numericUpDown_legs_speed.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericUpDown_legs_speed.ValueChanged += new System.EventHandler(this.numericUpDown1_legs_speed_ValueChanged);
            // 
            // checkBox_reverse_legs
            // 
            this.checkBox_reverse_legs.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.checkBox_reverse_legs.AutoSize = true;
            this.checkBox_reverse_legs.Location = new System.Drawing.Point(411, 436);
            this.checkBox_reverse_legs.Name = "checkBox_reverse_legs";
            this.checkBox_reverse_legs.Size = new System.Drawing.Size(66, 17);
            this.checkBox_reverse_legs.TabIndex = 18;
            this.checkBox_reverse_legs.Text = "Reverse";
            this.checkBox_reverse_legs.UseVisualStyleBackColor = true;
            this.checkBox_reverse_legs.CheckedChanged += new System.EventHandler(this.checkBox_reverse_legs_CheckedChanged);
            // 
            // button_play_pause_legs
            // 
            this.button_play_pause_legs.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.button_play_pause_legs.Location = new System.Drawing.Point(483, 432);
            this.button_play_pause_legs.Name = "button_play_pause_legs";
            this.button_play_pause_legs.Size = new System.Drawing.Size(75, 23);
            this.button_play_pause_legs.TabIndex = 17;
            this.button_play_pause_legs.Text = "Pause";
            this.button_play_pause_legs.UseVisualStyleBackColor = true;
            this.button_play_pause_legs.Click += new System.EventHandler(this.button_play_pause_legs_Click);
            // 
            // pictureBox_rendering_window
            // 
            this.pictureBox_rendering_window.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pictureBox_rendering_window.Location = new System.Drawing.Point(28, 26);
            this.pictureBox_rendering_window.Name = "pictureBox_rendering_window";
            this.pictureBox_rendering_window.Size = new System.Drawing.Size(373, 427);
            this.pictureBox_rendering_window.TabIndex = 12;
            this.pictureBox_rendering_window.TabStop = false;
            // 
            // label1
            // 
            this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(602, 126);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(88, 13);
            this.label1.TabIndex = 27;
            this.label1.Text = "Body Sequences";
            // 
            // listBox_body
            // 
            this.listBox_body.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.listBox_body.FormattingEnabled = true;
            this.listBox_body.Location = new System.Drawing.Point(605, 142);
            this.listBox_body.Name = "listBox_body";
            this.listBox_body.Size = new System.Drawing.Size(180, 251);
            this.listBox_body.TabIndex = 26;
            this.listBox_body.SelectedIndexChanged += new System.EventHandler(this.listBox_body_SelectedIndexChanged);
            // 
            // label3
            // 
            this.label3.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(408, 126);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(87, 13);
            this.label3.TabIndex = 25;
            this.label3.Text = "Legs Sequences";
            // 
            // listBox_legs
            // 
            this.listBox_legs.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.listBox_legs.FormattingEnabled = true;
            this.listBox_legs.Location = new System.Drawing.Point(409, 142);
            this.listBox_legs.Name = "listBox_legs";
            this.listBox_legs.Size = new System.Drawing.Size(180, 251);
            this.listBox_legs.TabIndex = 24;
            this.listBox_legs.SelectedIndexChanged += new System.EventHandler(this.listBox_legs_SelectedIndexChanged);
            // 
            // label4
            // 
            this.label4.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(633, 413);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(38, 13);
            this.label4.TabIndex = 30;
            this.label4.Text = "Speed";
            // 
            // numericUpDown_body_speed
            // 
            this.numericUpDown_body_speed.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.numericUpDown_body_speed.DecimalPlaces = 1;
            this.numericUpDown_body_speed.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this.numericUpDown_body_speed.Location = new System.Drawing.Point(710, 408);
            this.numericUpDown_body_speed.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this.numericUpDown_body_speed.Name = "numericUpDown_body_speed";
            this.numericUpDown_body_speed.Size = new System.Drawing.Size(75, 20);
            this.numericUpDown_body_speed.TabIndex = 29;
            this.numericUpDown_body_speed.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericUpDown_body_speed.ValueChanged += new System.EventHandler(this.numericUpDown_body_speed_ValueChanged);
            // 
            // checkBox_reverse_body
            // 
            this.checkBox_reverse_body.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.checkBox_reverse_body.AutoSize = true;
            this.checkBox_reverse_body.Location = new System.Drawing.Point(636, 439);
            this.checkBox_reverse_body.Name = "checkBox_reverse_body";
            this.checkBox_reverse_body.Size = new System.Drawing.Size(66, 17);
            this.checkBox_reverse_body.TabIndex = 28;
            this.checkBox_reverse_body.Text = "Reverse";
            this.checkBox_reverse_body.UseVisualStyleBackColor = true;
            this.checkBox_reverse_body.CheckedChanged += new System.EventHandler(this.checkBox_reverse_body_CheckedChanged);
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
            this.listBox_skins.Location = new System.Drawing.Point(605, 26);
            this.listBox_skins.Name = "listBox_skins";
            this.listBox_skins.Size = new System.Drawing.Size(180, 56);
            this.listBox_skins.TabIndex = 31;
            this.listBox_skins.SelectedIndexChanged += new System.EventHandler(this.listBox_skins_SelectedIndexChanged);
            // 
            // label5
            // 
            this.label5.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(602, 9);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(115, 13);
            this.label5.TabIndex = 32;
            this.label5.Text = "Skins (click to change)";
            this.label5.Click += new System.EventHandler(this.label5_Click);
            // 
            // button_play_pause_body
            // 
            this.button_play_pause_body.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.button_play_pause_body.Location = new System.Drawing.Point(710, 434);
            this.button_play_pause_body.Name = "button_play_pause_body";
            this.button_play_pause_body.Size = new System.Drawing.Size(75, 23);
            this.button_play_pause_body.TabIndex = 33;
            this.button_play_pause_body.Text = "Pause";
            this.button_play_pause_body.UseVisualStyleBackColor = true;
            this.button_play_pause_body.Click += new System.EventHandler(this.button_play_pause_body_Click);
            // 
            // checkBox_weapon
            // 
            this.checkBox_weapon.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.checkBox_weapon.AutoSize = true;
            this.checkBox_weapon.Checked = true;
            this.checkBox_weapon.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBox_weapon.Location = new System.Drawing.Point(454, 30);
            this.checkBox_weapon.Name = "checkBox_weapon";
            this.checkBox_weapon.Size = new System.Drawing.Size(67, 17);
            this.checkBox_weapon.TabIndex = 34;
            this.checkBox_weapon.Text = "Weapon";
            this.checkBox_weapon.UseVisualStyleBackColor = true;
            this.checkBox_weapon.CheckedChanged += new System.EventHandler(this.checkBox_weapon_CheckedChanged);
            // 
            // _3D_Animation2
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(802, 479);
            this.Controls.Add(this.checkBox_weapon);
            this.Controls.Add(this.button_play_pause_body);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.listBox_skins);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.numericUpDown_body_speed);
            this.Controls.Add(this.checkBox_reverse_body);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.listBox_body);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.listBox_legs);
            this.Controls.Add(this.button_away);
            this.Controls.Add(this.button_closer);
            this.Controls.Add(this.checkBox_auto_turn);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.numericUpDown_legs_speed);
            this.Controls.Add(this.checkBox_reverse_legs);
            this.Controls.Add(this.button_play_pause_legs);
            this.Controls.Add(this.pictureBox_rendering_window);
            this.Name = "_3D_Animation2";
            this.Text = "3D Animation using md3 models";
            this.Load += new System.EventHandler(this._3D_Animation2_Load);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this._3D_Animation2_FormClosing);
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown_legs_speed)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_rendering_window)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown_body_speed)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }




        #endregion

        private System.Windows.Forms.Button button_away;
        private System.Windows.Forms.Button button_closer;
        private System.Windows.Forms.CheckBox checkBox_auto_turn;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.NumericUpDown numericUpDown_legs_speed;
        private System.Windows.Forms.CheckBox checkBox_reverse_legs;
        private System.Windows.Forms.Button button_play_pause_legs;
        private System.Windows.Forms.PictureBox pictureBox_rendering_window;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ListBox listBox_body;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.ListBox listBox_legs;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.NumericUpDown numericUpDown_body_speed;
        private System.Windows.Forms.CheckBox checkBox_reverse_body;
        private System.Windows.Forms.ListBox listBox_skins;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Button button_play_pause_body;
        private System.Windows.Forms.CheckBox checkBox_weapon;
    }
}
