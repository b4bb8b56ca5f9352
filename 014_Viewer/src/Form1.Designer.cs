namespace Viewer
{
    partial class Form1
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.PictureBox pictureBox_rendering_window;
        private System.Windows.Forms.ListBox listBox_models;
        private System.Windows.Forms.TextBox textBox_folder;
        private System.Windows.Forms.Button button_browse;
        private System.Windows.Forms.CheckBox checkBox_auto_turn;
        private System.Windows.Forms.CheckBox checkBox_light;
        private System.Windows.Forms.CheckBox checkBox_sub_folders;
        private System.Windows.Forms.Button button_help;
        private System.Windows.Forms.Label label_select_object;
        private System.Windows.Forms.Label label_instructions;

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
            this.listBox_models = new System.Windows.Forms.ListBox();
            this.textBox_folder = new System.Windows.Forms.TextBox();
            this.button_browse = new System.Windows.Forms.Button();
            this.checkBox_auto_turn = new System.Windows.Forms.CheckBox();
            this.checkBox_light = new System.Windows.Forms.CheckBox();
            this.checkBox_sub_folders = new System.Windows.Forms.CheckBox();
            this.button_help = new System.Windows.Forms.Button();
            this.label_select_object = new System.Windows.Forms.Label();
            this.label_instructions = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_rendering_window)).BeginInit();
            this.SuspendLayout();
            // 
            // pictureBox_rendering_window
            // 
            this.pictureBox_rendering_window.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this.pictureBox_rendering_window.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.pictureBox_rendering_window.Location = new System.Drawing.Point(12, 41);
            this.pictureBox_rendering_window.Name = "pictureBox_rendering_window";
            this.pictureBox_rendering_window.Size = new System.Drawing.Size(585, 420);
            this.pictureBox_rendering_window.TabIndex = 0;
            this.pictureBox_rendering_window.TabStop = false;
            // 
            // listBox_models
            // 
            this.listBox_models.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.listBox_models.FormattingEnabled = true;
            this.listBox_models.HorizontalScrollbar = true;
            this.listBox_models.Location = new System.Drawing.Point(603, 69);
            this.listBox_models.Name = "listBox_models";
            this.listBox_models.Size = new System.Drawing.Size(243, 394);
            this.listBox_models.TabIndex = 1;
            this.listBox_models.SelectedIndexChanged += new System.EventHandler(this.listBox_models_SelectedIndexChanged);
            // 
            // textBox_folder
            // 
            this.textBox_folder.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBox_folder.Location = new System.Drawing.Point(249, 14);
            this.textBox_folder.Name = "textBox_folder";
            this.textBox_folder.ReadOnly = true;
            this.textBox_folder.Size = new System.Drawing.Size(597, 20);
            this.textBox_folder.TabIndex = 2;
            // 
            // button_browse
            // 
            this.button_browse.Location = new System.Drawing.Point(12, 11);
            this.button_browse.Name = "button_browse";
            this.button_browse.Size = new System.Drawing.Size(109, 23);
            this.button_browse.TabIndex = 3;
            this.button_browse.Text = "Select Folder";
            this.button_browse.UseVisualStyleBackColor = true;
            this.button_browse.Click += new System.EventHandler(this.button_browse_Click);
            // 
            // checkBox_auto_turn
            // 
            this.checkBox_auto_turn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.checkBox_auto_turn.AutoSize = true;
            this.checkBox_auto_turn.Checked = true;
            this.checkBox_auto_turn.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBox_auto_turn.Location = new System.Drawing.Point(82, 473);
            this.checkBox_auto_turn.Name = "checkBox_auto_turn";
            this.checkBox_auto_turn.Size = new System.Drawing.Size(80, 17);
            this.checkBox_auto_turn.TabIndex = 22;
            this.checkBox_auto_turn.Text = "Turn object";
            this.checkBox_auto_turn.UseVisualStyleBackColor = true;
            // 
            // checkBox_light
            // 
            this.checkBox_light.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.checkBox_light.AutoSize = true;
            this.checkBox_light.Checked = true;
            this.checkBox_light.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBox_light.Location = new System.Drawing.Point(12, 473);
            this.checkBox_light.Name = "checkBox_light";
            this.checkBox_light.Size = new System.Drawing.Size(49, 17);
            this.checkBox_light.TabIndex = 23;
            this.checkBox_light.Text = "Light";
            this.checkBox_light.UseVisualStyleBackColor = true;
            this.checkBox_light.CheckedChanged += new System.EventHandler(this.checkBox_light_CheckedChanged);
            // 
            // checkBox_sub_folders
            // 
            this.checkBox_sub_folders.AutoSize = true;
            this.checkBox_sub_folders.Checked = true;
            this.checkBox_sub_folders.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBox_sub_folders.Location = new System.Drawing.Point(128, 14);
            this.checkBox_sub_folders.Name = "checkBox_sub_folders";
            this.checkBox_sub_folders.Size = new System.Drawing.Size(115, 17);
            this.checkBox_sub_folders.TabIndex = 24;
            this.checkBox_sub_folders.Text = "Include sub-folders";
            this.checkBox_sub_folders.UseVisualStyleBackColor = true;
            // 
            // button_help
            // 
            this.button_help.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.button_help.Location = new System.Drawing.Point(771, 469);
            this.button_help.Name = "button_help";
            this.button_help.Size = new System.Drawing.Size(75, 23);
            this.button_help.TabIndex = 26;
            this.button_help.Text = "Help";
            this.button_help.UseVisualStyleBackColor = true;
            this.button_help.Click += new System.EventHandler(this.button_help_Click);
            // 
            // label_select_object
            // 
            this.label_select_object.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label_select_object.AutoSize = true;
            this.label_select_object.Location = new System.Drawing.Point(604, 50);
            this.label_select_object.Name = "label_select_object";
            this.label_select_object.Size = new System.Drawing.Size(156, 13);
            this.label_select_object.TabIndex = 27;
            this.label_select_object.Text = "Select one of the objects below";
            this.label_select_object.Visible = false;
            // 
            // label_instructions
            // 
            this.label_instructions.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.label_instructions.AutoSize = true;
            this.label_instructions.Location = new System.Drawing.Point(179, 477);
            this.label_instructions.Name = "label_instructions";
            this.label_instructions.Size = new System.Drawing.Size(299, 13);
            this.label_instructions.TabIndex = 28;
            this.label_instructions.Text = "Use A,Z to zoom in and out. Use the mouse to drag the object";
            this.label_instructions.Visible = false;
            // 
            // Form1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(850, 502);
            this.Controls.Add(this.label_instructions);
            this.Controls.Add(this.label_select_object);
            this.Controls.Add(this.button_help);
            this.Controls.Add(this.checkBox_sub_folders);
            this.Controls.Add(this.checkBox_light);
            this.Controls.Add(this.checkBox_auto_turn);
            this.Controls.Add(this.button_browse);
            this.Controls.Add(this.textBox_folder);
            this.Controls.Add(this.listBox_models);
            this.Controls.Add(this.pictureBox_rendering_window);
            this.Name = "Form1";
            this.Text = "3D model viewer";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Form1_FormClosing);
            this.Load += new System.EventHandler(this.Form1_Load);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_rendering_window)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
