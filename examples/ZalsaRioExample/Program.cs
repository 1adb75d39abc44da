/*
 * Builds one 240 by 320 form with a CoordinateGadget, DirectionNeedle, NavigationControl,
 * SatelliteBarChart and Headline, plus an ImageButton inside an MMPanel, each given sample values,
 * and runs it as the main window. Two plain buttons create a new EditPOIDialog or ProjectDialog on
 * each click, show it modally and write the dialog result and the fields read back from it to the
 * console.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ElneRel.CoordLib;
using ZalsaRio;

namespace ZalsaRioExample
{
	/// <summary>
	/// Shows each control of ZalsaRio with values set; two buttons open EditPOIDialog and
	/// ProjectDialog and print what they return.
	/// </summary>
	class Program
	{
		/// <summary>
		/// Windows Forms needs a single-threaded apartment for its message loop and modal dialogs.
		/// </summary>
		[STAThread]
		static void Main()
		{
			Form form = new Form();
			form.Text = "ZalsaRio";
			form.ClientSize = new Size(240, 320);

			CoordinateGadget position = new CoordinateGadget();
			position.Location = new Point(4, 4);
			// An empty system name gives the degree display: longitude 9.5125 first, latitude
			// 48.25 second, and the last text shown as the height.
			position.setCoordiantes("", 9.5125, 48.25, "512 m");

			DirectionNeedle needle = new DirectionNeedle();
			needle.Location = new Point(4, 36);
			needle.Size = new Size(72, 96);
			needle.Angle = 45;
			needle.Speed = 30;

			NavigationControl navigation = new NavigationControl();
			navigation.Location = new Point(84, 36);
			navigation.Size = new Size(72, 96);
			navigation.setRotationAngle(-30);

			SatelliteBarChart satellites = new SatelliteBarChart();
			satellites.Location = new Point(164, 36);
			satellites.Size = new Size(72, 96);
			satellites.BarValues = new int[] { 99, 80, 45, 20, 0, 60 };

			Headline headline = new Headline();
			headline.Location = new Point(4, 138);
			headline.Size = new Size(232, 32);
			headline.Caption = "Headline";

			// A white 48 by 48 bitmap with a filled disc near its top becomes the button's normal
			// image.
			Bitmap image = new Bitmap(48, 48);
			using (Graphics g = Graphics.FromImage(image))
			{
				g.Clear(Color.White);
				g.FillEllipse(Brushes.SteelBlue, 8, 2, 32, 32);
			}
			ImageButton imageButton = new ImageButton();
			// This location is relative to the panel the button is added to, not to the form.
			imageButton.Location = new Point(8, 6);
			imageButton.Size = new Size(64, 56);
			imageButton.NormalImage = image;
			imageButton.DrawText = true;
			imageButton.Alignment = TextAlignment.BOTTOM;
			imageButton.Text = "Image Button";

			MMPanel panel = new MMPanel();
			panel.Location = new Point(4, 176);
			panel.Size = new Size(232, 68);
			panel.Controls.Add(imageButton);

			Button pointButton = new Button();
			pointButton.Location = new Point(4, 252);
			pointButton.Size = new Size(112, 28);
			pointButton.Text = "Edit point";
			pointButton.Click += delegate
			{
				EditPOIDialog dialog = new EditPOIDialog();
				dialog.POIName = "Church";
				dialog.Poi = new CoordPoint(9.5125, 48.25);
				dialog.PointCS = CoordSys.kGeographical;
				dialog.ViewCS = CoordSys.kGeographical;
				// init is called after the name, point and both systems are set, and before
				// ShowDialog.
				dialog.init();
				DialogResult result = dialog.ShowDialog();
				// Name and point are read back after the dialog closes, whatever result it gave.
				Console.WriteLine("EditPOIDialog: {0}, {1} at {2}, {3}", result, dialog.POIName, dialog.Poi.X, dialog.Poi.Y);
			};

			Button projectButton = new Button();
			projectButton.Location = new Point(124, 252);
			projectButton.Size = new Size(112, 28);
			projectButton.Text = "Project";
			projectButton.Click += delegate
			{
				// Both constructor arguments are empty strings; the quotes in the output make an
				// empty value visible as "".
				ProjectDialog dialog = new ProjectDialog("", "");
				DialogResult result = dialog.ShowDialog();
				Console.WriteLine("ProjectDialog: {0}, \"{1}\", \"{2}\"", result, dialog.Projectname, dialog.Description);
			};

			// Application.Run shows the form and returns when it is closed.
			form.Controls.AddRange(new Control[] { position, needle, navigation, satellites, headline, panel, pointButton, projectButton });
			Application.Run(form);
		}
	}
}
