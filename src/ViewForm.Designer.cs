namespace EEPROMPROG {
    partial class ViewForm {

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.tbView = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // tbView
            // 
            this.tbView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tbView.Font = new System.Drawing.Font("Courier New", 9F);
            this.tbView.Multiline = true;
            this.tbView.Name = "tbView";
            this.tbView.ReadOnly = true;
            this.tbView.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.tbView.TabIndex = 0;
            this.tbView.WordWrap = false;
            // 
            // ViewForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(600, 400);
            this.Controls.Add(this.tbView);
            this.Name = "ViewForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Buffer";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

    }
}
