/*
 * A small Windows Forms dialog that edits one TriggerLocation's text. The text box starts with the
 * trigger's current Text, and pressing OK writes the box back to the trigger and closes the
 * dialog. Closing it any other way leaves the trigger unchanged.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.Windows.Forms;


namespace WithFarseer
{
    public class TriggerLocationForm : Form
    {

        private TriggerLocation tLoc;
        private TextBox TriggerText;
        private Button SaveTriggerText;
        private System.ComponentModel.IContainer components = null;

        public TriggerLocationForm(TriggerLocation tl)
        {
            tLoc = tl;
            InitializeComponent(tLoc);
        }

        private void SaveTriggerText_Click(object sender, EventArgs e)
        {
            tLoc.Text = TriggerText.Text;
            Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent(TriggerLocation tLoc)
        {
            this.TriggerText = new System.Windows.Forms.TextBox();
            this.SaveTriggerText = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // TriggerText
            // 
            this.TriggerText.Location = new System.Drawing.Point(13, 21);
            this.TriggerText.Multiline = true;
            this.TriggerText.Name = "TriggerText";
            this.TriggerText.Size = new System.Drawing.Size(259, 180);
            this.TriggerText.TabIndex = 0;
            TriggerText.Text = tLoc.Text;

            // 
            // SaveTriggerText
            // 
            this.SaveTriggerText.Location = new System.Drawing.Point(105, 205);
            this.SaveTriggerText.Name = "SaveTriggerText";
            this.SaveTriggerText.Size = new System.Drawing.Size(75, 23);
            this.SaveTriggerText.TabIndex = 1;
            this.SaveTriggerText.Text = "OK";
            this.SaveTriggerText.UseVisualStyleBackColor = true;
            this.SaveTriggerText.Click += new System.EventHandler(SaveTriggerText_Click);
            // 
            // TriggerLocationForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(284, 264);
            this.Controls.Add(this.SaveTriggerText);
            this.Controls.Add(this.TriggerText);
            this.Name = "TriggerLocationForm";
            this.Text = "TriggerLocationForm";
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
