/*
 * Shows a borderless, always-on-top green popup that reports the number of new messages; clicking
 * it closes the popup and then runs the callback given to Init. Count must be set before the form
 * is shown, because the label text is built once in the Load handler and later changes to Count do
 * not refresh it. StartPosition is Manual, so the caller must set Location before showing the
 * form.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using GarvoVel.Models;

namespace GarvoVel
{
    /// <summary>
    /// 新消息提醒框：显示新消息条数，点击后打开消息页
    /// </summary>
    public class FormWarning : Form
    {
        private Label labelCount;
        private DgtOpenNewsForm dgtOpenNewsForm;

        internal User User { get; set; }

        internal AppSetting AppSetting { get; set; }

        internal int Count { get; set; }

        public FormWarning()
        {
            this.labelCount = new Label();
            this.labelCount.Dock = DockStyle.Fill;
            this.labelCount.TextAlign = ContentAlignment.MiddleCenter;
            this.labelCount.Font = new Font("微软雅黑", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            this.labelCount.ForeColor = Color.White;
            this.labelCount.Cursor = Cursors.Hand;
            // Only the label handles clicks. It is docked to fill the whole client area, so a
            // click anywhere on the popup reaches this handler.
            this.labelCount.Click += new EventHandler(this.FormWarning_Click);
            this.Controls.Add(this.labelCount);

            this.BackColor = Color.FromArgb(55, 178, 54);
            this.ClientSize = new Size(220, 80);
            this.FormBorderStyle = FormBorderStyle.None;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.Manual;
            this.TopMost = true;
            this.Text = "新消息提醒";
            this.Load += new EventHandler(this.FormWarning_Load);
        }

        /// <summary>
        /// If Init is never called, or is given null, clicking only closes the popup.
        /// </summary>
        internal void Init(DgtOpenNewsForm DgtOpenNewsForm)
        {
            this.dgtOpenNewsForm = DgtOpenNewsForm;
        }

        private void FormWarning_Load(object sender, EventArgs e)
        {
            this.labelCount.Text = string.Format("您有{0}条新消息", Count);
        }

        private void FormWarning_Click(object sender, EventArgs e)
        {
            // The popup closes before the callback runs, so it is already gone when the message
            // view opens. The method keeps running after Close, so the callback is still invoked.
            this.Close();
            if (dgtOpenNewsForm != null)
            {
                dgtOpenNewsForm();
            }
        }
    }
}
