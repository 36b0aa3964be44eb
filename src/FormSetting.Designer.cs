namespace GarvoVel
{
    partial class FormSetting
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormSetting));
            this.labelNewsTypeSetting = new System.Windows.Forms.Label();
            this.labelSetting = new System.Windows.Forms.Label();
            this.labelAppSetting = new System.Windows.Forms.Label();
            this.labelNewsSetting = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // labelNewsTypeSetting
            // 
            this.labelNewsTypeSetting.AutoSize = true;
            this.labelNewsTypeSetting.Font = new System.Drawing.Font("微软雅黑", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.labelNewsTypeSetting.ForeColor = System.Drawing.Color.FromArgb(102, 102, 102);
            this.labelNewsTypeSetting.Location = new System.Drawing.Point(29, 202);
            this.labelNewsTypeSetting.Name = "labelNewsTypeSetting";
            this.labelNewsTypeSetting.Size = new System.Drawing.Size(126, 19);
            this.labelNewsTypeSetting.TabIndex = 1;
            this.labelNewsTypeSetting.Text = "以下内容时提醒我：";
            // 
            // labelSetting
            // 
            this.labelSetting.AutoSize = true;
            this.labelSetting.Font = new System.Drawing.Font("微软雅黑", 24F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.labelSetting.ForeColor = System.Drawing.Color.FromArgb(204, 204, 204);
            this.labelSetting.Location = new System.Drawing.Point(10, 18);
            this.labelSetting.Name = "labelSetting";
            this.labelSetting.Size = new System.Drawing.Size(146, 41);
            this.labelSetting.TabIndex = 12;
            this.labelSetting.Text = "个人设置";
            // 
            // labelAppSetting
            // 
            this.labelAppSetting.AutoSize = true;
            this.labelAppSetting.Font = new System.Drawing.Font("微软雅黑", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.labelAppSetting.Location = new System.Drawing.Point(20, 71);
            this.labelAppSetting.Name = "labelAppSetting";
            this.labelAppSetting.Size = new System.Drawing.Size(122, 21);
            this.labelAppSetting.TabIndex = 13;
            this.labelAppSetting.Text = "程序基本设置：";
            // 
            // labelNewsSetting
            // 
            this.labelNewsSetting.AutoSize = true;
            this.labelNewsSetting.Font = new System.Drawing.Font("微软雅黑", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.labelNewsSetting.Location = new System.Drawing.Point(20, 167);
            this.labelNewsSetting.Name = "labelNewsSetting";
            this.labelNewsSetting.Size = new System.Drawing.Size(122, 21);
            this.labelNewsSetting.TabIndex = 14;
            this.labelNewsSetting.Text = "消息提醒设置：";
            // 
            // FormSetting
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.BackgroundImage = global::GarvoVel.Properties.Resources.setting_bg;
            this.ClientSize = new System.Drawing.Size(332, 430);
            this.Controls.Add(this.labelNewsSetting);
            this.Controls.Add(this.labelAppSetting);
            this.Controls.Add(this.labelSetting);
            this.Controls.Add(this.labelNewsTypeSetting);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "FormSetting";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "个人设置";
            this.Load += new System.EventHandler(this.FormSetting_Load);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.FormSetting_MouseDown);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.FormSetting_MouseMove);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label labelNewsTypeSetting;
        private System.Windows.Forms.Label labelSetting;
        private System.Windows.Forms.Label labelAppSetting;
        private System.Windows.Forms.Label labelNewsSetting;
    }
}
