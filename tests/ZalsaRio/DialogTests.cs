/*
 * Drives the WinForms dialogs through their controls by name. Each test runs its steps inside
 * Ui.ShowDialog and checks the list of messages it returns. EditPOIDialog is set up through its
 * properties and then init(), and the tests cover zone handling, degree formats and refusing an
 * empty field. ProjectDialog is checked for OK and Cancel.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ElneRel.CoordLib;
using Xunit;
using ZalsaRio;

namespace Tests.ZalsaRio
{
	public class EditPOIDialogTests
	{
		/// <summary>
		/// The properties must be set before init(), because init() fills the controls from them;
		/// the second test reads the easting field straight after init().
		/// </summary>
		private static EditPOIDialog Open(CoordSys view, int format, double lon, double lat)
		{
			EditPOIDialog dialog = new EditPOIDialog();
			dialog.Poi = new CoordPoint(lon, lat);
			dialog.PointCS = CoordSys.kGeographical;
			dialog.ViewCS = view;
			dialog.DisplayFormat = format;
			dialog.init();
			return dialog;
		}

		[Fact]
		public void SwitchingToGaussKruegerZone3ConvertsThePoint()
		{
			EditPOIDialog dialog = Open(CoordSys.kGeographical, 0, 9.0, 48.0);
			string easting = null, northing = null;
			// Everything in the callback runs while the dialog is shown. The values are copied
			// into locals before cancel closes it.
			List<string> messages = Ui.ShowDialog(dialog, () =>
			{
				// Index 1 selects Gauss-Krüger, which is confirmed by PointCS being kGK
				// afterwards. The zone is set in a second step, so the dialog first raises its
				// request for a zone.
				Ui.Find<ComboBox>(dialog, "coordSysComboBox").SelectedIndex = 1;
				Ui.Find<NumericUpDown>(dialog, "zoneUpDown").Value = 3;
				easting = Ui.Find<TextBox>(dialog, "longitudeValue").Text;
				northing = Ui.Find<TextBox>(dialog, "latitudeValue").Text;
				Ui.Find<Button>(dialog, "cancelButton").PerformClick();
			});

			// Before a zone is chosen, the dialog asks for one.
			Assert.Single(messages);
			Assert.Equal(3500076.377, Convert.ToDouble(easting), 1e-2);
			Assert.Equal(5317987.360, Convert.ToDouble(northing), 1e-2);
			// The point's system and zone keep the switched values even though the dialog was
			// closed with cancel.
			Assert.Equal(CoordSys.kGK, dialog.PointCS);
			Assert.Equal(3, dialog.PointZone);
		}

		[Fact]
		public void OpeningInGaussKruegerZone3KeepsThatZone()
		{
			EditPOIDialog dialog = new EditPOIDialog();
			dialog.Poi = new CoordPoint(9.0, 48.0);
			dialog.PointCS = CoordSys.kGeographical;
			dialog.ViewCS = CoordSys.kGK;
			dialog.ViewZone = 3;
			dialog.init();

			Assert.Equal(3500076.377, Convert.ToDouble(Ui.Find<TextBox>(dialog, "longitudeValue").Text), 1e-2);
			Assert.Equal(3, dialog.PointZone);
			Assert.Equal(3, dialog.ViewZone);
			Assert.Equal(3, Ui.Find<NumericUpDown>(dialog, "zoneUpDown").Value);
		}

		[Fact]
		public void OkWithDegreesMinutesSecondsGivesTheGeographicPoint()
		{
			EditPOIDialog dialog = Open(CoordSys.kGeographical, 2, 9.0, 48.0);
			List<string> messages = Ui.ShowDialog(dialog, () =>
			{
				// The minus sign sits only on the degrees but applies to the whole value: -(9 +
				// 30/60 + 36/3600) = -9.51. Likewise 48 + 15/60 + 18/3600 = 48.255.
				Ui.Find<TextBox>(dialog, "degreeboxLong").Text = "-9";
				Ui.Find<TextBox>(dialog, "minutesBoxLong").Text = "30";
				Ui.Find<TextBox>(dialog, "secBoxLong").Text = "36";
				Ui.Find<TextBox>(dialog, "degreeboxLat").Text = "48";
				Ui.Find<TextBox>(dialog, "minutesboxLat").Text = "15";
				Ui.Find<TextBox>(dialog, "secBoxLat").Text = "18";
				Ui.Find<Button>(dialog, "okButton").PerformClick();
			});

			Assert.Empty(messages);
			Assert.Equal(DialogResult.OK, dialog.DialogResult);
			Assert.Equal(-9.51, dialog.Poi.X, 1e-9);
			Assert.Equal(48.255, dialog.Poi.Y, 1e-9);
		}

		[Fact]
		public void OkOnASouthWesternPointInDegreesMinutesKeepsIt()
		{
			// -0.25 is 0 degrees and 15 minutes, so its sign cannot be carried by a zero degree
			// value. The test checks that the sign survives being written into the fields and
			// parsed back on OK.
			EditPOIDialog dialog = Open(CoordSys.kGeographical, 1, -7.5125, -0.25);
			List<string> messages = Ui.ShowDialog(dialog, () => Ui.Find<Button>(dialog, "okButton").PerformClick());

			Assert.Empty(messages);
			Assert.Equal(DialogResult.OK, dialog.DialogResult);
			Assert.Equal(-7.5125, dialog.Poi.X, 1e-9);
			Assert.Equal(-0.25, dialog.Poi.Y, 1e-9);
		}

		[Fact]
		public void OkWithAnEmptyFieldWarnsAndStaysOpen()
		{
			EditPOIDialog dialog = Open(CoordSys.kLuRef, 0, 6.13, 49.61);
			bool stayedOpen = false;
			List<string> messages = Ui.ShowDialog(dialog, () =>
			{
				Ui.Find<TextBox>(dialog, "longitudeValue").Text = "";
				Ui.Find<Button>(dialog, "okButton").PerformClick();
				// This is read before cancel, because cancel would make the dialog invisible and
				// set its result.
				stayedOpen = dialog.Visible && dialog.DialogResult == DialogResult.None;
				Ui.Find<Button>(dialog, "cancelButton").PerformClick();
			});

			Assert.Equal(new[] { global::ZalsaRio.Languages.EditPOIDialog.noFormat }, messages);
			Assert.True(stayedOpen);
		}
	}

	public class ProjectDialogTests
	{
		[Fact]
		public void OkReturnsTheTypedValuesAndCancelClearsThem()
		{
			ProjectDialog dialog = new ProjectDialog("", "");
			Ui.ShowDialog(dialog, () =>
			{
				Ui.Find<TextBox>(dialog, "projectnameTextBox").Text = "Hike";
				Ui.Find<TextBox>(dialog, "descriptionTextBox").Text = "A walk";
				Ui.Find<Button>(dialog, "okButton").PerformClick();
			});
			Assert.Equal(DialogResult.OK, dialog.DialogResult);
			Assert.Equal("Hike", dialog.Projectname);
			Assert.Equal("A walk", dialog.Description);

			// On cancel, both properties come back empty, whatever strings the constructor was
			// given.
			dialog = new ProjectDialog("A walk", "Hike");
			Ui.ShowDialog(dialog, () => Ui.Find<Button>(dialog, "cancelButton").PerformClick());
			Assert.Equal(DialogResult.Cancel, dialog.DialogResult);
			Assert.Equal("", dialog.Projectname);
			Assert.Equal("", dialog.Description);
		}
	}
}
