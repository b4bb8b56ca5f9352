namespace terrain
{
    partial class terrain
    {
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
            this.pictureBox_rendering_window = new System.Windows.Forms.PictureBox();
            this.button_create_terrain = new System.Windows.Forms.Button();
            this.progressBar1 = new System.Windows.Forms.ProgressBar();
            this.checkBox_render = new System.Windows.Forms.CheckBox();
            this.checkBox_optimize = new System.Windows.Forms.CheckBox();
            this.checkBox_collision = new System.Windows.Forms.CheckBox();
            this.button_help = new System.Windows.Forms.Button();
            this.checkBox_ground_texture = new System.Windows.Forms.CheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_rendering_window)).BeginInit();
            this.SuspendLayout();
            // 
            // pictureBox_rendering_window
            // 
            this.pictureBox_rendering_window.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pictureBox_rendering_window.Location = new System.Drawing.Point(38, 29);
            this.pictureBox_rendering_window.Name = "pictureBox_rendering_window";
            this.pictureBox_rendering_window.Size = new System.Drawing.Size(569, 319);
            this.pictureBox_rendering_window.TabIndex = 0;
            this.pictureBox_rendering_window.TabStop = false;
            // 
            // button_create_terrain
            // 
            this.button_create_terrain.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.button_create_terrain.Location = new System.Drawing.Point(38, 405);
            this.button_create_terrain.Name = "button_create_terrain";
            this.button_create_terrain.Size = new System.Drawing.Size(102, 23);
            this.button_create_terrain.TabIndex = 1;
            this.button_create_terrain.Text = "Create Terrain";
            this.button_create_terrain.UseVisualStyleBackColor = true;
            this.button_create_terrain.Click += new System.EventHandler(this.button_create_terrain_Click);
            // 
            // progressBar1
            // 
            this.progressBar1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.progressBar1.Location = new System.Drawing.Point(38, 363);
            this.progressBar1.Maximum = 10000;
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Size = new System.Drawing.Size(569, 23);
            this.progressBar1.Step = 1;
            this.progressBar1.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
            this.progressBar1.TabIndex = 2;
            // 
            // checkBox_render
            // 
            this.checkBox_render.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.checkBox_render.AutoSize = true;
            this.checkBox_render.Checked = true;
            this.checkBox_render.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBox_render.Location = new System.Drawing.Point(156, 410);
            this.checkBox_render.Name = "checkBox_render";
            this.checkBox_render.Size = new System.Drawing.Size(61, 17);
            this.checkBox_render.TabIndex = 3;
            this.checkBox_render.Text = "Render";
            this.checkBox_render.UseVisualStyleBackColor = true;
            // 
            // checkBox_optimize
            // 
            this.checkBox_optimize.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.checkBox_optimize.AutoSize = true;
            this.checkBox_optimize.Location = new System.Drawing.Point(225, 409);
            this.checkBox_optimize.Name = "checkBox_optimize";
            this.checkBox_optimize.Size = new System.Drawing.Size(66, 17);
            this.checkBox_optimize.TabIndex = 4;
            this.checkBox_optimize.Text = "Optimize";
            this.checkBox_optimize.UseVisualStyleBackColor = true;
            // 
            // checkBox_collision
            // 
            this.checkBox_collision.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.checkBox_collision.AutoSize = true;
            this.checkBox_collision.Location = new System.Drawing.Point(412, 409);
            this.checkBox_collision.Name = "checkBox_collision";
            this.checkBox_collision.Size = new System.Drawing.Size(113, 17);
            this.checkBox_collision.TabIndex = 5;
            this.checkBox_collision.Text = "Collision Detection";
            this.checkBox_collision.UseVisualStyleBackColor = true;
            // 
            // button_help
            // 
            this.button_help.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.button_help.Location = new System.Drawing.Point(532, 405);
            this.button_help.Name = "button_help";
            this.button_help.Size = new System.Drawing.Size(75, 23);
            this.button_help.TabIndex = 6;
            this.button_help.Text = "Help";
            this.button_help.UseVisualStyleBackColor = true;
            this.button_help.Click += new System.EventHandler(this.button_help_Click);
            // 
            // checkBox_ground_texture
            // 
            this.checkBox_ground_texture.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.checkBox_ground_texture.AutoSize = true;
            this.checkBox_ground_texture.Location = new System.Drawing.Point(297, 409);
            this.checkBox_ground_texture.Name = "checkBox_ground_texture";
            this.checkBox_ground_texture.Size = new System.Drawing.Size(100, 17);
            this.checkBox_ground_texture.TabIndex = 7;
            this.checkBox_ground_texture.Text = "Ground Texture";
            this.checkBox_ground_texture.UseVisualStyleBackColor = true;
            // 
            // terrain
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(629, 434);
            this.Controls.Add(this.checkBox_ground_texture);
            this.Controls.Add(this.button_help);
            this.Controls.Add(this.checkBox_collision);
            this.Controls.Add(this.checkBox_optimize);
            this.Controls.Add(this.checkBox_render);
            this.Controls.Add(this.progressBar1);
            this.Controls.Add(this.button_create_terrain);
            this.Controls.Add(this.pictureBox_rendering_window);
            this.Name = "terrain";
            this.Text = "Form1";
            this.Load += new System.EventHandler(this.terrain_Load);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.terrain_FormClosing);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_rendering_window)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.PictureBox pictureBox_rendering_window;
        private System.Windows.Forms.Button button_create_terrain;
        private System.Windows.Forms.ProgressBar progressBar1;
        private System.Windows.Forms.CheckBox checkBox_render;
        private System.Windows.Forms.CheckBox checkBox_optimize;
        private System.Windows.Forms.CheckBox checkBox_collision;
        private System.Windows.Forms.Button button_help;
        private System.Windows.Forms.CheckBox checkBox_ground_texture;
    }
}
