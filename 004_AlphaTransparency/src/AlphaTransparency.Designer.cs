namespace Alpha_Transparency
{
	partial class AlphaTransparency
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

		private void InitializeComponent()
		{
			pictureBox_rendering_window = new System.Windows.Forms.PictureBox();
			button_help = new System.Windows.Forms.Button();
			((System.ComponentModel.ISupportInitialize)pictureBox_rendering_window).BeginInit();
			SuspendLayout();
			// 
			// pictureBox_rendering_window
			// 
			pictureBox_rendering_window.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			pictureBox_rendering_window.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			pictureBox_rendering_window.Location = new System.Drawing.Point(12, 12);
			pictureBox_rendering_window.Name = "pictureBox_rendering_window";
			pictureBox_rendering_window.Size = new System.Drawing.Size(911, 503);
			pictureBox_rendering_window.TabIndex = 1;
			pictureBox_rendering_window.TabStop = false;
			// 
			// button_help
			// 
			button_help.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
			button_help.Location = new System.Drawing.Point(12, 529);
			button_help.Name = "button_help";
			button_help.Size = new System.Drawing.Size(126, 23);
			button_help.TabIndex = 2;
			button_help.Text = "Help and extra info";
			button_help.UseVisualStyleBackColor = true;
			button_help.Click += button_help_Click;
			// 
			// AlphaTransparency
			// 
			AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			ClientSize = new System.Drawing.Size(935, 564);
			Controls.Add(button_help);
			Controls.Add(pictureBox_rendering_window);
			Name = "AlphaTransparency";
			Text = "Alpha Transparency, also demonstrates texture direct access and modifications";
			Load += AlphaTransparency_Load;
			FormClosing += AlphaTransparency_FormClosing;
			((System.ComponentModel.ISupportInitialize)pictureBox_rendering_window).EndInit();
			ResumeLayout(false);
		}

        #endregion

        private System.Windows.Forms.PictureBox pictureBox_rendering_window;
        private System.Windows.Forms.Button button_help;
    }
}
