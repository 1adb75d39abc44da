/*
 * Shows a dialog in which the user types a license key as six four-character hex groups, and
 * checks that key on close against the license kind chosen through Type. Typing and backspacing
 * move focus between the groups. A soft input panel is turned on while a box has focus, and off
 * around message boxes and on an accepted or cancelled close. OK and Cancel only record which
 * button was pressed and call Close. The Closing handler then joins the groups into a dashed key,
 * validates it with MM2GoLicense or CompanionLicense, and either refuses the close with an error
 * or sets DialogResult and Key.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.WindowsCE.Forms;

namespace PelviNex
{
	/// <summary>
	/// The form keeps the key state between Load and Closing; the caller reads the outcome from
	/// DialogResult and Key after the dialog returns.
	/// </summary>
	public class EnterLicenseKey : System.Windows.Forms.Form
	{
    /// <summary>
    /// Chooses which license checks the Closing handler runs. MM2GO2 expects a version 3 key in the
    /// first groups and an optional version 2 key in the second set; NO_SPECIFIC tries every kind
    /// in turn.
    /// </summary>
    public enum LicenseType
    {
      MM2GO1,
      MM2GO2,
      COMPANION,
      NO_SPECIFIC,
      MM2GO3
    }
    /// <summary>
    /// Read in the constructor: when false, no InputPanel is created. Each later use of inputPanel
    /// is guarded by this flag, so it must keep the value it had when the form was built.
    /// </summary>
    public static bool allowInputPanel = true;

    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.Button cancelButton;
    private System.Windows.Forms.Button okButton;
    /// <summary>
    /// First set of six groups; their texts joined with dashes form the main key.
    /// </summary>
    private HexTextBox serial4TextBox;
    private HexTextBox serial3TextBox;
    private HexTextBox serial2TextBox;
    private HexTextBox serial1TextBox;
    private HexTextBox serial5TextBox;
    private HexTextBox serial6TextBox;
    private System.Windows.Forms.Label dashLabel;
    private System.Windows.Forms.Label label1;
    private System.Windows.Forms.Label label2;
    private System.Windows.Forms.Label label3;
    private System.Windows.Forms.Label label4;
    private System.Windows.Forms.Label label;
    /// <summary>
    /// Second set of six groups, read only by the MM2GO2 check as an extra key.
    /// </summary>
    private HexTextBox mm2Go2HexTextBox6;
    private HexTextBox mm2Go2HexTextBox5;
    private HexTextBox mm2Go2HexTextBox1;
    private HexTextBox mm2Go2HexTextBox2;
    private HexTextBox mm2Go2HexTextBox3;
    private HexTextBox mm2Go2HexTextBox4;
    private System.Windows.Forms.Label label5;
    private System.Windows.Forms.Label label6;
    private System.Windows.Forms.Label label7;
    private System.Windows.Forms.Label label8;
    private System.Windows.Forms.Label label9;
    private System.Windows.Forms.Label mm2Go2Label;
    private System.Windows.Forms.Label mm2Go3Label;
    private System.Windows.Forms.Panel mm2Go2Panel;

    /// <summary>
    /// Null until a close passes validation; then it holds the dashed key, or for MM2GO2 possibly
    /// two keys joined by a comma.
    /// </summary>
    private string key;
    /// <summary>
    /// Set by the OK and Cancel handlers just before Close, so the Closing handler can tell a
    /// cancel from a submission.
    /// </summary>
    private bool cancelButtonPushed;
    private InputPanel inputPanel;
    /// <summary>
    /// Defaults to NO_SPECIFIC, so a caller that never sets Type gets the try-every-kind check.
    /// </summary>
    private LicenseType licenseType = LicenseType.NO_SPECIFIC;


		public EnterLicenseKey()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

      // The soft keyboard exists only when the static flag allows it.
      if (allowInputPanel)
      {
        this.inputPanel = new Microsoft.WindowsCE.Forms.InputPanel();
      }
      // Validation runs in the Closing handler rather than in the OK handler, so every call to
      // Close goes through the same check.
      this.Closing += new System.ComponentModel.CancelEventHandler(this.EnterLicenseKey_Closing);

      // Four characters per group gives 6 × 4 characters plus 5 dashes, 29 in all for a full key;
      // the MM2GO2 branch tests for that length on the second key.
      this.serial1TextBox.MaxLength = 4;
      this.serial2TextBox.MaxLength = 4;
      this.serial3TextBox.MaxLength = 4;
      this.serial4TextBox.MaxLength = 4;
      this.serial5TextBox.MaxLength = 4;
      this.serial6TextBox.MaxLength = 4;

      this.mm2Go2HexTextBox1.MaxLength = 4;
      this.mm2Go2HexTextBox2.MaxLength = 4;
      this.mm2Go2HexTextBox3.MaxLength = 4;
      this.mm2Go2HexTextBox4.MaxLength = 4;
      this.mm2Go2HexTextBox5.MaxLength = 4;
      this.mm2Go2HexTextBox6.MaxLength = 4;
		}

    public LicenseType Type
    {
      get { return this.licenseType; }
      set 
      {
        this.licenseType = value;
        // MM2GO2 shows mm2Go3Label and hides the general label; any other type does the reverse.
        // mm2Go2Panel is disabled and hidden in both branches.
        if (this.licenseType == LicenseType.MM2GO2)
        {
          this.mm2Go3Label.Enabled = true;
          this.mm2Go3Label.Visible = true;
          this.mm2Go2Panel.Enabled = false;
          this.mm2Go2Panel.Visible = false;
          this.label.Visible = false;
          this.label.Enabled = false;
        }
        else
        {
          this.mm2Go3Label.Enabled = false;
          this.mm2Go3Label.Visible = false;
          this.mm2Go2Panel.Enabled = false;
          this.mm2Go2Panel.Visible = false;
          this.label.Visible = true;
          this.label.Enabled = true;
        }
      }
    }
    
    /// <summary>
    /// Null after Cancel or before an accepted close.
    /// </summary>
    public string Key
    {
      get { return this.key; }
    }

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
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


		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EnterLicenseKey));
      this.cancelButton = new System.Windows.Forms.Button();
      this.okButton = new System.Windows.Forms.Button();
      this.dashLabel = new System.Windows.Forms.Label();
      this.label1 = new System.Windows.Forms.Label();
      this.label2 = new System.Windows.Forms.Label();
      this.label3 = new System.Windows.Forms.Label();
      this.label4 = new System.Windows.Forms.Label();
      this.label = new System.Windows.Forms.Label();
      this.label5 = new System.Windows.Forms.Label();
      this.label6 = new System.Windows.Forms.Label();
      this.label7 = new System.Windows.Forms.Label();
      this.label8 = new System.Windows.Forms.Label();
      this.label9 = new System.Windows.Forms.Label();
      this.mm2Go2Label = new System.Windows.Forms.Label();
      this.mm2Go3Label = new System.Windows.Forms.Label();
      this.mm2Go2Panel = new System.Windows.Forms.Panel();
      this.mm2Go2HexTextBox1 = new PelviNex.HexTextBox();
      this.mm2Go2HexTextBox6 = new PelviNex.HexTextBox();
      this.mm2Go2HexTextBox5 = new PelviNex.HexTextBox();
      this.mm2Go2HexTextBox2 = new PelviNex.HexTextBox();
      this.mm2Go2HexTextBox3 = new PelviNex.HexTextBox();
      this.mm2Go2HexTextBox4 = new PelviNex.HexTextBox();
      this.serial6TextBox = new PelviNex.HexTextBox();
      this.serial5TextBox = new PelviNex.HexTextBox();
      this.serial1TextBox = new PelviNex.HexTextBox();
      this.serial2TextBox = new PelviNex.HexTextBox();
      this.serial3TextBox = new PelviNex.HexTextBox();
      this.serial4TextBox = new PelviNex.HexTextBox();
      this.mm2Go2Panel.SuspendLayout();
      this.SuspendLayout();
      // 
      // cancelButton
      // 
      resources.ApplyResources(this.cancelButton, "cancelButton");
      this.cancelButton.Name = "cancelButton";
      this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
      // 
      // okButton
      // 
      resources.ApplyResources(this.okButton, "okButton");
      this.okButton.Name = "okButton";
      this.okButton.Click += new System.EventHandler(this.okButton_Click);
      // 
      // dashLabel
      // 
      resources.ApplyResources(this.dashLabel, "dashLabel");
      this.dashLabel.Name = "dashLabel";
      // 
      // label1
      // 
      resources.ApplyResources(this.label1, "label1");
      this.label1.Name = "label1";
      // 
      // label2
      // 
      resources.ApplyResources(this.label2, "label2");
      this.label2.Name = "label2";
      // 
      // label3
      // 
      resources.ApplyResources(this.label3, "label3");
      this.label3.Name = "label3";
      // 
      // label4
      // 
      resources.ApplyResources(this.label4, "label4");
      this.label4.Name = "label4";
      // 
      // label
      // 
      resources.ApplyResources(this.label, "label");
      this.label.Name = "label";
      // 
      // label5
      // 
      resources.ApplyResources(this.label5, "label5");
      this.label5.Name = "label5";
      // 
      // label6
      // 
      resources.ApplyResources(this.label6, "label6");
      this.label6.Name = "label6";
      // 
      // label7
      // 
      resources.ApplyResources(this.label7, "label7");
      this.label7.Name = "label7";
      // 
      // label8
      // 
      resources.ApplyResources(this.label8, "label8");
      this.label8.Name = "label8";
      // 
      // label9
      // 
      resources.ApplyResources(this.label9, "label9");
      this.label9.Name = "label9";
      // 
      // mm2Go2Label
      // 
      resources.ApplyResources(this.mm2Go2Label, "mm2Go2Label");
      this.mm2Go2Label.Name = "mm2Go2Label";
      // 
      // mm2Go3Label
      // 
      resources.ApplyResources(this.mm2Go3Label, "mm2Go3Label");
      this.mm2Go3Label.Name = "mm2Go3Label";
      // 
      // mm2Go2Panel
      // 
      this.mm2Go2Panel.Controls.Add(this.mm2Go2Label);
      this.mm2Go2Panel.Controls.Add(this.mm2Go2HexTextBox1);
      this.mm2Go2Panel.Controls.Add(this.mm2Go2HexTextBox6);
      this.mm2Go2Panel.Controls.Add(this.label9);
      this.mm2Go2Panel.Controls.Add(this.mm2Go2HexTextBox5);
      this.mm2Go2Panel.Controls.Add(this.label8);
      this.mm2Go2Panel.Controls.Add(this.label7);
      this.mm2Go2Panel.Controls.Add(this.mm2Go2HexTextBox2);
      this.mm2Go2Panel.Controls.Add(this.label6);
      this.mm2Go2Panel.Controls.Add(this.mm2Go2HexTextBox3);
      this.mm2Go2Panel.Controls.Add(this.label5);
      this.mm2Go2Panel.Controls.Add(this.mm2Go2HexTextBox4);
      resources.ApplyResources(this.mm2Go2Panel, "mm2Go2Panel");
      this.mm2Go2Panel.Name = "mm2Go2Panel";
      // 
      // mm2Go2HexTextBox1
      // 
      this.mm2Go2HexTextBox1.AllowSpace = false;
      this.mm2Go2HexTextBox1.BackColor = System.Drawing.SystemColors.Control;
      resources.ApplyResources(this.mm2Go2HexTextBox1, "mm2Go2HexTextBox1");
      this.mm2Go2HexTextBox1.Name = "mm2Go2HexTextBox1";
      this.mm2Go2HexTextBox1.GotFocus += new System.EventHandler(this.mm2Go2HexTextBox1_GotFocus);
      this.mm2Go2HexTextBox1.TextChanged += new System.EventHandler(this.mm2Go2HexTextBox1_TextChanged);
      this.mm2Go2HexTextBox1.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.mm2Go2HexTextBox1_KeyPress);
      // 
      // mm2Go2HexTextBox6
      // 
      this.mm2Go2HexTextBox6.AllowSpace = false;
      this.mm2Go2HexTextBox6.BackColor = System.Drawing.SystemColors.Control;
      resources.ApplyResources(this.mm2Go2HexTextBox6, "mm2Go2HexTextBox6");
      this.mm2Go2HexTextBox6.Name = "mm2Go2HexTextBox6";
      this.mm2Go2HexTextBox6.GotFocus += new System.EventHandler(this.mm2Go2HexTextBox6_GotFocus);
      this.mm2Go2HexTextBox6.TextChanged += new System.EventHandler(this.mm2Go2HexTextBox6_TextChanged);
      this.mm2Go2HexTextBox6.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.mm2Go2HexTextBox6_KeyPress);
      // 
      // mm2Go2HexTextBox5
      // 
      this.mm2Go2HexTextBox5.AllowSpace = false;
      this.mm2Go2HexTextBox5.BackColor = System.Drawing.SystemColors.Control;
      resources.ApplyResources(this.mm2Go2HexTextBox5, "mm2Go2HexTextBox5");
      this.mm2Go2HexTextBox5.Name = "mm2Go2HexTextBox5";
      this.mm2Go2HexTextBox5.GotFocus += new System.EventHandler(this.mm2Go2HexTextBox5_GotFocus);
      this.mm2Go2HexTextBox5.TextChanged += new System.EventHandler(this.mm2Go2HexTextBox5_TextChanged);
      this.mm2Go2HexTextBox5.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.mm2Go2HexTextBox5_KeyPress);
      // 
      // mm2Go2HexTextBox2
      // 
      this.mm2Go2HexTextBox2.AllowSpace = false;
      this.mm2Go2HexTextBox2.BackColor = System.Drawing.SystemColors.Control;
      resources.ApplyResources(this.mm2Go2HexTextBox2, "mm2Go2HexTextBox2");
      this.mm2Go2HexTextBox2.Name = "mm2Go2HexTextBox2";
      this.mm2Go2HexTextBox2.GotFocus += new System.EventHandler(this.mm2Go2HexTextBox2_GotFocus);
      this.mm2Go2HexTextBox2.TextChanged += new System.EventHandler(this.mm2Go2HexTextBox2_TextChanged);
      this.mm2Go2HexTextBox2.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.mm2Go2HexTextBox2_KeyPress);
      // 
      // mm2Go2HexTextBox3
      // 
      this.mm2Go2HexTextBox3.AllowSpace = false;
      this.mm2Go2HexTextBox3.BackColor = System.Drawing.SystemColors.Control;
      resources.ApplyResources(this.mm2Go2HexTextBox3, "mm2Go2HexTextBox3");
      this.mm2Go2HexTextBox3.Name = "mm2Go2HexTextBox3";
      this.mm2Go2HexTextBox3.GotFocus += new System.EventHandler(this.mm2Go2HexTextBox3_GotFocus);
      this.mm2Go2HexTextBox3.TextChanged += new System.EventHandler(this.mm2Go2HexTextBox3_TextChanged);
      this.mm2Go2HexTextBox3.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.mm2Go2HexTextBox3_KeyPress);
      // 
      // mm2Go2HexTextBox4
      // 
      this.mm2Go2HexTextBox4.AllowSpace = false;
      this.mm2Go2HexTextBox4.BackColor = System.Drawing.SystemColors.Control;
      resources.ApplyResources(this.mm2Go2HexTextBox4, "mm2Go2HexTextBox4");
      this.mm2Go2HexTextBox4.Name = "mm2Go2HexTextBox4";
      this.mm2Go2HexTextBox4.GotFocus += new System.EventHandler(this.mm2Go2HexTextBox4_GotFocus);
      this.mm2Go2HexTextBox4.TextChanged += new System.EventHandler(this.mm2Go2HexTextBox4_TextChanged);
      this.mm2Go2HexTextBox4.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.mm2Go2HexTextBox4_KeyPress);
      // 
      // serial6TextBox
      // 
      this.serial6TextBox.AllowSpace = false;
      this.serial6TextBox.BackColor = System.Drawing.SystemColors.Control;
      resources.ApplyResources(this.serial6TextBox, "serial6TextBox");
      this.serial6TextBox.Name = "serial6TextBox";
      this.serial6TextBox.GotFocus += new System.EventHandler(this.serial6TextBox_GotFocus);
      this.serial6TextBox.TextChanged += new System.EventHandler(this.serial6TextBox_TextChanged);
      this.serial6TextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.serial6TextBox_KeyPress);
      // 
      // serial5TextBox
      // 
      this.serial5TextBox.AllowSpace = false;
      this.serial5TextBox.BackColor = System.Drawing.SystemColors.Control;
      resources.ApplyResources(this.serial5TextBox, "serial5TextBox");
      this.serial5TextBox.Name = "serial5TextBox";
      this.serial5TextBox.GotFocus += new System.EventHandler(this.serial5TextBox_GotFocus);
      this.serial5TextBox.TextChanged += new System.EventHandler(this.serial5TextBox_TextChanged);
      this.serial5TextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.serial5TextBox_KeyPress);
      // 
      // serial1TextBox
      // 
      this.serial1TextBox.AllowSpace = false;
      this.serial1TextBox.BackColor = System.Drawing.SystemColors.Control;
      resources.ApplyResources(this.serial1TextBox, "serial1TextBox");
      this.serial1TextBox.Name = "serial1TextBox";
      this.serial1TextBox.GotFocus += new System.EventHandler(this.serial1TextBox_GotFocus);
      this.serial1TextBox.TextChanged += new System.EventHandler(this.serial1TextBox_TextChanged);
      this.serial1TextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.serial1TextBox_KeyPress);
      // 
      // serial2TextBox
      // 
      this.serial2TextBox.AllowSpace = false;
      this.serial2TextBox.BackColor = System.Drawing.SystemColors.Control;
      resources.ApplyResources(this.serial2TextBox, "serial2TextBox");
      this.serial2TextBox.Name = "serial2TextBox";
      this.serial2TextBox.GotFocus += new System.EventHandler(this.serial2TextBox_GotFocus);
      this.serial2TextBox.TextChanged += new System.EventHandler(this.serial2TextBox_TextChanged);
      this.serial2TextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.serial2TextBox_KeyPress);
      // 
      // serial3TextBox
      // 
      this.serial3TextBox.AllowSpace = false;
      this.serial3TextBox.BackColor = System.Drawing.SystemColors.Control;
      resources.ApplyResources(this.serial3TextBox, "serial3TextBox");
      this.serial3TextBox.Name = "serial3TextBox";
      this.serial3TextBox.GotFocus += new System.EventHandler(this.serial3TextBox_GotFocus);
      this.serial3TextBox.TextChanged += new System.EventHandler(this.serial3TextBox_TextChanged);
      this.serial3TextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.serial3TextBox_KeyPress);
      // 
      // serial4TextBox
      // 
      this.serial4TextBox.AllowSpace = false;
      this.serial4TextBox.BackColor = System.Drawing.SystemColors.Control;
      resources.ApplyResources(this.serial4TextBox, "serial4TextBox");
      this.serial4TextBox.Name = "serial4TextBox";
      this.serial4TextBox.GotFocus += new System.EventHandler(this.serial4TextBox_GotFocus);
      this.serial4TextBox.TextChanged += new System.EventHandler(this.serial4TextBox_TextChanged);
      this.serial4TextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.serial4TextBox_KeyPress);
      // 
      // EnterLicenseKey
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
      resources.ApplyResources(this, "$this");
      this.ControlBox = false;
      this.Controls.Add(this.mm2Go2Panel);
      this.Controls.Add(this.serial6TextBox);
      this.Controls.Add(this.serial5TextBox);
      this.Controls.Add(this.serial1TextBox);
      this.Controls.Add(this.serial2TextBox);
      this.Controls.Add(this.serial3TextBox);
      this.Controls.Add(this.serial4TextBox);
      this.Controls.Add(this.okButton);
      this.Controls.Add(this.cancelButton);
      this.Controls.Add(this.label4);
      this.Controls.Add(this.label3);
      this.Controls.Add(this.label2);
      this.Controls.Add(this.label1);
      this.Controls.Add(this.dashLabel);
      this.Controls.Add(this.mm2Go3Label);
      this.Controls.Add(this.label);
      this.MinimizeBox = false;
      this.Name = "EnterLicenseKey";
      this.Load += new System.EventHandler(this.EnterLicenseKey_Load);
      this.mm2Go2Panel.ResumeLayout(false);
      this.ResumeLayout(false);

    }


		#endregion

    #region Methods

    /// <summary>
    /// Clears the cancel flag so Closing validates the entered key; the close can still be refused
    /// there.
    /// </summary>
    private void okButton_Click(object sender, System.EventArgs e)
    {
      this.cancelButtonPushed = false;
      this.Close();
    }

    /// <summary>
    /// Marks the close as a cancel, so Closing skips validation and returns DialogResult.Cancel.
    /// </summary>
    private void cancelButton_Click(object sender, System.EventArgs e)
    {
      this.cancelButtonPushed = true;
      this.Close();
    }

    #region Serial Input
    /// <summary>
    /// Focus moves to the next group once four characters are in. An emptied first group keeps
    /// focus on itself because there is no earlier group. The TextChanged handlers below follow the
    /// same pattern, chaining groups 1 to 6 and then the OK button.
    /// </summary>
    private void serial1TextBox_TextChanged(object sender, System.EventArgs e)
    {
      if (this.serial1TextBox.Text.Length>=4)
      {
        this.serial2TextBox.Focus();
      }
      if (this.serial1TextBox.Text.Length == 0)
      {
        this.serial1TextBox.Focus();
      }
    }

    private void serial2TextBox_TextChanged(object sender, System.EventArgs e)
    {
      if (this.serial2TextBox.Text.Length>=4)
      {
        this.serial3TextBox.Focus();
      }
      if (this.serial2TextBox.Text.Length == 0)
      {
        this.serial1TextBox.Focus();
      }
    }

    private void serial3TextBox_TextChanged(object sender, System.EventArgs e)
    {
      if (this.serial3TextBox.Text.Length>=4)
      {
        this.serial4TextBox.Focus();
      }
      if (this.serial3TextBox.Text.Length == 0)
      {
        this.serial2TextBox.Focus();
      }
    }

    private void serial4TextBox_TextChanged(object sender, System.EventArgs e)
    {
      if (this.serial4TextBox.Text.Length>=4)
      {
        this.serial5TextBox.Focus();
      }
      if (this.serial4TextBox.Text.Length == 0)
      {
        this.serial3TextBox.Focus();
      }
    }

    private void serial5TextBox_TextChanged(object sender, System.EventArgs e)
    {
      if (this.serial5TextBox.Text.Length>=4)
      {
        this.serial6TextBox.Focus();
      }
      if (this.serial5TextBox.Text.Length == 0)
      {
        this.serial4TextBox.Focus();
      }
    }

    /// <summary>
    /// The last group passes focus to OK when full, and back to group 5 when emptied.
    /// </summary>
    private void serial6TextBox_TextChanged(object sender, System.EventArgs e)
    {
      if (this.serial6TextBox.Text.Length>=4)
      {
        this.okButton.Focus();
      }
      if (this.serial6TextBox.Text.Length == 0)
      {
        this.serial5TextBox.Focus();
      }
    }
    #endregion


    /// <summary>
    /// Runs on every close. A cancel clears the key and lets the close go ahead. Otherwise the key
    /// is built and checked by type, and a failed check sets e.Cancel so the form stays open for
    /// correction.
    /// </summary>
    private void EnterLicenseKey_Closing(object sender, System.ComponentModel.CancelEventArgs e)
    {      
      if (this.cancelButtonPushed)
      {
        this.key   = null;

        if (EnterLicenseKey.allowInputPanel)
        {
          this.inputPanel.Enabled = false;
        }
        this.DialogResult = DialogResult.Cancel;
      }
      else
      {
        // Empty groups still contribute their dashes. For example, an all-empty form yields
        // "-----", five characters, which the license classes must then reject or throw on.
        this.key = this.serial1TextBox.Text + "-" + this.serial2TextBox.Text + "-" + this.serial3TextBox.Text + "-" + this.serial4TextBox.Text + "-" + this.serial5TextBox.Text + "-" + serial6TextBox.Text;

        bool valid = false;
        // valid starts false and only the cases below can set it true. A type without a case
        // leaves the key rejected without any message.
        switch(this.licenseType)
        {
          // The first groups must hold a version 3 key. A break inside the try leaves the whole
          // switch, with valid as it was last set.
          case LicenseType.MM2GO2:
            try
            {
              MM2GoLicense ml1 = new MM2GoLicense(this.key);
              bool isMM2Go3Key  = ml1.IsMM2Go3Key;
              valid = isMM2Go3Key;
              
              if (!valid)
              {
                this.ShowMessageBox(Languages.EnterLicenseKey.This_is_not_an_valid_ElneRel2Go_Version_3_key_Please_check_the_first_entered_key);
                break;
              }

              // The second key is built from the mm2Go2 boxes in the same dashed form.
              string key2 = mm2Go2HexTextBox1.Text + "-" + mm2Go2HexTextBox2.Text + "-" + mm2Go2HexTextBox3.Text + "-" + mm2Go2HexTextBox4.Text + "-" + mm2Go2HexTextBox5.Text + "-" + mm2Go2HexTextBox6.Text;
              // The second key is checked only when its length is 29. With a four-character limit
              // per box, that means every box holds exactly four characters. Otherwise valid keeps
              // the result of the first check, and Key holds only the first key.
              if (key2.Length == 29)
              {
                MM2GoLicense ml2 = new MM2GoLicense(key2);
                bool isMM2Go2Key  = ml2.IsMM2Go2Key;
                valid = isMM2Go2Key;
                if (!isMM2Go2Key)               
                {
                  this.ShowMessageBox(Languages.EnterLicenseKey.This_is_not_an_valid_ElneRel2Go_Version_2_key_Please_check_the_second_entered_key);
                  break;
                }
                else
                {
                  // On success Key becomes "first,second": 29 + 1 + 29 = 59 characters.
                  this.key = this.key + "," + key2;
                }
              }
            }
            catch(Exception)
            {
              // Any exception while parsing is reported as a generic invalid-key error and rejects
              // the key.
              this.ShowMessageBox(Languages.EnterLicenseKey.This_is_not_an_valid_key_Please_check_the_entered_key);
              valid = false;
            }
            break;
          // Only a key that MM2GoLicense reports as version 1 is accepted here.
          case LicenseType.MM2GO1:
            try
            {
              MM2GoLicense ml = new MM2GoLicense(this.key);
              bool mm2b = ml.IsMM2Go1Key;
              valid = mm2b;
              if (!valid)
              {
                this.ShowMessageBox(Languages.EnterLicenseKey.This_is_not_an_valid_ElneRel2Go_Version_1_key_Please_check_the_entered_key);
              }
            }
            catch(Exception)
            {
              this.ShowMessageBox(Languages.EnterLicenseKey.This_is_not_an_valid_key_Please_check_the_entered_key);
              valid = false;
            }
            break;
          // Only a key that CompanionLicense reports as valid is accepted.
          case LicenseType.COMPANION:
            try
            {
              CompanionLicense cl = new CompanionLicense(this.key);
              bool b = cl.IsValid;
              valid = b;
              if (!valid)
              {
                this.ShowMessageBox(Languages.EnterLicenseKey.This_is_not_an_valid_Companion_key_Please_check_the_entered_key);
              }
            }
            catch(Exception)
            {
              this.ShowMessageBox(Languages.EnterLicenseKey.This_is_not_an_valid_key_Please_check_the_entered_key);
              valid = false;
            }
            break;
          // Tries Companion, then version 2, version 3 and version 1, in that order, stopping at
          // the first check that accepts. The generic error is shown only when all four reject. An
          // exception at any step skips the remaining checks and goes to the catch.
          case LicenseType.NO_SPECIFIC:
            try
            {
              CompanionLicense cl1 = new CompanionLicense(this.key);
              bool b1 = cl1.IsValid;
              valid = b1;
              if (!valid)
              {
                MM2GoLicense ml2 = new MM2GoLicense(this.key);
                bool mm2b2 = ml2.IsMM2Go2Key;
                valid = mm2b2;
                if (!valid)
                {
                  MM2GoLicense ml3 = new MM2GoLicense(this.key);
                  bool mm2b3 = ml3.IsMM2Go3Key;
                  valid = mm2b3;
                  if (!valid)
                  {
                    MM2GoLicense ml = new MM2GoLicense(this.key);
                    bool mm2b = ml.IsMM2Go1Key;
                    valid = mm2b;
                    if (!valid)
                    {
                      this.ShowMessageBox(Languages.EnterLicenseKey.This_is_not_an_valid_key_Please_check_the_entered_key);
                    }
                  }
                }
              }
            }
            catch(Exception)
            {
              this.ShowMessageBox(Languages.EnterLicenseKey.This_is_not_an_valid_key_Please_check_the_entered_key);
              valid = false;
            }
            break;
        }

        // On failure Key is cleared and e.Cancel refuses the close, so the user can correct the
        // groups.
        if (!valid)
        {
          this.key = null;
          e.Cancel = true;
          this.DialogResult = DialogResult.Cancel;
        }
        else
        {       
          // The soft keyboard is switched off only on an accepted close; a refused close leaves it
          // as ShowMessageBox restored it.
          if (EnterLicenseKey.allowInputPanel)
          {
            this.inputPanel.Enabled = false;
          }
          this.DialogResult = DialogResult.OK;
        }
      }
    }

    /// <summary>
    /// Turns the soft keyboard off while the modal error box is shown and back on once it is
    /// dismissed, because MessageBox.Show blocks until then.
    /// </summary>
    private void ShowMessageBox(string message)
    {
      if (EnterLicenseKey.allowInputPanel)
      {    
        this.inputPanel.Enabled = false;
      }
      System.Windows.Forms.MessageBox.Show(message, Languages.EnterLicenseKey.Error , MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
      if (EnterLicenseKey.allowInputPanel)
      {
        this.inputPanel.Enabled = true;
      }
    }

    /// <summary>
    /// Each group's GotFocus turns the soft keyboard back on, so it reappears after being switched
    /// off around a message box.
    /// </summary>
    private void serial1TextBox_GotFocus(object sender, System.EventArgs e)
    {
      if (EnterLicenseKey.allowInputPanel)
      {
        this.inputPanel.Enabled = true;
      }
    }

    private void serial2TextBox_GotFocus(object sender, System.EventArgs e)
    {
      if (EnterLicenseKey.allowInputPanel)
      {
        this.inputPanel.Enabled = true;
      }
    }

    private void serial3TextBox_GotFocus(object sender, System.EventArgs e)
    {
      if (EnterLicenseKey.allowInputPanel)
      {
        this.inputPanel.Enabled = true;
      }
    }

    private void serial4TextBox_GotFocus(object sender, System.EventArgs e)
    {
      if (EnterLicenseKey.allowInputPanel)
      {
        this.inputPanel.Enabled = true;
      }
    }

    private void serial5TextBox_GotFocus(object sender, System.EventArgs e)
    {
      if (EnterLicenseKey.allowInputPanel)
      {
        this.inputPanel.Enabled = true;
      }
    }

    private void serial6TextBox_GotFocus(object sender, System.EventArgs e)
    {
      if (EnterLicenseKey.allowInputPanel)
      {
        this.inputPanel.Enabled = true;
      }
    }

    /// <summary>
    /// Resets all state each time the form loads, so a reused form starts with no key, the cancel
    /// flag clear and all twelve boxes empty.
    /// </summary>
    private void EnterLicenseKey_Load(object sender, System.EventArgs e)
    {
      this.cancelButtonPushed = false;
      this.key = null;
      if (EnterLicenseKey.allowInputPanel)
      {
        this.inputPanel.Enabled = true;
      }
      this.serial1TextBox.Text = "";
      this.serial2TextBox.Text = "";
      this.serial3TextBox.Text = "";
      this.serial4TextBox.Text = "";
      this.serial5TextBox.Text = "";
      this.serial6TextBox.Text = "";
      this.mm2Go2HexTextBox1.Text = "";
      this.mm2Go2HexTextBox2.Text = "";
      this.mm2Go2HexTextBox3.Text = "";
      this.mm2Go2HexTextBox4.Text = "";
      this.mm2Go2HexTextBox5.Text = "";
      this.mm2Go2HexTextBox6.Text = "";
      // Focus is set last, because clearing the boxes may fire their TextChanged handlers, which
      // move focus between groups.
      this.serial1TextBox.Focus();
    }

    /// <summary>
    /// 0x08 is backspace. Any other key pressed in an already full group sends focus to the next
    /// group. The first group has no backward move.
    /// </summary>
    private void serial1TextBox_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
    {
      if (this.serial1TextBox.TextLength>=4 && e.KeyChar != 0x08)
      {
        this.serial2TextBox.Focus();
      }
    }

    private void serial2TextBox_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
    {
      if (this.serial2TextBox.TextLength>=4 && e.KeyChar != 0x08)
      {
        this.serial3TextBox.Focus();
      }
      // Backspace in an empty group returns to the previous group. TextChanged cannot do this,
      // because the text does not change.
      if (this.serial2TextBox.TextLength==0 && e.KeyChar == 0x08)
      {
        this.serial1TextBox.Focus();
      }
    }

    private void serial3TextBox_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
    {
      if (this.serial3TextBox.TextLength>=4 && e.KeyChar != 0x08)
      {
        this.serial4TextBox.Focus();
      }
      if (this.serial3TextBox.TextLength==0 && e.KeyChar == 0x08)
      {
        this.serial2TextBox.Focus();
      }
    }

    private void serial4TextBox_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
    {
      if (this.serial4TextBox.TextLength>=4 && e.KeyChar != 0x08)
      {
        this.serial5TextBox.Focus();
      }
      if (this.serial4TextBox.TextLength==0 && e.KeyChar == 0x08)
      {
        this.serial3TextBox.Focus();
      }
    }

    private void serial5TextBox_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
    {
      if (this.serial5TextBox.TextLength>=4 && e.KeyChar != 0x08)
      {
        this.serial6TextBox.Focus();
      }
      if (this.serial5TextBox.TextLength==0 && e.KeyChar == 0x08)
      {
        this.serial4TextBox.Focus();
      }
    }

    /// <summary>
    /// The last group has no forward move on a key press; a full last group passes focus to OK
    /// through its TextChanged handler.
    /// </summary>
    private void serial6TextBox_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
    {
      if (this.serial6TextBox.TextLength==0 && e.KeyChar == 0x08)
      {
        this.serial5TextBox.Focus();
      }
    }


    #region Serial 2 Input

    /// <summary>
    /// As with the first set, focusing any second-key box turns the soft keyboard on.
    /// </summary>
    private void mm2Go2HexTextBox1_GotFocus(object sender, System.EventArgs e)
    {
      if (EnterLicenseKey.allowInputPanel)
      {
        this.inputPanel.Enabled = true;
      }
    }

    private void mm2Go2HexTextBox2_GotFocus(object sender, System.EventArgs e)
    {
      if (EnterLicenseKey.allowInputPanel)
      {
        this.inputPanel.Enabled = true;
      }
    }

    private void mm2Go2HexTextBox3_GotFocus(object sender, System.EventArgs e)
    {
      if (EnterLicenseKey.allowInputPanel)
      {
        this.inputPanel.Enabled = true;
      }
    }

    private void mm2Go2HexTextBox4_GotFocus(object sender, System.EventArgs e)
    {
      if (EnterLicenseKey.allowInputPanel)
      {
        this.inputPanel.Enabled = true;
      }
    }

    private void mm2Go2HexTextBox5_GotFocus(object sender, System.EventArgs e)
    {
      if (EnterLicenseKey.allowInputPanel)
      {
        this.inputPanel.Enabled = true;
      }
    }

    private void mm2Go2HexTextBox6_GotFocus(object sender, System.EventArgs e)
    {
      if (EnterLicenseKey.allowInputPanel)
      {
        this.inputPanel.Enabled = true;
      }
    }

    /// <summary>
    /// Key handling for the second set mirrors the first set, chaining boxes 1 to 6, with backspace
    /// moving back from an empty box.
    /// </summary>
    private void mm2Go2HexTextBox1_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
    {
      if (this.mm2Go2HexTextBox1.TextLength>=4 && e.KeyChar != 0x08)
      {
        this.mm2Go2HexTextBox2.Focus();
      }
    }

    private void mm2Go2HexTextBox2_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
    {
      if (this.mm2Go2HexTextBox2.TextLength>=4 && e.KeyChar != 0x08)
      {
        this.mm2Go2HexTextBox3.Focus();
      }
      if (this.mm2Go2HexTextBox2.TextLength==0 && e.KeyChar == 0x08)
      {
        this.mm2Go2HexTextBox1.Focus();
      }
    }

    private void mm2Go2HexTextBox3_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
    {
      if (this.mm2Go2HexTextBox3.TextLength>=4 && e.KeyChar != 0x08)
      {
        this.mm2Go2HexTextBox4.Focus();
      }
      if (this.mm2Go2HexTextBox3.TextLength==0 && e.KeyChar == 0x08)
      {
        this.mm2Go2HexTextBox2.Focus();
      }
    }

    private void mm2Go2HexTextBox4_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
    {
      if (this.mm2Go2HexTextBox4.TextLength>=4 && e.KeyChar != 0x08)
      {
        this.mm2Go2HexTextBox5.Focus();
      }
      if (this.mm2Go2HexTextBox4.TextLength==0 && e.KeyChar == 0x08)
      {
        this.mm2Go2HexTextBox3.Focus();
      }
    }

    private void mm2Go2HexTextBox5_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
    {
      if (this.mm2Go2HexTextBox5.TextLength>=4 && e.KeyChar != 0x08)
      {
        this.mm2Go2HexTextBox6.Focus();
      }
      if (this.mm2Go2HexTextBox5.TextLength==0 && e.KeyChar == 0x08)
      {
        this.mm2Go2HexTextBox4.Focus();
      }
    }

    private void mm2Go2HexTextBox6_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
    {
      if (this.mm2Go2HexTextBox6.TextLength==0 && e.KeyChar == 0x08)
      {
        this.mm2Go2HexTextBox5.Focus();
      }
    }

    /// <summary>
    /// Text handling for the second set mirrors the first set; box 1 refocuses itself when emptied.
    /// </summary>
    private void mm2Go2HexTextBox1_TextChanged(object sender, System.EventArgs e)
    {
      if (this.mm2Go2HexTextBox1.Text.Length>=4)
      {
        this.mm2Go2HexTextBox2.Focus();
      }
      if (this.mm2Go2HexTextBox1.Text.Length == 0)
      {
        this.mm2Go2HexTextBox1.Focus();
      }
    }

    private void mm2Go2HexTextBox2_TextChanged(object sender, System.EventArgs e)
    {
      if (this.mm2Go2HexTextBox2.Text.Length>=4)
      {
        this.mm2Go2HexTextBox3.Focus();
      }
      if (this.mm2Go2HexTextBox2.Text.Length == 0)
      {
        this.mm2Go2HexTextBox1.Focus();
      }
    }

    private void mm2Go2HexTextBox3_TextChanged(object sender, System.EventArgs e)
    {
      if (this.mm2Go2HexTextBox3.Text.Length>=4)
      {
        this.mm2Go2HexTextBox4.Focus();
      }
      if (this.mm2Go2HexTextBox3.Text.Length == 0)
      {
        this.mm2Go2HexTextBox2.Focus();
      }
    }

    private void mm2Go2HexTextBox4_TextChanged(object sender, System.EventArgs e)
    {
      if (this.mm2Go2HexTextBox4.Text.Length>=4)
      {
        this.mm2Go2HexTextBox5.Focus();
      }
      if (this.mm2Go2HexTextBox4.Text.Length == 0)
      {
        this.mm2Go2HexTextBox3.Focus();
      }
    }

    private void mm2Go2HexTextBox5_TextChanged(object sender, System.EventArgs e)
    {
      if (this.mm2Go2HexTextBox5.Text.Length>=4)
      {
        this.mm2Go2HexTextBox6.Focus();
      }
      if (this.mm2Go2HexTextBox5.Text.Length == 0)
      {
        this.mm2Go2HexTextBox4.Focus();
      }
    }

    /// <summary>
    /// A full sixth box moves focus to OK, and an emptied one moves it back to box 5.
    /// </summary>
    private void mm2Go2HexTextBox6_TextChanged(object sender, System.EventArgs e)
    {
      if (this.mm2Go2HexTextBox6.Text.Length>=4)
      {
        this.okButton.Focus();
      }
      if (this.mm2Go2HexTextBox6.Text.Length == 0)
      {
        this.mm2Go2HexTextBox5.Focus();
      }
    }
    #endregion

    #endregion
  }
}
