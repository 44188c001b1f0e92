using System;
using System.Windows.Forms;

namespace WithFarseer
{
    public partial class StoreForm : Form
    {
        private System.ComponentModel.IContainer components = null;
        private TextBox ItemName;
        private NumericUpDown StockCount;
        private Button OKButton;
        private ListBox ColorSelector;
        private Store store;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent(Store store)
        {
            this.ItemName = new System.Windows.Forms.TextBox();
            this.OKButton = new System.Windows.Forms.Button();
            this.StockCount = new System.Windows.Forms.NumericUpDown();
            this.ColorSelector = new System.Windows.Forms.ListBox();
            this.SuspendLayout();
            // 
            // ItemName
            // 
            this.ItemName.Location = new System.Drawing.Point(27, 64);
            this.ItemName.Name = "ItemName";
            this.ItemName.Size = new System.Drawing.Size(100, 20);
            this.ItemName.TabIndex = 0;
            this.ItemName.Text = store.storeItem; 
            // 
            // OKButton
            // 
            this.OKButton.Location = new System.Drawing.Point(99, 212);
            this.OKButton.Name = "OKButton";
            this.OKButton.Size = new System.Drawing.Size(75, 23);
            this.OKButton.TabIndex = 1;
            this.OKButton.Text = "OK";
            this.OKButton.UseVisualStyleBackColor = true;
            this.OKButton.Click += new System.EventHandler(this.OKButton_Click);
            // 
            // StockCount
            // 
            this.StockCount.Location = new System.Drawing.Point(12, 139);
            this.StockCount.Name = "StockCount";
            this.StockCount.Size = new System.Drawing.Size(120, 20);
            this.StockCount.TabIndex = 2;
            this.StockCount.Maximum = int.MaxValue;
            this.StockCount.Value = store.stock; 
            // 
            // ColorSelector
            // 
            this.ColorSelector.FormattingEnabled = true;
            this.ColorSelector.Location = new System.Drawing.Point(152, 64);
            this.ColorSelector.Name = "ColorSelector";
            this.ColorSelector.Size = new System.Drawing.Size(120, 95);
            this.ColorSelector.TabIndex = 3;
            this.ColorSelector.Items.Add("Red");
            this.ColorSelector.Items.Add("Orange");
            this.ColorSelector.Items.Add("Teal");
            this.ColorSelector.Items.Add("Green");
            this.ColorSelector.Items.Add("Blue");
            this.ColorSelector.Items.Add("Purple");

            if (store.ItemColor == "Red")
            {
                this.ColorSelector.SelectedIndex = 0; 
            }
            else if (store.ItemColor == "Orange")
            {
                this.ColorSelector.SelectedIndex = 1;  
            }
            else if (store.ItemColor == "Teal")
            {
                this.ColorSelector.SelectedIndex = 2; 
            }
            else if (store.ItemColor == "Green")
            {
                this.ColorSelector.SelectedIndex = 3; 
            }
            else if (store.ItemColor == "Blue")
            {
                this.ColorSelector.SelectedIndex = 4;  
            }
            else if (store.ItemColor == "Purple")
            {
                this.ColorSelector.SelectedIndex = 5; 
            }
            // 
            // StoreForm
            // 
            this.ClientSize = new System.Drawing.Size(284, 264);
            this.Controls.Add(this.ColorSelector);
            this.Controls.Add(this.StockCount);
            this.Controls.Add(this.OKButton);
            this.Controls.Add(this.ItemName);
            this.Name = "StoreForm";
            ((System.ComponentModel.ISupportInitialize)(this.StockCount)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    
    }
}
