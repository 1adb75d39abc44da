/*
 * Shows one coordinate as a single line of text in a label and resizes itself to fit that text.
 * The setters and setCoordiantes each store their value and then call InternalPaint. When called
 * from another thread they go through Invoke instead, which waits until the UI thread has run it.
 * InternalPaint calls OnPaint, and OnPaint rebuilds the text in buildString. buildString picks
 * axis letters from coordType and from the language the control was created under. Values in a
 * named projected system are printed as they are. Any other coordType counts as geographic
 * degrees, laid out according to geoUiFormat.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace ZalsaRio
{
	public class CoordinateGadget : System.Windows.Forms.UserControl
	{
		/// <summary>
		/// These are the values of geoUiFormat that buildString's switch knows: decimal degrees,
		/// degrees with decimal minutes, and degrees-minutes-seconds. With any other value the
		/// label keeps its previous text.
		/// </summary>
		private const int DEGREE_GROUP = 0;
		private const int DEGREE_MIN = 1;
		private const int DEGREE_MIN_SEC = 2;

		/// <summary>
		/// Holds the coordinate exactly as set; buildString rounds only the copy it displays.
		/// </summary>
		double xCoord;
		double yCoord;
		/// <summary>
		/// When empty, no altitude is shown; otherwise "| z: " and this value are appended to the
		/// text.
		/// </summary>
		string altitude = "";
		/// <summary>
		/// "LUREF", "GK", "UTM", "BMN" and "SWISS" get projected axis letters. Every other value,
		/// empty included, takes the geographic path. A non-empty value is also put in front of the
		/// text.
		/// </summary>
		string coordType = "";
		int geoUiFormat;
		/// <summary>
		/// Only "de" changes the axis letters. For example, UTM shows "O:" instead of "E:".
		/// </summary>
		string language;
		/// <summary>
		/// Axis prefixes for the geographic path, which buildString sets on each call.
		/// </summary>
		string x;
		string y;
		/// <summary> 
		/// Erforderliche Designervariable.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Label coordLabel;

		public CoordinateGadget()
		{
			// Dieser Aufruf ist für den Windows Form-Designer erforderlich.
			InitializeComponent();
			// buildString measures the text with the label's font, so the label is given the
			// control's font here.
			this.coordLabel.Font = this.Font;
			this.x = "";
			this.y = "";
			// Read once at construction; if the culture changes later, the labels stay as they
			// were.
			language = System.Globalization.CultureInfo.CurrentCulture.TwoLetterISOLanguageName;
		}

		/// <summary>
		/// Splits decimal degrees into degrees, whole minutes and seconds. Negative input is split
		/// as its absolute value and only the degree keeps the sign, so -7.5 gives -7, 30, 0 rather
		/// than -8 with positive minutes. Seconds that show as 60 at two decimals carry into the
		/// minute, so 8.7 gives 8, 42, 0 rather than 8, 41, 60.
		/// </summary>
		public void convertToDegreeMinuteSecond (double dezimalDegree,ref double degree, ref double minute,ref double second)
		{
			if (dezimalDegree<0)
			{
				dezimalDegree = dezimalDegree * -1;
				degree = System.Math.Floor (dezimalDegree);
				minute = System.Math.Floor ((dezimalDegree - degree)*60);
				second = ((dezimalDegree - degree)*60 - minute)*60;
				if (System.Math.Round (second,2) >= 60) { second -= 60; minute += 1; }
				// A carry from seconds can push minutes to 60, and that then carries into the
				// degree. For example, 0.9999999 has 59 minutes and 59.99964 seconds, which rounds
				// to 60.00, so the result is 1, 0 and a slightly negative seconds value.
				if (minute >= 60) { minute -= 60; degree += 1; }
				degree = degree * -1;
			}
			else
			{
				degree = System.Math.Floor (dezimalDegree);
				minute = System.Math.Floor ((dezimalDegree - degree)*60);
				second = ((dezimalDegree - degree)*60 - minute)*60;
				if (System.Math.Round (second,2) >= 60) { second -= 60; minute += 1; }
				if (minute >= 60) { minute -= 60; degree += 1; }
			}
		}

		/// <summary>
		/// Same sign rule as above, but minutes keep their fraction: -7.75 gives -7 and 45.
		/// Minutes that show as 60 at three decimals carry into the degree.
		/// </summary>
		public void convertToDezimalMinute (double dezimalDegree, ref double degree, ref double minute)
		{
			if (dezimalDegree < 0)
			{
				dezimalDegree = dezimalDegree * -1;
				degree = System.Math.Floor (dezimalDegree);
				minute = (dezimalDegree - degree)*60;
				// The three decimals match the display in buildString. For example, 7.99999999 has
				// 59.9999994 minutes, which rounds to 60.000, so the result is 8 and a minute
				// value just below zero instead of 7°60'.
				if (System.Math.Round (minute,3) >= 60) { minute -= 60; degree += 1; }
				degree = degree * -1;
			}
			else
			{
				degree = System.Math.Floor (dezimalDegree);
				minute = (dezimalDegree - degree)*60;
				if (System.Math.Round (minute,3) >= 60) { minute -= 60; degree += 1; }
			}
		}

		/// <summary>
		/// The text and the size are rebuilt on every paint, including the direct calls from
		/// InternalPaint, which pass null.
		/// </summary>
		protected override void OnPaint(System.Windows.Forms.PaintEventArgs e) 
		{
			this.buildString ();
			base.OnPaint (e);
		}

		private void buildString()
		{
			// Rounded for display only. Convert.ToString uses the current culture, so under German
			// the separator is a comma, as in "7,5".
			String s_x = System.Convert.ToString (System.Math.Round (this.xCoord,5));
			String s_y = System.Convert.ToString (System.Math.Round (this.yCoord,5));
			String alt = "";
			if (this.altitude.Equals (""))
			{
				alt = "";
			}
			else
			{
				alt = "| z: "+altitude;
			}
			// Projected systems print x first as the easting and y second as the northing.
			if (coordType.Equals ("LUREF"))
			{
				if (language.Equals ("de"))
				{
					this.coordLabel.Text = "O: "+s_x+"; N: "+s_y + alt; 
					if (!coordType.Equals (""))
						this.coordLabel.Text = coordType + " " + this.coordLabel.Text;
				}
				else
				{
					this.coordLabel.Text = "E: "+s_x+"; N: "+s_y + alt; 
					if (!coordType.Equals (""))
						this.coordLabel.Text = coordType + " " + this.coordLabel.Text;
				}
			}
			else if (coordType.Equals ("GK"))
			{
				if (language.Equals ("de"))
				{
					this.coordLabel.Text = "R: "+s_x+"; H: "+s_y + alt; 
					if (!coordType.Equals (""))
						this.coordLabel.Text = coordType + " " + this.coordLabel.Text;
				}
				else
				{
					this.coordLabel.Text = "E: "+s_x+"; N: "+s_y + alt; 
					if (!coordType.Equals (""))
						this.coordLabel.Text = coordType + " " + this.coordLabel.Text;
				}
			}
			else if (coordType.Equals ("UTM"))
			{
				if (language.Equals ("de"))
				{
					this.coordLabel.Text = "O: "+s_x+"; N: "+s_y +alt;
					if (!coordType.Equals (""))
						this.coordLabel.Text = coordType + " " + this.coordLabel.Text;
				}
				else
				{
					this.coordLabel.Text = "E: "+s_x+"; N: "+s_y +alt; 
					if (!coordType.Equals (""))
						this.coordLabel.Text = coordType + " " + this.coordLabel.Text;
				}
			}
			else if (coordType.Equals ("BMN"))
			{
				if (language.Equals ("de"))
				{
					this.coordLabel.Text = "R: "+s_x+"; H: "+s_y +alt;
					if (!coordType.Equals (""))
						this.coordLabel.Text = coordType + " " + this.coordLabel.Text;
				}
				else
				{
					this.coordLabel.Text = "E: "+s_x+"; N: "+s_y +alt; 
					if (!coordType.Equals (""))
						this.coordLabel.Text = coordType + " " + this.coordLabel.Text;
				}
			}
			else if (coordType.Equals ("SWISS"))
			{
				if (language.Equals ("de"))
				{
					this.coordLabel.Text = "R: "+s_x+"; H: "+s_y + alt;
					if (!coordType.Equals (""))
						this.coordLabel.Text = coordType + " " + this.coordLabel.Text;
				}
				else
				{
					this.coordLabel.Text = "E: "+s_x+"; N: "+s_y +alt; 
					if (!coordType.Equals (""))
						this.coordLabel.Text = coordType + " " + this.coordLabel.Text;
				}
			}
			else
			{
				// calculate degree minutes and seconds
				double xD,xM,xS,yD,yM,yS;
				// Each conversion writes its parts into these locals through ref.
				xD =xM =xS =yD =yM =yS = 0;
				if (language.Equals ("de"))
				{
					this.x = "L: ";
					this.y = "B: ";
				}
				else
				{
					this.x = "L: ";
					this.y = "W: ";
				}
			
				// On this path y is printed first with this.y's prefix, and x second with this.x's
				// prefix.
				switch (this.geoUiFormat)
				{
					case DEGREE_GROUP:
						// Shows plain decimal degrees rounded to five places; 47.123456 shows as
						// 47.12346.
						this.coordLabel.Text = this.y+s_y+"; "+this.x+s_x + alt;
						if (!coordType.Equals (""))
							this.coordLabel.Text = coordType + " " + this.coordLabel.Text;
						break;
					case DEGREE_MIN:
						this.convertToDezimalMinute (xCoord,ref xD,ref xM);
						this.convertToDezimalMinute (yCoord,ref yD,ref yM);
						// Degrees are whole, but below one degree the negative zero shows no
						// sign, so the sign comes from the coordinate; minutes keep three decimals.
						this.coordLabel.Text = this.y+(yCoord < 0 ? "-" : "")+System.Convert.ToString (System.Math.Abs (yD))+
							"°"+System.Convert.ToString (System.Math.Round (yM,3))+"'; "+
							this.x+(xCoord < 0 ? "-" : "")+System.Convert.ToString (System.Math.Abs (xD))+
							"°"+System.Convert.ToString (Math.Round (xM,3))+"'"+alt;
						break;
					case DEGREE_MIN_SEC:
						this.convertToDegreeMinuteSecond (xCoord, ref xD,ref xM,ref xS);
						this.convertToDegreeMinuteSecond (yCoord, ref yD, ref yM, ref yS);
						// Minutes are already whole here; seconds are rounded to two decimals. The
						// sign comes from the coordinate, as above.
						this.coordLabel.Text = this.y+(yCoord < 0 ? "-" : "")+System.Convert.ToString (System.Math.Abs (yD))+
							"°"+System.Convert.ToString (System.Math.Round (yM,0))+"'"+System.Convert.ToString (System.Math.Round (yS,2))+
							"''; "+this.x+(xCoord < 0 ? "-" : "")+System.Convert.ToString (System.Math.Abs (xD))+"°"+
							System.Convert.ToString (System.Math.Round (xM,0))+"'"+
							System.Convert.ToString (System.Math.Round (xS,2))+"''"+alt;
						break;
					default:
						break;
				}
			}
			// Runs after every text change. The size is truncated by ToSize and then gets 4 pixels
			// of width, so text measuring 120.7 by 13.2 gives a 124 by 13 control and label.
			Graphics graph = this.CreateGraphics();
			SizeF sizef = graph.MeasureString (this.coordLabel.Text,this.coordLabel.Font);
			graph.Dispose ();
			Size neu = sizef.ToSize();
			neu.Width += 4;
			this.Size = neu;
			this.coordLabel.Size = neu;
		}

		/// <summary> 
		/// Die verwendeten Ressourcen bereinigen.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Vom Komponenten-Designer generierter Code
		/// <summary> 
		/// Erforderliche Methode für die Designerunterstützung. 
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
			this.coordLabel = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// coordLabel
			// 
			this.coordLabel.BackColor = System.Drawing.Color.Transparent;
			this.coordLabel.Location = new System.Drawing.Point(0, 0);
			this.coordLabel.Name = "coordLabel";
			this.coordLabel.Size = new System.Drawing.Size(144, 27);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			this.BackColor = System.Drawing.Color.Transparent;
			this.Controls.Add(this.coordLabel);
			this.Name = "CoordinateGadget";
			this.Size = new System.Drawing.Size(147, 30);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Like every setter here, this one repaints at once rather than invalidating. From another
		/// thread, Invoke blocks until the UI thread has repainted.
		/// </summary>
		public double XCoord
		{
			set
			{
				this.xCoord = value;
				if (this.InvokeRequired)
				{
					this.Invoke (new EventHandler (this.InternalPaint));
					return;
				}
				this.InternalPaint (null,null);
			}
			get
			{
				return this.xCoord;
			}
		}

		public string Altitude
		{
			set
			{
				this.altitude = value;
				if (this.InvokeRequired)
				{
					this.Invoke (new EventHandler (this.InternalPaint));
					return;
				}
				this.InternalPaint (null,null);
			}
			get
			{
				return altitude;
			}
		}

		public int GeoUiFormat
		{
			set 
			{
				this.geoUiFormat = value;
				if (this.InvokeRequired)
				{
					this.Invoke (new EventHandler (this.InternalPaint));
					return;
				}
				this.InternalPaint (null,null);
			}
			get
			{
				return this.geoUiFormat;
			}
		}
		
		/// <summary>
		/// Stores all four values before a single repaint, so the label is rebuilt once for the
		/// full set.
		/// </summary>
		public void setCoordiantes (string cs,double x, double y, string alt)
		{
			this.coordType = cs;
			this.xCoord = x;
			this.yCoord = y;
			this.altitude = alt;
			if (this.InvokeRequired)
			{
				this.Invoke (new EventHandler (this.InternalPaint));
				return;
			}
			this.InternalPaint (null,null);			
		}

		public double YCoord 
		{
			set
			{
				this.yCoord = value;
				if (this.InvokeRequired)
				{
					this.Invoke (new EventHandler (this.InternalPaint));
					return;
				}
				this.InternalPaint (null,null);
			}
			get 
			{
				return this.yCoord;	
			}
		}

		public string CoordType
		{
			set
			{
				this.coordType = value;
				if (this.InvokeRequired)
				{
					this.Invoke (new EventHandler (this.InternalPaint));
					return;
				}
				this.InternalPaint (null,null);
			}
			get
			{
				return this.coordType;
			}
		}

		/// <summary>
		/// Takes the EventHandler signature so it can be passed to Invoke. It calls OnPaint
		/// directly, so the label text is current as soon as the setter returns.
		/// </summary>
		private void InternalPaint (object sender, EventArgs e)
		{
			this.OnPaint (null);
		}
	}
}
