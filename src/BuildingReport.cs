using System;
using System.Windows.Forms;

namespace WhatsOnMyServer2
{
    /// <summary>
    /// The small window shown on its own thread while View Detailed Results builds the report.
    /// </summary>
    public class BuildingReport : System.Windows.Forms.Form
    {
        public BuildingReport()
        {
            InitializeComponent();
        }

        public void SetProgress(int percentage)
        {
            progressBar1.Value = percentage;
        }

        #region Generated Code
            /// <summary>
            /// Required designer variable.
            /// </summary>
            private System.ComponentModel.IContainer components = null;

            /// <summary>
            /// Clean up any resources being used.
            /// </summary>
            /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
            protected override void Dispose( bool disposing )
            {
                if( disposing && components != null )
                {
                    components.Dispose();
                }
                base.Dispose( disposing );
            }

            #region Windows Form Designer generated code
                /// <summary>
                /// Required method for Designer support - do not modify
                /// the contents of this method with the code editor.
                /// </summary>
                private void InitializeComponent()
                {
                    this.label1 = new System.Windows.Forms.Label();
                    this.progressBar1 = new System.Windows.Forms.ProgressBar();
                    this.SuspendLayout();
                    // 
                    // label1
                    // 
                    this.label1.AutoSize = true;
                    this.label1.Location = new System.Drawing.Point(12, 12);
                    this.label1.Name = "label1";
                    this.label1.Size = new System.Drawing.Size(178, 13);
                    this.label1.TabIndex = 0;
                    this.label1.Text = "Building the report, please wait...";
                    // 
                    // progressBar1
                    // 
                    this.progressBar1.Location = new System.Drawing.Point(15, 36);
                    this.progressBar1.Name = "progressBar1";
                    this.progressBar1.Size = new System.Drawing.Size(266, 23);
                    this.progressBar1.TabIndex = 1;
                    // 
                    // BuildingReport
                    // 
                    this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
                    this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
                    this.ClientSize = new System.Drawing.Size(296, 72);
                    this.Controls.Add(this.progressBar1);
                    this.Controls.Add(this.label1);
                    this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
                    this.MaximizeBox = false;
                    this.MinimizeBox = false;
                    this.Name = "BuildingReport";
                    this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
                    this.Text = "Building Report";
                    this.ResumeLayout(false);
                    this.PerformLayout();

                }
            #endregion

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ProgressBar progressBar1;
        #endregion
    }
}
