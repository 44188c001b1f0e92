/*
 * Gives the level editor a small Windows Forms panel. The drop-down picks an object category, the
 * list beside it shows that category's choices, and the two picks are kept in the public fields
 * selectedGameObjectType and selectedOption. For Floor, Store, Wall and Obstacle the choices are
 * file names from the matching folder under the content root, with extensions cut off. NPC has
 * four fixed names, and any other category hides the list. Save hands off to
 * LevelEditor.Serialize.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Microsoft.Xna.Framework.Content;
using System.IO;

namespace WithFarseer
{
    public class LevelEditorForm : Form
    {
        private ContentManager content;
        /// <summary>
        /// Holds the drop-down text as shown, such as "Trigger Location". selectedOption keeps its
        /// last value when the category changes, until a new list item is picked.
        /// </summary>
        public string selectedGameObjectType;
        public string selectedOption;
        private LevelEditor levelEditor;
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #region Buttons
        private Button SaveButton;
        private ComboBox GameObjectDropDown;
        private ListBox SelectionList;
        #endregion
        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.SaveButton = new System.Windows.Forms.Button();
            this.GameObjectDropDown = new System.Windows.Forms.ComboBox();
            this.SelectionList = new System.Windows.Forms.ListBox();
            this.SuspendLayout();
            // 
            // SaveButton
            // 
            this.SaveButton.Location = new System.Drawing.Point(154, 199);
            this.SaveButton.Name = "SaveButton";
            this.SaveButton.Size = new System.Drawing.Size(86, 41);
            this.SaveButton.TabIndex = 0;
            this.SaveButton.Text = "Save";
            this.SaveButton.UseVisualStyleBackColor = true;
            this.SaveButton.Click += new System.EventHandler(this.SaveButton_Click);

            this.GameObjectDropDown.FormattingEnabled = true;

            this.GameObjectDropDown.Items.AddRange(new object[] { "Floor", "Wall", "Store", "NPC", "Obstacle", "Trigger Location", "Entrance"});
            this.GameObjectDropDown.Location = new System.Drawing.Point(38, 49);
            this.GameObjectDropDown.Name = "GameObjectDropDown";
            this.GameObjectDropDown.Size = new System.Drawing.Size(121, 21);
            this.GameObjectDropDown.TabIndex = 1;
            this.GameObjectDropDown.SelectedIndexChanged += new System.EventHandler(this.GameObjectDropDown_SelectedIndexChanged);

            this.SelectionList.FormattingEnabled = true;
            this.SelectionList.Location = new System.Drawing.Point(231, 49);
            this.SelectionList.Name = "SelectionList";
            this.SelectionList.Size = new System.Drawing.Size(120, 95);
            this.SelectionList.TabIndex = 2;
            this.SelectionList.Visible = false;
            this.SelectionList.SelectedIndexChanged += new System.EventHandler(this.SelectionList_SelectedIndexChanged);
            // 
            // LevelEditorForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(388, 280);
            this.Controls.Add(this.SelectionList);
            this.Controls.Add(this.GameObjectDropDown);
            this.Controls.Add(this.SaveButton);
            this.Name = "LevelEditorForm";
            this.Text = "LevelEditorForm";
            this.ResumeLayout(false);

        }

        #endregion
        /// <summary>
        /// The content manager is only read by the category handler, which runs on user input after
        /// construction finishes.
        /// </summary>
        public LevelEditorForm(LevelEditor levelEditor, ContentManager content)
        {
            this.levelEditor = levelEditor;
            InitializeComponent();
            this.content = content;
        }

        private void SaveButton_Click(object sender, EventArgs e)
        {
            // Serialize runs first, so the message appears only if it returns without throwing.
            levelEditor.Serialize();
            MessageBox.Show("You're level has been saved. Probably to something like Documents/SavedGames/...");
        }

        private void GameObjectDropDown_SelectedIndexChanged(object sender, EventArgs e)
        {
            string selected = (string)GameObjectDropDown.SelectedItem;
            if (selected == "Floor")
            {
                //Get all files in the floor directory, strip the extension from each name
                //and fill it into SelectionList.Items
                SelectionList.Visible = true;
                SelectionList.Items.Clear();

                // Each file in the folder becomes one entry; for example, "tile1.xnb" is listed as
                // "tile1".
                DirectoryInfo d = new DirectoryInfo(content.RootDirectory + "//images//floors");
                FileInfo[] infos = d.GetFiles("*.*");

                foreach (FileInfo f in infos)
                {
                    SelectionList.Items.Add(ParseName(f.Name));
                }
            }
            else if (selected == "Store")
            {
                SelectionList.Visible = true;
                SelectionList.Items.Clear();

                DirectoryInfo d = new DirectoryInfo(content.RootDirectory + "//images//stores");
                FileInfo[] infos = d.GetFiles("*.*");

                foreach (FileInfo f in infos)
                {
                    SelectionList.Items.Add(ParseName(f.Name));
                }
            }
            else if (selected == "Wall")
            {
                SelectionList.Visible = true;
                SelectionList.Items.Clear();

                DirectoryInfo d = new DirectoryInfo(content.RootDirectory + "//images//walls");
                FileInfo[] infos = d.GetFiles("*.*");

                foreach (FileInfo f in infos)
                {
                    SelectionList.Items.Add(ParseName(f.Name));
                }
            }
            else if (selected == "NPC")
            {
                SelectionList.Visible = true;
                SelectionList.Items.Clear();

                SelectionList.Items.Add("Cop");
                SelectionList.Items.Add("Thief");
                SelectionList.Items.Add("Crowd");
                SelectionList.Items.Add("Shopper");
            }
            else if (selected == "Obstacle")
            {
                SelectionList.Visible = true;
                SelectionList.Items.Clear();

                DirectoryInfo d = new DirectoryInfo(content.RootDirectory + "//images//obstacles");
                FileInfo[] infos = d.GetFiles("*.*");

                foreach (FileInfo f in infos)
                {
                    SelectionList.Items.Add(ParseName(f.Name));
                }
            }
            else
            {
                SelectionList.Visible = false;
            }

            // The category is recorded even when the list is hidden, so "Trigger Location" and
            // "Entrance" are still selectable.
            selectedGameObjectType = selected;
        }

        private void SelectionList_SelectedIndexChanged(object sender, EventArgs e)
        {
            // With no item selected, SelectedItem is null and so is selectedOption.
            string selection = (string)SelectionList.SelectedItem;
            selectedOption = selection;
        }
 
        /// <summary>
        /// Cuts at the first dot, so "brick.red.xnb" becomes "brick". A name with no dot makes
        /// IndexOf return -1, and Substring then throws ArgumentOutOfRangeException.
        /// </summary>
        private String ParseName(string filename)
        {
            // get rid of the extension, being .xnb
            int dotIndex = filename.IndexOf('.');
            string newName = filename.Substring(0, dotIndex);
            return newName;
        }
    }
}
