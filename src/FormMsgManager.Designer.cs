namespace GarvoVel
{
    partial class FormMsgManager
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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormMsgManager));
            this.timerTaskBarText = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            // 
            // timerTaskBarText
            // 
            this.timerTaskBarText.Enabled = true;
            this.timerTaskBarText.Interval = 500;
            this.timerTaskBarText.Tick += new System.EventHandler(this.timerTaskBarText_Tick);
            // 
            // FormMsgManager
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(55, 178, 54);
            this.ClientSize = new System.Drawing.Size(177, 200);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "FormMsgManager";
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Load += new System.EventHandler(this.FormMsgManager_Load);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.FormMsgManager_Paint);
            this.Activated += new System.EventHandler(this.FormMsgManager_Activated);
            this.MouseLeave += new System.EventHandler(this.FormMsgManager_MouseLeave);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormMsgManager_FormClosing);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.FormMsgManager_MouseMove);
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Timer timerTaskBarText;
    }
}
