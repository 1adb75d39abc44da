/*
 * A Windows CE form for editing a point's name, color and coordinates, showing the coordinates in
 * whichever of six systems the combo box selects. The caller sets Poi with PointCS and PointZone,
 * the target ViewCS and ViewZone, and DisplayFormat, and then calls init. init converts the point
 * through the CoordManager into the view system, fills the fields and makes the view system the
 * point's own. Changing the combo box, or the zone for GK and UTM, reruns init, so each switch
 * converts from the last shown system. On OK the entered text is parsed, converted from the view
 * system back to geographical coordinates and stored in Poi before the dialog closes with OK.
 */
#region Using directives

using System;
using System.Drawing;
using System.Windows.Forms;
using System.Globalization;
using ElneRel.CoordLib;
using Microsoft.WindowsCE.Forms;
using System.ComponentModel;

#endregion

namespace ZalsaRio
{
	/// <summary>
	/// Summary description for EditPOIDialog.
	/// </summary>
	public class EditPOIDialog : Form 
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Label nameLabel;
		private System.Windows.Forms.TextBox nameTextBox;
		private System.Windows.Forms.Label colorLabel;
		private System.Windows.Forms.Button colorButton;
		private Microsoft.WindowsCE.Forms.InputPanel inputPanel;
		private System.Windows.Forms.Button okButton;
		private System.Windows.Forms.Button cancelButton;
		private System.Windows.Forms.ComboBox coordSysComboBox;
		private System.Windows.Forms.Label coordSysLabel;
		private System.Windows.Forms.Label latitudeLabel;
		private System.Windows.Forms.Label longitudeLabel;
		private System.Windows.Forms.TextBox longitudeValue;
		private System.Windows.Forms.TextBox latitudeValue;
		private string wrongFormat = string.Empty;
		private System.Windows.Forms.TextBox degreeboxLong;
		private System.Windows.Forms.TextBox minutesBoxLong;
		private System.Windows.Forms.TextBox secBoxLong;
		private System.Windows.Forms.TextBox secBoxLat;
		private System.Windows.Forms.TextBox minutesboxLat;
		private System.Windows.Forms.TextBox degreeboxLat;
		private System.Windows.Forms.Label degreelabel1;
		private System.Windows.Forms.Label minuteslabel1;
		private System.Windows.Forms.Label secondslabel1;
		private System.Windows.Forms.Label secondslabel2;
		private System.Windows.Forms.Label minuteslabel2;
		private System.Windows.Forms.Label degreelabel2;
		/// <summary>
		/// System the coordinates are shown and entered in. It defaults to geographical and is set
		/// by the caller or by the combo box handler.
		/// </summary>
		private CoordSys viewCS = CoordSys.kGeographical;
		private System.Windows.Forms.Label zonelabel;
		private System.Windows.Forms.NumericUpDown zoneUpDown;
		/// <summary>
		/// True until the first SelectedIndexChanged has run. That first event only records the
		/// view system, so the selection init itself makes does not start a nested init. Every
		/// later selection change reruns init.
		/// </summary>
		private bool initialize = true;
		/// <summary>
		/// When true, the next zoneUpDown ValueChanged only clears the flag instead of rerunning
		/// init. The combo handler sets it for GK and UTM, whose new range can move the value. init
		/// clears it after asking for a zone, so the user's next change is taken as the zone.
		/// </summary>
		private bool waiting_for_zone = true;

		private Color currentColor;
		private string poiName;
		private CoordManager coordmanager;
		/// <summary>
		/// Combo index of the view system: 0 geographical, 1 GK, 2 LuRef, 3 UTM, 4 Mercator WGS84,
		/// 5 Mercator WGS84 in meters. init and the combo handler both keep this mapping.
		/// </summary>
		private int coordsysIndex;
		/// <summary>
		/// The point being edited. init replaces it with its conversion into the view system, and
		/// OK_clicked writes the parsed values and then the geographical result into it.
		/// </summary>
		private CoordPoint poi;
		/// <summary>
		/// Geographical layout: 0 decimal degrees, 1 degrees and decimal minutes, 2 degrees,
		/// minutes and seconds. It only matters while the view system is geographical.
		/// </summary>
		private int displayFormat;
		/// <summary>
		/// viewzone is the zone for the view system; pointzone and pointCS describe the system the
		/// current poi values are in, and init sets them to the view's after each conversion.
		/// </summary>
		private int viewzone;
		private int pointzone;
		private CoordSys pointCS;

		/// <summary>
		/// Builds the controls and takes the CoordManager from getInstance, which does every
		/// conversion in init and OK_clicked. init reads Poi and the system properties, so they
		/// must be set first.
		/// </summary>
		public EditPOIDialog()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

            coordmanager = CoordManager.getInstance();
		}

		/// <summary>
		/// Releases the designer components container when disposing, then lets the base form
		/// release the rest.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Creates the controls, loads their text, positions and the six combo entries from the
		/// form's resources, and wires the click, change and Closing handlers the rest of the class
		/// depends on. The zone up-down starts with a minimum and value of 1, and the combo handler
		/// narrows its range later.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EditPOIDialog));
			this.nameLabel = new System.Windows.Forms.Label();
			this.nameTextBox = new System.Windows.Forms.TextBox();
			this.colorLabel = new System.Windows.Forms.Label();
			this.colorButton = new System.Windows.Forms.Button();
			this.inputPanel = new Microsoft.WindowsCE.Forms.InputPanel();
			this.okButton = new System.Windows.Forms.Button();
			this.cancelButton = new System.Windows.Forms.Button();
			this.coordSysComboBox = new System.Windows.Forms.ComboBox();
			this.coordSysLabel = new System.Windows.Forms.Label();
			this.latitudeLabel = new System.Windows.Forms.Label();
			this.longitudeLabel = new System.Windows.Forms.Label();
			this.longitudeValue = new System.Windows.Forms.TextBox();
			this.latitudeValue = new System.Windows.Forms.TextBox();
			this.degreeboxLong = new System.Windows.Forms.TextBox();
			this.minutesBoxLong = new System.Windows.Forms.TextBox();
			this.secBoxLong = new System.Windows.Forms.TextBox();
			this.secBoxLat = new System.Windows.Forms.TextBox();
			this.minutesboxLat = new System.Windows.Forms.TextBox();
			this.degreeboxLat = new System.Windows.Forms.TextBox();
			this.degreelabel1 = new System.Windows.Forms.Label();
			this.minuteslabel1 = new System.Windows.Forms.Label();
			this.secondslabel1 = new System.Windows.Forms.Label();
			this.secondslabel2 = new System.Windows.Forms.Label();
			this.minuteslabel2 = new System.Windows.Forms.Label();
			this.degreelabel2 = new System.Windows.Forms.Label();
			this.zonelabel = new System.Windows.Forms.Label();
			this.zoneUpDown = new System.Windows.Forms.NumericUpDown();
			this.SuspendLayout();
			// 
			// nameLabel
			// 
			resources.ApplyResources(this.nameLabel, "nameLabel");
			this.nameLabel.Name = "nameLabel";
			// 
			// nameTextBox
			// 
			resources.ApplyResources(this.nameTextBox, "nameTextBox");
			this.nameTextBox.Name = "nameTextBox";
			this.nameTextBox.TextChanged += new System.EventHandler(this.nameTextBox_TextChanged);
			// 
			// colorLabel
			// 
			resources.ApplyResources(this.colorLabel, "colorLabel");
			this.colorLabel.Name = "colorLabel";
			// 
			// colorButton
			// 
			resources.ApplyResources(this.colorButton, "colorButton");
			this.colorButton.Name = "colorButton";
			this.colorButton.Click += new System.EventHandler(this.colorButton_Click);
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
			// coordSysComboBox
			// 
			this.coordSysComboBox.Items.Add(resources.GetString("coordSysComboBox.Items"));
			this.coordSysComboBox.Items.Add(resources.GetString("coordSysComboBox.Items1"));
			this.coordSysComboBox.Items.Add(resources.GetString("coordSysComboBox.Items2"));
			this.coordSysComboBox.Items.Add(resources.GetString("coordSysComboBox.Items3"));
			this.coordSysComboBox.Items.Add(resources.GetString("coordSysComboBox.Items4"));
			this.coordSysComboBox.Items.Add(resources.GetString("coordSysComboBox.Items5"));
			resources.ApplyResources(this.coordSysComboBox, "coordSysComboBox");
			this.coordSysComboBox.Name = "coordSysComboBox";
			this.coordSysComboBox.SelectedIndexChanged += new System.EventHandler(this.coordSysComboBox_SelectedIndexChanged);
			// 
			// coordSysLabel
			// 
			resources.ApplyResources(this.coordSysLabel, "coordSysLabel");
			this.coordSysLabel.Name = "coordSysLabel";
			// 
			// latitudeLabel
			// 
			resources.ApplyResources(this.latitudeLabel, "latitudeLabel");
			this.latitudeLabel.Name = "latitudeLabel";
			// 
			// longitudeLabel
			// 
			resources.ApplyResources(this.longitudeLabel, "longitudeLabel");
			this.longitudeLabel.Name = "longitudeLabel";
			// 
			// longitudeValue
			// 
			resources.ApplyResources(this.longitudeValue, "longitudeValue");
			this.longitudeValue.Name = "longitudeValue";
			// 
			// latitudeValue
			// 
			resources.ApplyResources(this.latitudeValue, "latitudeValue");
			this.latitudeValue.Name = "latitudeValue";
			// 
			// degreeboxLong
			// 
			resources.ApplyResources(this.degreeboxLong, "degreeboxLong");
			this.degreeboxLong.Name = "degreeboxLong";
			// 
			// minutesBoxLong
			// 
			resources.ApplyResources(this.minutesBoxLong, "minutesBoxLong");
			this.minutesBoxLong.Name = "minutesBoxLong";
			// 
			// secBoxLong
			// 
			resources.ApplyResources(this.secBoxLong, "secBoxLong");
			this.secBoxLong.Name = "secBoxLong";
			// 
			// secBoxLat
			// 
			resources.ApplyResources(this.secBoxLat, "secBoxLat");
			this.secBoxLat.Name = "secBoxLat";
			// 
			// minutesboxLat
			// 
			resources.ApplyResources(this.minutesboxLat, "minutesboxLat");
			this.minutesboxLat.Name = "minutesboxLat";
			// 
			// degreeboxLat
			// 
			resources.ApplyResources(this.degreeboxLat, "degreeboxLat");
			this.degreeboxLat.Name = "degreeboxLat";
			// 
			// degreelabel1
			// 
			resources.ApplyResources(this.degreelabel1, "degreelabel1");
			this.degreelabel1.Name = "degreelabel1";
			// 
			// minuteslabel1
			// 
			resources.ApplyResources(this.minuteslabel1, "minuteslabel1");
			this.minuteslabel1.Name = "minuteslabel1";
			// 
			// secondslabel1
			// 
			resources.ApplyResources(this.secondslabel1, "secondslabel1");
			this.secondslabel1.Name = "secondslabel1";
			// 
			// secondslabel2
			// 
			resources.ApplyResources(this.secondslabel2, "secondslabel2");
			this.secondslabel2.Name = "secondslabel2";
			// 
			// minuteslabel2
			// 
			resources.ApplyResources(this.minuteslabel2, "minuteslabel2");
			this.minuteslabel2.Name = "minuteslabel2";
			// 
			// degreelabel2
			// 
			resources.ApplyResources(this.degreelabel2, "degreelabel2");
			this.degreelabel2.Name = "degreelabel2";
			// 
			// zonelabel
			// 
			resources.ApplyResources(this.zonelabel, "zonelabel");
			this.zonelabel.Name = "zonelabel";
			// 
			// zoneUpDown
			// 
			resources.ApplyResources(this.zoneUpDown, "zoneUpDown");
			this.zoneUpDown.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
			this.zoneUpDown.Name = "zoneUpDown";
			this.zoneUpDown.Value = new decimal(new int[] { 1, 0, 0, 0 });
			this.zoneUpDown.ValueChanged += new System.EventHandler(this.zoneUpDown_ValueChanged);
			// 
			// EditPOIDialog
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.zoneUpDown);
			this.Controls.Add(this.zonelabel);
			this.Controls.Add(this.secondslabel2);
			this.Controls.Add(this.minuteslabel2);
			this.Controls.Add(this.degreelabel2);
			this.Controls.Add(this.secondslabel1);
			this.Controls.Add(this.minuteslabel1);
			this.Controls.Add(this.degreelabel1);
			this.Controls.Add(this.secBoxLat);
			this.Controls.Add(this.minutesboxLat);
			this.Controls.Add(this.degreeboxLat);
			this.Controls.Add(this.secBoxLong);
			this.Controls.Add(this.minutesBoxLong);
			this.Controls.Add(this.degreeboxLong);
			this.Controls.Add(this.latitudeValue);
			this.Controls.Add(this.longitudeValue);
			this.Controls.Add(this.latitudeLabel);
			this.Controls.Add(this.longitudeLabel);
			this.Controls.Add(this.coordSysComboBox);
			this.Controls.Add(this.coordSysLabel);
			this.Controls.Add(this.cancelButton);
			this.Controls.Add(this.okButton);
			this.Controls.Add(this.colorButton);
			this.Controls.Add(this.colorLabel);
			this.Controls.Add(this.nameTextBox);
			this.Controls.Add(this.nameLabel);
			this.Name = "EditPOIDialog";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.EditPOIDialog_Closing);
			this.ResumeLayout(false);
		}

		#endregion

		/// <summary>
		/// Converts poi from PointCS and PointZone into ViewCS and ViewZone, picks the matching
		/// layout and labels, fills the fields and selects the matching combo entry. After a
		/// successful conversion the point is stored in the view system, so the next call starts
		/// from there.
		/// </summary>
		public void init()
		{
			double degreelong, degreelat, minutelong, minutelat, secondslong, secondslat;
			CoordPoint poi_newcs = null;

			// Each case keeps the same order: show the layout, check or force the zone, convert,
			// then set the combo index and make the view system the point's own.
			switch (ViewCS)
			{
				case CoordSys.kGeographical:
					longitudeLabel.Text = Languages.EditPOIDialog.longitudeLabelGeo;
					latitudeLabel.Text = Languages.EditPOIDialog.latitudeLabelGeo;
					
					// For geographical coordinates ViewZone is passed on as it is, with no range
					// check.
					poi_newcs = coordmanager.convert( new CoordPoint(poi.X, poi.Y), PointCS, PointZone, ViewCS, ViewZone );

					// A DisplayFormat outside 0 to 2 leaves all coordinate fields as they were.
					switch (displayFormat)
					{
						case 0:
						{
							geographicalView(1);
							// In every system X goes to the longitude box and Y to the latitude
							// box.
							longitudeValue.Text = poi_newcs.X.ToString();
							latitudeValue.Text = poi_newcs.Y.ToString();
							break;
						}
						case 1:
						{
							geographicalView(2);
							convertToDezimalMinute(poi_newcs.X, out degreelong, out minutelong);
							convertToDezimalMinute(poi_newcs.Y, out degreelat, out minutelat);
							// Below one degree the negative zero shows no sign, so the sign comes from
							// the point.
							degreeboxLong.Text = (poi_newcs.X < 0 ? "-" : "") + System.Convert.ToString(Math.Abs(degreelong));
							// Minutes keep three decimals, so 30.12345 shows as 30.123.
							minutesBoxLong.Text = System.Convert.ToString(Math.Round(minutelong, 3));
							degreeboxLat.Text = (poi_newcs.Y < 0 ? "-" : "") + System.Convert.ToString(Math.Abs(degreelat));
							minutesboxLat.Text = System.Convert.ToString(Math.Round(minutelat, 3));
							break;
						}
						case 2:
						{
							geographicalView(3);
							convertToDegreeMinuteSecond(poi_newcs.X, out degreelong, out minutelong, out secondslong);
							convertToDegreeMinuteSecond(poi_newcs.Y, out degreelat, out minutelat, out secondslat);
							degreeboxLong.Text = (poi_newcs.X < 0 ? "-" : "") + System.Convert.ToString(Math.Abs(degreelong));
							// The minutes are already whole after Math.Floor in the conversion, so
							// only the seconds really get rounded, to two decimals: 45.004 shows
							// as 45.
							minutesBoxLong.Text = System.Convert.ToString(Math.Round(minutelong, 0));
							secBoxLong.Text = System.Convert.ToString(Math.Round(secondslong, 2));
							degreeboxLat.Text = (poi_newcs.Y < 0 ? "-" : "") + System.Convert.ToString(Math.Abs(degreelat));
							minutesboxLat.Text = System.Convert.ToString(Math.Round(minutelat, 0));
							secBoxLat.Text = System.Convert.ToString(Math.Round(secondslat, 2));
							break;
						}
					}
					coordsysIndex = 0;
					this.coordSysComboBox.SelectedIndex = coordsysIndex;
					// Storing the converted point and its system means a later init converts from
					// this system, not from the one the caller gave.
					poi = poi_newcs;
					PointCS = ViewCS;
					PointZone = ViewZone;
					break;
					
				// GK is only converted for zones 2 to 4, the same range the combo handler gives
				// the up-down.
				case CoordSys.kGK:
					geographicalView(1);
					latitudeLabel.Text = Languages.EditPOIDialog.latitudeLabelGK;
					longitudeLabel.Text = Languages.EditPOIDialog.longitudeLabelGK;

					// An out-of-range zone stops here with a prompt. The zone controls appear, the
					// point stays in its old system, and clearing waiting_for_zone makes the next
					// up-down change set ViewZone and call init again. On this path init does not
					// set the combo selection, wrongFormat or the input panel.
					if (ViewZone < 2 || ViewZone > 4)
					{
						System.Windows.Forms.MessageBox.Show("Bitte geben Sie eine Zone an!", "Achtung");
						this.zonelabel.Visible = true;
						this.zoneUpDown.Visible = true;
						waiting_for_zone = false;
						return;
					}

					poi_newcs = coordmanager.convert( new CoordPoint(poi.X, poi.Y), PointCS, PointZone, ViewCS, ViewZone );

					coordsysIndex = 1;
					coordSysComboBox.SelectedIndex = coordsysIndex;
					PointCS = ViewCS;
					poi = poi_newcs;
					longitudeValue.Text = poi_newcs.X.ToString();
					latitudeValue.Text = poi_newcs.Y.ToString();
					this.zonelabel.Visible = true;
					this.zoneUpDown.Visible = true;
					// The up-down shows the zone that was checked and used for the conversion
					// above.
					PointZone = ViewZone;
					this.zoneUpDown.Value = ViewZone;
					break;
				
				case CoordSys.kLuRef:
					geographicalView(1);
					// LuRef is used without a zone, so ViewZone is forced to 0 before the
					// conversion and then stored as the point's zone.
					if (ViewZone != 0)
						this.ViewZone = 0;
					
					poi_newcs = coordmanager.convert( new CoordPoint(poi.X, poi.Y), PointCS, PointZone, ViewCS, ViewZone );

					latitudeLabel.Text = Languages.EditPOIDialog.latitudeLabelLuRef; 
					longitudeLabel.Text = Languages.EditPOIDialog.longitudeLabelLuRef; 
					coordsysIndex = 2;
					coordSysComboBox.SelectedIndex = coordsysIndex;
					PointCS = ViewCS;
					poi = poi_newcs;
					PointZone = ViewZone;
					longitudeValue.Text = poi_newcs.X.ToString();
					latitudeValue.Text = poi_newcs.Y.ToString();
					break;

				case CoordSys.kUTM:
					geographicalView(1);
					// UTM reuses the LuRef field labels.
					latitudeLabel.Text = Languages.EditPOIDialog.latitudeLabelLuRef;
					longitudeLabel.Text = Languages.EditPOIDialog.longitudeLabelLuRef;

					// UTM is only converted for zones 31 to 33, matching the up-down range set for
					// index 3. Otherwise the same prompt path as for GK applies.
					if (ViewZone < 31 || ViewZone > 33)
					{
						System.Windows.Forms.MessageBox.Show("Bitte geben Sie eine Zone an!", "Achtung");
						this.zonelabel.Visible = true;
						this.zoneUpDown.Visible = true;
						waiting_for_zone = false;
						return;
					}

					poi_newcs = coordmanager.convert( new CoordPoint(poi.X, poi.Y), PointCS, PointZone, ViewCS, ViewZone );

					coordsysIndex = 3;
					coordSysComboBox.SelectedIndex = coordsysIndex;
					PointCS = ViewCS;
					poi = poi_newcs;
					longitudeValue.Text = poi_newcs.X.ToString();
					latitudeValue.Text = poi_newcs.Y.ToString();
					PointZone = ViewZone;
					break;

				case CoordSys.kMercatorWGS84:
					geographicalView(1);
					// As for LuRef, this system is used with zone 0.
					if (ViewZone != 0)
						this.ViewZone = 0;
	
					poi_newcs = coordmanager.convert( new CoordPoint(poi.X, poi.Y), PointCS, PointZone, ViewCS, ViewZone );
					latitudeLabel.Text = Languages.EditPOIDialog.latitudeLabelGK; 
					longitudeLabel.Text = Languages.EditPOIDialog.longitudeLabelGK;
					coordsysIndex = 4;
					coordSysComboBox.SelectedIndex = coordsysIndex;
					PointCS = ViewCS;
					poi = poi_newcs;
					PointZone = ViewZone;
					longitudeValue.Text = poi_newcs.X.ToString();
					latitudeValue.Text = poi_newcs.Y.ToString();
					break;

				case CoordSys.kMercatorWGS84Meter:
					geographicalView(1);
					if (ViewZone != 0)
						this.ViewZone = 0;
					
					// System and zone are written as constants here. They equal ViewCS and
					// ViewZone at this point, since the zone was just forced to 0.
					poi_newcs = coordmanager.convert( new CoordPoint(poi.X, poi.Y), PointCS, PointZone, CoordSys.kMercatorWGS84Meter, 0 );
					latitudeLabel.Text = Languages.EditPOIDialog.latitudeLabelGK; 
					longitudeLabel.Text = Languages.EditPOIDialog.longitudeLabelGK;
					coordsysIndex = 5;
					this.coordSysComboBox.SelectedIndex = coordsysIndex;
					PointCS = ViewCS;
					poi = poi_newcs;
					PointZone = ViewZone;
					longitudeValue.Text = poi_newcs.X.ToString();
					latitudeValue.Text = poi_newcs.Y.ToString();
					break;
			}

			wrongFormat = Languages.EditPOIDialog.wrongFormat;

			// Turns the soft input panel on and puts focus on the name box. Both zone prompt paths
			// return before this.
			this.inputPanel.Enabled = true;
            this.nameTextBox.Focus();
		}

		#region edit View, if coordsys is changed

		public void getLayout(CoordSys coordsys)
		{
		}

		/// <summary>
		/// Layout 1 shows the two single-value boxes and hides every degree, minute and second
		/// control. Layouts 2 and 3 hide the single-value boxes and show the degree and minute
		/// boxes with their labels. Layout 3 also shows the seconds controls, and layout 2 leaves
		/// them as they were.
		/// </summary>
		private void geographicalView(int layout)
		{
			switch ( layout )
			{
				case 1:
					this.longitudeValue.Visible = true;
					this.latitudeValue.Visible = true;
					this.degreelabel1.Visible = false;
					this.degreelabel2.Visible = false;
					this.minuteslabel1.Visible = false;
					this.minuteslabel2.Visible = false;
					this.secondslabel1.Visible = false;
					this.secondslabel2.Visible = false;
					this.degreeboxLong.Visible = false;
					this.degreeboxLat.Visible = false;
					this.minutesBoxLong.Visible = false;
					this.minutesboxLat.Visible = false;
					this.secBoxLong.Visible = false;
					this.secBoxLat.Visible = false;
					break;
				case 2:
					this.longitudeValue.Visible = false;
					this.latitudeValue.Visible = false;
					this.degreelabel1.Visible = true;
					this.degreelabel2.Visible = true;
					this.minuteslabel1.Visible = true;
					this.minuteslabel2.Visible = true;
					this.degreeboxLong.Visible = true;
					this.degreeboxLat.Visible = true;
					this.minutesBoxLong.Visible = true;
					this.minutesboxLat.Visible = true;
					break;
				case 3:
					this.longitudeValue.Visible = false;
					this.latitudeValue.Visible = false;
					this.degreelabel1.Visible = true;
					this.degreelabel2.Visible = true;
					this.minuteslabel1.Visible = true;
					this.minuteslabel2.Visible = true;
					this.secondslabel1.Visible = true;
					this.secondslabel2.Visible = true;
					this.degreeboxLong.Visible = true;
					this.degreeboxLat.Visible = true;
					this.minutesBoxLong.Visible = true;
					this.minutesboxLat.Visible = true;
					this.secBoxLong.Visible = true;
					this.secBoxLat.Visible = true;
					break;
			}
		}

		#endregion edit View

		#region convert geografical Koordinativ-System

		/// <summary>
		/// If you want show Degree(String), Minute(String) und Second(String)
		/// </summary>
		/// <param name="dezimalDegree"></param>
		/// <param name="degree"></param>
		/// <param name="minute"></param>
		/// <param name="second"></param>
		private void convertToDegreeMinuteSecond(double dezimalDegree, out double degree, out double minute, out double second)
		{
			// Only the degrees carry the sign. Minutes and seconds come from the absolute value
			// and are never negative, so -7.5125 gives -7, 30 and 45. Seconds that show as 60 at
			// two decimals carry into the minute.
			if (dezimalDegree < 0)
			{
				dezimalDegree = dezimalDegree * -1;
				degree = Math.Floor(dezimalDegree);
				minute = Math.Floor((dezimalDegree - degree)*60);
				second = ( (dezimalDegree - degree) * 60 - minute ) * 60;
				if (Math.Round(second, 2) >= 60) { second -= 60; minute += 1; }
				// The carried minute can reach 60 in turn and move into the degree. 7.9999999
				// gives 7, 59 and about 59.9996 seconds, which rounds to 60.00, so the result
				// becomes 8 degrees and 0 minutes.
				if (minute >= 60) { minute -= 60; degree += 1; }
				// The sign goes back on the degree only after both carries, so -7.9999999 becomes
				// -8.
				degree = degree * -1;
			}
			else
			{
				degree = Math.Floor(dezimalDegree);
				minute = Math.Floor((dezimalDegree - degree)*60);
				second = ( (dezimalDegree - degree) * 60 - minute ) * 60;
				if (Math.Round(second, 2) >= 60) { second -= 60; minute += 1; }
				if (minute >= 60) { minute -= 60; degree += 1; }
			}
		}

		/// <summary>
		/// If you want Degree(int), Minute(Sting) und Second(String) you have
		/// to calculate with this function
		/// </summary>
		/// <param name="dezimalDegree"></param>
		/// <param name="degree"></param>
		/// <param name="minute"></param>
		private void convertToDezimalMinute(double dezimalDegree, out double degree, out double minute)
		{
			// As in convertToDegreeMinuteSecond, only the degrees keep the sign: -7.5125 gives -7
			// and 30.75. Minutes that show as 60 at three decimals carry into the degree.
			if (dezimalDegree < 0)
			{
				dezimalDegree = dezimalDegree * -1;
				degree = Math.Floor(dezimalDegree);
				minute = ((dezimalDegree - degree)*60);
				// For example, 7.99999999 gives about 59.9999994 minutes, which rounds to 60.000,
				// so the result is 8 degrees and a minute near 0.
				if (Math.Round(minute, 3) >= 60) { minute -= 60; degree += 1; }
				degree = degree * -1;
			}
			else
			{
				degree = Math.Floor(dezimalDegree);
				minute = ((dezimalDegree - degree)*60);
				if (Math.Round(minute, 3) >= 60) { minute -= 60; degree += 1; }
			}
		}

		#endregion

		public int DisplayFormat
		{
			get{ return this.displayFormat; }
			set{ this.displayFormat = value; }
		}

		/// <summary>
		/// Zone of the system Poi is in, passed to the conversion in init. Callers set it together
		/// with PointCS before init.
		/// </summary>
		public int PointZone
		{
			get{ return this.pointzone; }
			set{ pointzone = value; }
		}

		public CoordSys PointCS
		{
			get{ return this.pointCS; }
			set{ pointCS = value; }
		}

		/// <summary>
		/// View system used by init and by the back-conversion in OK_clicked. The combo handler
		/// also sets it.
		/// </summary>
		public CoordSys ViewCS
		{
			get{ return this.viewCS; }
			set{ viewCS = value; }
		}

		/// <summary>
		/// Zone for ViewCS. init asks for one when it lies outside 2 to 4 for GK or 31 to 33 for
		/// UTM, and sets it to 0 for LuRef and both Mercator systems.
		/// </summary>
		public int ViewZone
		{
			get{ return this.viewzone; }
			set{ viewzone = value; }
		}


		/// <summary>
		/// Setting the color also paints the color button, whose BackColor is where
		/// colorButton_Click starts the picker.
		/// </summary>
		public Color CurrentColor
		{
			get { return currentColor; }
			set 
			{ 
				currentColor = value;
				colorButton.BackColor = currentColor;
			}

		}

		/// <summary>
		/// Setting the name also fills the name box. Its TextChanged handler then writes the same
		/// text back into poiName.
		/// </summary>
		public string POIName
		{
			get { return poiName; }
			set 
			{ 
				poiName = value;
				this.nameTextBox.Text = poiName;
			}
		}


		/// <summary>
		/// After OK this holds geographical coordinates when the back-conversion was valid, and the
		/// entered view-system values otherwise.
		/// </summary>
		public CoordPoint Poi
		{
			get{ return poi; }
			set{ poi = value; }
		}

		#region colorButton_Click
  
		/// <summary>
		/// Opens the color picker at the button's color with AllowFullOpen off. Only OK changes
		/// CurrentColor, and the input panel is enabled again in both cases.
		/// </summary>
		private void colorButton_Click(object sender, System.EventArgs e)
		{
			ColorDialog colorDialog = new ColorDialog();
			colorDialog.AllowFullOpen = false;
			colorDialog.Color = colorButton.BackColor;

			DialogResult result = colorDialog.ShowDialog();

			if (result == DialogResult.OK)
			{
				this.CurrentColor = colorDialog.Color;
			}

			this.inputPanel.Enabled = true;
		}

		#endregion

		/// <summary>
		/// Turns the soft input panel off whenever the dialog closes, whatever the result.
		/// </summary>
		private void EditPOIDialog_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			this.inputPanel.Enabled = false;
		}

		private void okButton_Click(object sender, System.EventArgs e)
		{
			this.OK_clicked();
		}

		/// <summary>
		/// Reads the fields for the system in the combo box, converts the point from viewCS to
		/// geographical coordinates and closes with OK. Any exception from reading or converting is
		/// caught and shown as a message, and the dialog stays open.
		/// </summary>
		private void OK_clicked()
		{
			try
			{
				if (this.coordSysComboBox.SelectedIndex == 0)		// geografische Koordinaten
				{
					// parse has already shown the wrong-format message.
					if (!this.parse())
						return;
				}
				else
				{
					// Empty text in either box is thrown as an exception whose message is the
					// noformat marker, so the catch below shows the missing-value message instead
					// of the format one.
					if (this.longitudeValue.Text.Equals("") || this.latitudeValue.Text.Equals("")) 
						throw(new Exception("noformat"));
					
					this.poi.X = Convert.ToDouble(this.longitudeValue.Text);
					this.poi.Y = Convert.ToDouble(this.latitudeValue.Text);
					// A value below 1,000,000 only warns for GK and UTM. The dialog still goes on
					// to convert and close.
					if (this.poi.X < 1000000)	// wenn kein gültiger Rechtswert eingegeben wurde
					{
						if ( (this.ViewCS == CoordSys.kGK) || (this.ViewCS == CoordSys.kUTM))
							MessageBox.Show( Languages.EditPOIDialog.nozone, Languages.EditPOIDialog.warning );
					}
				}

				// This three-argument convert takes no zone. An invalid result leaves poi with the
				// view-system values, and the dialog still closes with OK.
				CoordPoint poinew = coordmanager.convert(new CoordPoint(poi.X, poi.Y), viewCS, CoordSys.kGeographical);
				if (poinew.Valid)
				{
					poi.X = poinew.X;
					poi.Y = poinew.Y;
				}
				this.DialogResult = DialogResult.OK;
			}
			catch (Exception ex)
			{
				
				// Only the noformat marker gets its own message. Every other exception, conversion
				// errors included, shows the wrong-format message.
				if ( ex.Message.Equals("noformat") )
					MessageBox.Show( Languages.EditPOIDialog.noFormat, Languages.EditPOIDialog.warning );
				else
					MessageBox.Show( Languages.EditPOIDialog.wrongFormat, Languages.EditPOIDialog.warning );
			}
		}

		// for geographic view
		private bool parse()
		{
				// Reads the fields of the current DisplayFormat into poi as decimal degrees,
				// passing each text through CheckFormat first. It returns false after showing a
				// message on any parse error.
				try
				{
					switch (this.DisplayFormat)
					{
						case 0:	// degree
							string stringLongitude, stringLatitude;
							stringLongitude = this.longitudeValue.Text;
							stringLatitude = this.latitudeValue.Text;
							stringLongitude = CheckFormat(stringLongitude);
							stringLatitude = CheckFormat(stringLatitude);
							poi.X = Convert.ToDouble(stringLongitude);
							poi.Y = Convert.ToDouble(stringLatitude);
							break;

						case 1:	// degreeminute
							string stringDegreelong, stringDegreelat, stringMinutelong, stringMinutelat;
							double degreelong, degreelat, minutelong, minutelat;

							stringDegreelong = this.degreeboxLong.Text;
							stringDegreelat = this.degreeboxLat.Text;
							stringMinutelong = this.minutesBoxLong.Text;
							stringMinutelat = this.minutesboxLat.Text;
							
							stringDegreelong = CheckFormat(stringDegreelong);
							stringDegreelat = CheckFormat(stringDegreelat);
							stringMinutelong = CheckFormat(stringMinutelong);
							stringMinutelat = CheckFormat(stringMinutelat);

							degreelong = Convert.ToDouble(stringDegreelong);
							degreelat =	Convert.ToDouble(stringDegreelat);
							minutelong = Convert.ToDouble(stringMinutelong);
							minutelat =	Convert.ToDouble(stringMinutelat);
				
							// For example, 7 degrees and 30.75 minutes give 7.5125, and -7 give
							// -7.5125. The sign is read from the text, as "-0" parses as zero.
							poi.X = degreelong + (minutelong/60) * (stringDegreelong.Trim().StartsWith("-") ? -1 : 1);
							poi.Y = degreelat + (minutelat/60) * (stringDegreelat.Trim().StartsWith("-") ? -1 : 1);

							break;

						case 2:	// degreeminutesecond
							string stringDegreeLong, stringDegreeLat, stringMinuteLong, stringMinuteLat, stringSecLong, stringSecLat;
							double degreeLong, degreeLat, minuteLong, minuteLat, secondsLong, secondsLat;

							stringDegreeLong = this.degreeboxLong.Text;
							stringDegreeLat = this.degreeboxLat.Text;
							stringMinuteLong = this.minutesBoxLong.Text;
							stringMinuteLat = this.minutesboxLat.Text;
							stringSecLong = this.secBoxLong.Text;
							stringSecLat = this.secBoxLat.Text;

							stringDegreeLong = CheckFormat(stringDegreeLong);
							stringDegreeLat = CheckFormat(stringDegreeLat);
							stringMinuteLong = CheckFormat(stringMinuteLong);
							stringMinuteLat = CheckFormat(stringMinuteLat);
							stringSecLong = CheckFormat(stringSecLong);
							stringSecLat = CheckFormat(stringSecLat);

							degreeLong = Convert.ToDouble(stringDegreeLong);
							degreeLat = Convert.ToDouble(stringDegreeLat);
							minuteLong = Convert.ToDouble(stringMinuteLong);
							minuteLat = Convert.ToDouble(stringMinuteLat);
							secondsLong = Convert.ToDouble(stringSecLong);
							secondsLat = Convert.ToDouble(stringSecLat);

							// For example, 7, 30 and 45 give 7 + 0.5 + 0.0125 = 7.5125, and -7 give
							// -7.5125, with the sign read from the text as above.
							poi.X = degreeLong + ((minuteLong/60)+(secondsLong/60/60)) * (stringDegreeLong.Trim().StartsWith("-") ? -1 : 1);
							poi.Y = degreeLat + ((minuteLat/60)+(secondsLat/60/60)) * (stringDegreeLat.Trim().StartsWith("-") ? -1 : 1);

							break;
					}
				}
				catch (Exception)
				{
					// On failure the point is reset to 0, 0, and false tells OK_clicked to keep
					// the dialog open.
					this.poi.X = 0;
					this.poi.Y = 0;
					MessageBox.Show( Languages.EditPOIDialog.wrongFormat );
					return false;
				}
			
			return true;
		}

		/// <summary>
		/// Adapts the decimal separator to the current language (English or German)
		/// </summary>
		/// <param name="text"></param>
		/// <returns></returns>
		private string CheckFormat(string text)
		{
			// Uses the culture's two-letter language name. English turns commas into dots, German
			// turns dots into commas, and any other language leaves the text unchanged, so 7.5
			// becomes 7,5 under German.
			string language = CultureInfo.CurrentCulture.TwoLetterISOLanguageName;

			if (language.Equals("en"))	// English
				text = text.Replace(',', '.');
			else if (language.Equals("de")) // German
				text = text.Replace('.', ',');
			return text;
		}




		/// <summary>
		/// Closes with Cancel. poi may already hold the view-system values init converted it to.
		/// </summary>
		private void cancelButton_Click(object sender, System.EventArgs e)
		{
			this.DialogResult = DialogResult.Cancel;
		}

		private void nameTextBox_TextChanged(object sender, System.EventArgs e)
		{
            // Keeps poiName in step with the box, so POIName returns what was typed.
            poiName = this.nameTextBox.Text;
		}

		/// <summary>
		/// Maps the combo index to ViewCS and shows the zone controls only for GK and UTM, with
		/// their own range. It then reruns init, unless this is the first selection.
		/// </summary>
		private void coordSysComboBox_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			coordsysIndex = this.coordSysComboBox.SelectedIndex;
			switch (coordsysIndex)
			{
				case 0:
					this.ViewCS = CoordSys.kGeographical;
					zonelabel.Visible = false;
					zoneUpDown.Visible = false;
					break;
				case 1:
					this.ViewCS = CoordSys.kGK;
					zonelabel.Visible = true;
					zoneUpDown.Visible = true;
					waiting_for_zone = true;
					// Narrowing the range can move the current value and raise ValueChanged, which
					// waiting_for_zone turns into a no-op.
					this.zoneUpDown.Minimum = 2;
					this.zoneUpDown.Maximum = 4;
					break;
				case 2:
					this.ViewCS = CoordSys.kLuRef;	// Lambert (Referenz)
					zonelabel.Visible = false;
					zoneUpDown.Visible = false;
					break;
				case 3:
					this.ViewCS = CoordSys.kUTM;
					zonelabel.Visible = true;
					zoneUpDown.Visible = true;
					waiting_for_zone = true;
					this.zoneUpDown.Minimum = 31;
					this.zoneUpDown.Maximum = 33;
					break;
				case 4:
					this.ViewCS = CoordSys.kMercatorWGS84;
					zonelabel.Visible = false;
					zoneUpDown.Visible = false;
					break;
				case 5:
					this.ViewCS = CoordSys.kMercatorWGS84Meter;	// WGS84 m
					zonelabel.Visible = false;
					zoneUpDown.Visible = false;
					break;
			}

			if (!initialize)
				init();

			initialize = false;
		}

		/// <summary>
		/// Unless waiting_for_zone absorbs it, a zone change becomes ViewZone and init converts the
		/// point into that zone. An absorbed change clears the flag, so only one change in a row is
		/// skipped.
		/// </summary>
		private void zoneUpDown_ValueChanged(object sender, System.EventArgs e)
		{
			if (!waiting_for_zone)
			{
				this.ViewZone = Convert.ToInt32(this.zoneUpDown.Value);
				init();
				return;
			}
			waiting_for_zone = false;
		}

	}
}
