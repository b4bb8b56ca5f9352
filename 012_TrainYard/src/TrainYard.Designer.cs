namespace TrainYard
{
    partial class TrainYard
    {
        private System.ComponentModel.IContainer components = null;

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
            this.pictureBox_rendering_window.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pictureBox_rendering_window.Location = new System.Drawing.Point(12, 12);
            this.pictureBox_rendering_window.Name = "pictureBox_rendering_window";
            this.pictureBox_rendering_window.Size = new System.Drawing.Size(536, 360);
            this.pictureBox_rendering_window.TabIndex = 0;
            this.pictureBox_rendering_window.TabStop = false;
            this.pictureBox_rendering_window.MouseClick += new System.Windows.Forms.MouseEventHandler(this.pictureBox_rendering_window_MouseClick);
            // 
            // TrainYard
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(560, 418);
            this.Controls.Add(this.pictureBox_rendering_window);
            this.Name = "TrainYard";
            this.Text = "Train Yard";
            this.Load += new System.EventHandler(this.TrainYard_Load);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.TrainYard_FormClosing);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_rendering_window)).EndInit();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.PictureBox pictureBox_rendering_window;
    }
}
