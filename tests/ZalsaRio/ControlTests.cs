/*
 * Checks the ZalsaRio controls by what they put on the screen: each test hosts a control through
 * Ui.Host at the top left of the screen, takes shots with Ui.Shot and looks for dark, exact-colour
 * or reddish pixels. The helpers find matching pixels, the centre of pixels gained between two
 * shots, ink widths and lines of text. CoordinateGadget is checked by its child's text under en-US
 * and de-DE, with the thread's culture restored afterwards.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Xunit;
using ZalsaRio;

namespace Tests.ZalsaRio
{
	public class ControlTests
	{
		/// <summary>
		/// Scans row by row, so the points come ordered by Y, then X.
		/// </summary>
		private static List<Point> Pixels(Bitmap shot, Func<Color, bool> match)
		{
			List<Point> points = new List<Point>();
			for (int y = 0; y < shot.Height; y++)
				for (int x = 0; x < shot.Width; x++)
					if (match(shot.GetPixel(x, y)))
						points.Add(new Point(x, y));
			return points;
		}

		private static bool Dark(Color c)
		{
			// Every channel must be below 80, which takes black ink and its darkest edges but not
			// a fill such as Color.Gray at 128.
			return c.R < 80 && c.G < 80 && c.B < 80;
		}

		private static bool Same(Color a, Color b)
		{
			// Compares ARGB values only; Color.Equals would also tell a named colour from an
			// unnamed one with the same components.
			return a.ToArgb() == b.ToArgb();
		}

		private static Bitmap Solid(Color color)
		{
			Bitmap image = new Bitmap(8, 8);
			using (Graphics g = Graphics.FromImage(image))
				g.Clear(color);
			return image;
		}

		/// <summary>
		/// The centre of the dark pixels that one shot has and the other has not.
		/// </summary>
		private static PointF Gained(Bitmap shot, Bitmap before)
		{
			// A pixel counts when it is dark in shot and not dark at the same place in before, so
			// both shots must be the same size.
			List<Point> gained = Pixels(shot, c => Dark(c)).Where(p => !Dark(before.GetPixel(p.X, p.Y))).ToList();
			Assert.NotEmpty(gained);
			return new PointF((float)gained.Average(p => p.X), (float)gained.Average(p => p.Y));
		}

		private static string Shown(CoordinateGadget gadget)
		{
			// The gadget shows its text in its first child control.
			return gadget.Controls[0].Text;
		}

		[Fact]
		public void CoordinateGadgetShowsGridAndDegreeFormatsAndFitsItsText()
		{
			CultureInfo culture = Thread.CurrentThread.CurrentCulture;
			// Decimal separators follow the current culture, so it is fixed to en-US and restored
			// in finally.
			Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
			try
			{
				CoordinateGadget gadget = new CoordinateGadget();
				// With "GK" the first value is labelled E and the second N; 3500076.377123 is
				// expected shortened to 3500076.37712.
				gadget.setCoordiantes("GK", 3500076.377123, 5317987.36, "512 m");
				Assert.Equal("GK E: 3500076.37712; N: 5317987.36| z: 512 m", Shown(gadget));
				Size gridSize = gadget.Size;

				gadget.setCoordiantes("", 9.5125, 48.25, "512 m");
				Assert.Equal("W: 48.25; L: 9.5125| z: 512 m", Shown(gadget));
				gadget.GeoUiFormat = 1;
				// Format 1 gives decimal minutes: 0.25 degrees is 15', 0.5125 degrees is 30.75'.
				// Format 2 splits them further: 0.75' is 45''.
				Assert.Equal("W: 48°15'; L: 9°30.75'| z: 512 m", Shown(gadget));
				gadget.GeoUiFormat = 2;
				Assert.Equal("W: 48°15'0''; L: 9°30'45''| z: 512 m", Shown(gadget));

				// The control takes the size of its text plus 4 pixels in width.
				using (Graphics g = gadget.CreateGraphics())
				{
					Size text = g.MeasureString(Shown(gadget), gadget.Controls[0].Font).ToSize();
					Assert.Equal(new Size(text.Width + 4, text.Height), gadget.Size);
				}
				Assert.NotEqual(gridSize, gadget.Size);
				Assert.Equal(gadget.Size, gadget.Controls[0].Size);

				// West of Greenwich by less than a degree keeps its sign.
				gadget.setCoordiantes("", -0.5, 48.25, "");
				Assert.Equal("W: 48°15'0''; L: -0°30'0''", Shown(gadget));
				gadget.GeoUiFormat = 1;
				Assert.Equal("W: 48°15'; L: -0°30'", Shown(gadget));

				Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
				CoordinateGadget german = new CoordinateGadget();
				// Under de-DE the labels become R, H and B and the comma is the decimal separator.
				german.setCoordiantes("GK", 3500076.5, 5317987.25, "");
				Assert.Equal("GK R: 3500076,5; H: 5317987,25", Shown(german));
				german.setCoordiantes("", -9.5, 48.25, "");
				Assert.Equal("B: 48,25; L: -9,5", Shown(german));
			}
			finally
			{
				Thread.CurrentThread.CurrentCulture = culture;
			}
		}

		[Fact]
		public void DirectionNeedlePointsWhereAngleSays()
		{
			DirectionNeedle needle = new DirectionNeedle { Size = new Size(80, 100) };
			Ui.Host(() =>
			{
				Bitmap north = Ui.Shot(needle);
				needle.Angle = 90;
				Bitmap east = Ui.Shot(needle);
				PointF middle = new PointF((needle.Width - 1) / 2f, needle.Height / 2f);

				// Pixels dark only at angle 0 lie above the middle and those dark only at 90 lie
				// to its right, so 0 points up and 90 right; the 2-pixel margin allows for
				// rounding.
				Assert.True(Gained(north, east).Y < middle.Y - 2);
				Assert.True(Gained(east, north).X > middle.X + 2);
			}, needle);
		}

		[Fact]
		public void NavigationControlTurnsShowsItsLabelsAndTheGoal()
		{
			NavigationControl arrow = new NavigationControl { Size = new Size(100, 140) };
			Ui.Host(() =>
			{
				// The arrow's tip is its point farthest from the middle, between the label rows.
				int band = (int)arrow.CreateGraphics().MeasureString("Forward", arrow.Font).Height;
				Point middle = new Point(arrow.Width / 2, arrow.Height / 2);
				Func<Bitmap, Point> tip = shot => Pixels(shot, c => Dark(c)).Where(p => p.Y >= band && p.Y < arrow.Height - band)
					.OrderBy(p => (p.X - middle.X) * (p.X - middle.X) + (p.Y - middle.Y) * (p.Y - middle.Y)).Last();
				Point ahead = tip(Ui.Shot(arrow));
				Assert.True(ahead.Y < middle.Y - 20 && Math.Abs(ahead.X - middle.X) < 5);
				arrow.setRotationAngle(90);
				Bitmap right = Ui.Shot(arrow);
				Point turned = tip(right);
				Assert.True(turned.X > middle.X + 20 && Math.Abs(turned.Y - middle.Y) < 5);

				// The labels at the top and bottom are as wide as the words from the resources.
				Assert.Equal(InkWidth(global::ZalsaRio.Languages.NavigationControl.forward, arrow.Font), InkWidth(right, 0, band), 2.0);
				Assert.Equal(InkWidth(global::ZalsaRio.Languages.NavigationControl.backward, arrow.Font), InkWidth(right, arrow.Height - band, arrow.Height), 2.0);

				arrow.GoalImage = Solid(Color.Red);
				arrow.ActivateGoal = true;
				Bitmap goal = Ui.Shot(arrow);
				// (10,10) is near a corner and (50,70) is the middle, so the red goal image is
				// expected to fill the control.
				Assert.True(Same(Color.Red, goal.GetPixel(10, 10)) && Same(Color.Red, goal.GetPixel(50, 70)));

				arrow.setRotationAngle(0);
				// After turning back to 0 the corner point is expected not to be red.
				Assert.False(Same(Color.Red, Ui.Shot(arrow).GetPixel(10, 10)));

				// Grown after its first paint, it draws the arrow in the middle of its new size.
				arrow.Size = new Size(200, 280);
				middle = new Point(arrow.Width / 2, arrow.Height / 2);
				List<Point> grown = Pixels(Ui.Shot(arrow), c => Dark(c)).Where(p => p.Y >= band && p.Y < arrow.Height - band).ToList();
				// The arrow's mean column must stay within 2 pixels of the new middle.
				Assert.Equal(middle.X, grown.Average(p => p.X), 2.0);
				Assert.True(tip(Ui.Shot(arrow)).Y < middle.Y - 40);
			}, arrow);
		}

		private static double InkWidth(Bitmap shot, int top, int bottom)
		{
			// Returns the span of the dark pixels in rows top to bottom - 1; Width throws when
			// there are none.
			return Width(Pixels(shot, c => Dark(c)).Where(p => p.Y >= top && p.Y < bottom).ToList());
		}

		private static double InkWidth(string text, Font font)
		{
			// A 200 by 40 bitmap cuts off any text larger than that.
			Bitmap image = new Bitmap(200, 40);
			using (Graphics g = Graphics.FromImage(image))
			{
				g.Clear(Color.White);
				g.DrawString(text, font, Brushes.Black, 0, 0);
			}
			return InkWidth(image, 0, 40);
		}

		[Fact]
		public void SatelliteBarChartFillsBarsByValueGreysWhenDisabledAndResets()
		{
			SatelliteBarChart chart = new SatelliteBarChart { Size = new Size(120, 66) };
			int[] values = { 99, 33, 0 };
			chart.BarValues = values;
			Ui.Host(() =>
			{
				Bitmap shot = Ui.Shot(chart);
				// Bars 36 pixels wide, 3 apart; 62 pixels high, so 33 fills 20 of them.
				int[] filled = new[] { 3, 42, 81 }.Select(x => Pixels(shot, c => Same(c, Color.GreenYellow)).Count(p => p.X == x + 18)).ToArray();
				// 62 * 99 / 100 = 61.38, about 61; 62 * 33 / 100 = 20.46, about 20; the tolerance
				// of 1 allows rounding either way.
				int[] expected = { 61, 20, 0 };
				for (int i = 0; i < expected.Length; i++)
					Assert.Equal(expected[i], filled[i], 1.0);

				chart.Enabled = false;
				Assert.Empty(Pixels(Ui.Shot(chart), c => Same(c, Color.GreenYellow)));
				Assert.NotEmpty(Pixels(Ui.Shot(chart), c => Same(c, Color.Gray)));

				chart.Enabled = true;
				chart.reset();
				// reset is expected to zero the very array given to BarValues, so the test's own
				// array reads all zeros.
				Assert.Equal(new[] { 0, 0, 0 }, values);
				Assert.Empty(Pixels(Ui.Shot(chart), c => Same(c, Color.GreenYellow)));
			}, chart);
		}

		[Fact]
		public void ImageButtonShowsTheImageOfEachState()
		{
			ImageButton button = new ImageButton { Size = new Size(60, 60) };
			button.NormalImage = Solid(Color.Red);
			button.ClickedImage = Solid(Color.Blue);
			button.DisabledImage = Solid(Color.Gray);
			button.ToggleImage = Solid(Color.Green);
			button.ThirdStateImage = Solid(Color.Yellow);
			Ui.Host(() =>
			{
				Func<Color> centre = () => Ui.Shot(button).GetPixel(30, 30);
				// Each image is one solid colour, so the centre pixel tells which image is drawn.
				Assert.True(Same(Color.Red, centre()));

				Ui.Send(button, 0x0201); // WM_LBUTTONDOWN
				Assert.True(Same(Color.Blue, centre()));
				Ui.Send(button, 0x0202); // WM_LBUTTONUP
				Assert.True(Same(Color.Red, centre()));

				button.Enabled = false;
				Assert.True(Same(Color.Gray, centre()));
				button.Enabled = true;

				button.IsToggleButton = true;
				// Toggled shows ToggleImage, ThirdState over that shows ThirdStateImage, and
				// untoggling returns to NormalImage although ThirdState is still true.
				button.setToggled(true);
				Assert.True(Same(Color.Green, centre()));
				button.ThirdState = true;
				Assert.True(Same(Color.Yellow, centre()));
				button.setToggled(false);
				Assert.True(Same(Color.Red, centre()));
			}, button);
		}

		[Fact]
		public void ImageButtonBreaksAWideCaptionAtASpace()
		{
			ImageButton button = new ImageButton { Size = new Size(60, 60), NormalImage = Solid(Color.White), DrawText = true, ForeColor = Color.Black };
			Ui.Host(() =>
			{
				button.Text = "Map Layers On";
				// Two runs of dark rows mean the caption was drawn on two lines.
				List<List<Point>> lines = Lines(Ui.Shot(button));
				Assert.Equal(2, lines.Count);
				// "Map Layers" above "On".
				Assert.True(Width(lines[0]) > 2 * Width(lines[1]));

				// Without a space, a caption wider than the button is not drawn.
				button.Text = "MapLayersOnAndOff";
				// With no space to break at, no dark pixel at all is expected.
				Assert.Empty(Lines(Ui.Shot(button)));
			}, button);
		}

		private static int Width(List<Point> ink)
		{
			// Inclusive span: pixels at X 3 and 7 give 5.
			return ink.Max(p => p.X) - ink.Min(p => p.X) + 1;
		}

		/// <summary>
		/// The dark pixels in runs of rows, one run a line of text.
		/// </summary>
		private static List<List<Point>> Lines(Bitmap shot)
		{
			List<List<Point>> lines = new List<List<Point>>();
			// -2 makes the first row start a line even when it is row 0, since 0 is not -2 + 1.
			int last = -2;
			foreach (IGrouping<int, Point> row in Pixels(shot, c => Dark(c)).GroupBy(p => p.Y).OrderBy(r => r.Key))
			{
				// Any gap of empty rows starts a new line.
				if (row.Key != last + 1)
					lines.Add(new List<Point>());
				lines[lines.Count - 1].AddRange(row);
				last = row.Key;
			}
			return lines;
		}

		[Fact]
		public void MMPanelDrawsTheBorderOfItsMode()
		{
			MMPanel panel = new MMPanel { Size = new Size(40, 30), BackColor = Color.White };
			Ui.Host(() =>
			{
				// Top, bottom, left and right edge, in the middle of each.
				Point[] edges = { new Point(20, 0), new Point(20, 29), new Point(0, 15), new Point(39, 15) };
				Dictionary<MMPanel.Bordermode, bool[]> expected = new Dictionary<MMPanel.Bordermode, bool[]>
				{
					{ MMPanel.Bordermode.RECTANGLE, new[] { true, true, true, true } },
					{ MMPanel.Bordermode.LINE_TOP, new[] { true, false, false, false } },
					{ MMPanel.Bordermode.LINE_BOTTOM, new[] { false, true, false, false } },
					{ MMPanel.Bordermode.LINE_LEFT, new[] { false, false, true, false } },
					{ MMPanel.Bordermode.LINE_RIGHT, new[] { false, false, false, true } },
					{ MMPanel.Bordermode.NONE, new[] { false, false, false, false } },
				};
				foreach (KeyValuePair<MMPanel.Bordermode, bool[]> mode in expected)
				{
					panel.Mode = mode.Key;
					Bitmap shot = Ui.Shot(panel);
					// On a white panel the four edge midpoints must be dark just where the mode
					// draws a line.
					Assert.Equal(mode.Value, edges.Select(p => Dark(shot.GetPixel(p.X, p.Y))).ToArray());
				}
			}, panel);
		}

		[Fact]
		public void HeadlineCentresItsCaptionOnTheBand()
		{
			Headline headline = new Headline { Size = new Size(120, 40), Caption = "Map", ForeColor = Color.Red };
			Ui.Host(() =>
			{
				Bitmap shot = Ui.Shot(headline);
				// Clearly red means R above both G and B by over 60, which neither the dark band
				// lines nor the background are.
				List<Point> caption = Pixels(shot, c => c.R > c.G + 60 && c.R > c.B + 60);
				Assert.NotEmpty(caption);
				// Centred means the gaps to the left and right edges match within 3 pixels.
				Assert.Equal(headline.Width - 1 - caption.Max(p => p.X), caption.Min(p => p.X), 3.0);
				// On the band, between its lines a quarter from the top and from the bottom.
				Assert.True(Dark(shot.GetPixel(2, 10)) && Dark(shot.GetPixel(2, 30)) && !Dark(shot.GetPixel(2, 20)));
				// The band lines at rows 10 and 30 of the 40-pixel height are a quarter from each
				// edge, and the caption must lie strictly between them.
				Assert.True(caption.Min(p => p.Y) > 10 && caption.Max(p => p.Y) < 30);
			}, headline);
		}
	}
}
