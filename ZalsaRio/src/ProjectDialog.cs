/*
 * A form for editing a project name and description. The constructor puts the given values into
 * the text boxes. OK copies the text boxes back into the properties; Cancel sets both properties
 * to empty strings. Either button sets DialogResult, and the caller then reads Projectname and
 * Description. The soft input panel is turned on when either text box gets focus and turned off by
 * both buttons.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.WindowsCE.Forms;


namespace ZalsaRio
{
	public class ProjectDialog : Form
	{
		private System.Windows.Forms.Label projectnameLabel;
		private System.Windows.Forms.TextBox projectnameTextBox;
		private System.Windows.Forms.Label descriptionLabel;
		private System.Windows.Forms.TextBox descriptionTextBox;
		private System.Windows.Forms.Button okButton;
		private System.Windows.Forms.Button cancelButton;
		private Microsoft.WindowsCE.Forms.InputPanel inputPanel ;
		private System.ComponentModel.IContainer components;
		private string description, projectname;

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ProjectDialog));
			this.projectnameLabel = new System.Windows.Forms.Label();
			this.projectnameTextBox = new System.Windows.Forms.TextBox();
			this.descriptionLabel = new System.Windows.Forms.Label();
			this.descriptionTextBox = new System.Windows.Forms.TextBox();
			this.okButton = new System.Windows.Forms.Button();
			this.cancelButton = new System.Windows.Forms.Button();
			this.inputPanel = new Microsoft.WindowsCE.Forms.InputPanel();
			this.SuspendLayout();
			// 
			// projectnameLabel
			// 
			resources.ApplyResources(this.projectnameLabel, "projectnameLabel");
			this.projectnameLabel.Name = "projectnameLabel";
			// 
			// projectnameTextBox
			// 
			resources.ApplyResources(this.projectnameTextBox, "projectnameTextBox");
			this.projectnameTextBox.Name = "projectnameTextBox";
			this.projectnameTextBox.GotFocus += new System.EventHandler(this.projectnameTextBox_GotFocus);
			// 
			// descriptionLabel
			// 
			resources.ApplyResources(this.descriptionLabel, "descriptionLabel");
			this.descriptionLabel.Name = "descriptionLabel";
			// 
			// descriptionTextBox
			// 
			resources.ApplyResources(this.descriptionTextBox, "descriptionTextBox");
			this.descriptionTextBox.Name = "descriptionTextBox";
			this.descriptionTextBox.GotFocus += new System.EventHandler(this.descriptionTextBox_GotFocus);
			// 
			// okButton
			// 
			resources.ApplyResources(this.okButton, "okButton");
			this.okButton.Name = "okButton";
			this.okButton.Click += new System.EventHandler(this.okButton_Click);
			// 
			// cancelButton
			// 
			resources.ApplyResources(this.cancelButton, "cancelButton");
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
			// 
			// ProjectDialog
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.cancelButton);
			this.Controls.Add(this.okButton);
			this.Controls.Add(this.descriptionTextBox);
			this.Controls.Add(this.descriptionLabel);
			this.Controls.Add(this.projectnameTextBox);
			this.Controls.Add(this.projectnameLabel);
			this.MinimizeBox = false;
			this.Name = "ProjectDialog";
			this.Load += new System.EventHandler(this.ProjectDialog_Load);
			this.ResumeLayout(false);

		}
		public string Description
		{
			get
			{
				return description;
			}
			set
			{
				description = value;
			}
		}

		public string Projectname
		{
			get
			{
				return projectname;
			}
			set
			{
				this.projectname = value;
			}
		}

		/// <summary>
		/// The two text boxes and the backing fields start with the same values.
		/// </summary>
		public ProjectDialog (string description,string projectname)
		{
			this.InitializeComponent();
			this.description = description;
			this.projectname = projectname;
			projectnameTextBox.Text = projectname;
			descriptionTextBox.Text = description ;
		}

		private void okButton_Click(object sender, System.EventArgs e)
		{
			this.description = descriptionTextBox.Text;
			this.projectname = projectnameTextBox.Text;
			// Setting DialogResult on a form shown modally closes it.
			DialogResult = DialogResult.OK  ;
			// Without this, the on-screen keyboard would stay up after the dialog closes.
			this.inputPanel.Enabled = false;
		}

		private void cancelButton_Click(object sender, System.EventArgs e)
		{
			// On cancel the caller gets empty strings, not the values passed to the constructor.
			this.description = "";
			this.projectname = "";
			DialogResult = DialogResult.Cancel ;
			this.inputPanel.Enabled  = false;
		}

		private void descriptionTextBox_GotFocus(object sender, System.EventArgs e)
		{
			inputPanel.Enabled = true;
		}

		private void projectnameTextBox_GotFocus(object sender, System.EventArgs e)
		{
			inputPanel.Enabled = true;
		}

		private void ProjectDialog_Load(object sender, System.EventArgs e)
		{
			// The project name box gets focus first when the form loads.
			projectnameTextBox.Focus();
		}
	}
}
