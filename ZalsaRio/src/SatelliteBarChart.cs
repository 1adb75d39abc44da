/*
 * Draws a row of vertical bars, one per element of BarValues; it starts with twelve bars at zero.
 * Each bar is filled from the bottom in proportion to its value, and 99 fills it completely. A
 * paint draws the bar backgrounds, then the fills, then the outlines. The fills are replaced by
 * solid grey while the control is disabled. All three passes step across the same x positions. The
 * colour setters replace their brushes, and both the setters and a resize invalidate the control.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace ZalsaRio
{
	public class SatelliteBarChart : System.Windows.Forms.Control
	{
		private int barCount;
		private int barHeight;
		private int barWidth;
		/// <summary>
		/// Gap in pixels around and between the bars.
		/// </summary>
		private int border = 3;
		private int[] barValues;
		private System.Drawing.SolidBrush brush;
		private System.Drawing.SolidBrush barBackgroundBrush;
		private Pen borderPen = new Pen (Color.Black);
		private SolidBrush disableBrush = new SolidBrush (Color.Gray);
		private Color filledBarColor = Color.GreenYellow;
		private Color barBackgroundColor = Color.Gray;
		/// <summary> 
		/// Erforderliche Designervariable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		public SatelliteBarChart()
		{
			// Dieser Aufruf ist für den Windows Form-Designer erforderlich.
			InitializeComponent();
			ForeColor = System.Drawing.Color.Lime;
			this.barValues = new int [12];
			this.barCount = this.barValues.Length;
			this.brush = new System.Drawing.SolidBrush (this.filledBarColor);
			this.barBackgroundBrush = new System.Drawing.SolidBrush (this.barBackgroundColor);
		}

		protected override void OnPaint(System.Windows.Forms.PaintEventArgs e) 
		{
			// With no array or no bars nothing is drawn, which also keeps barWidth from dividing
			// by zero.
			if ((this.barValues==null)||(this.barCount==0))
				return;
			this.barHeight = Size.Height - this.border -1;
			// Integer division: a width of 150 with 12 bars gives (150 - 39) / 12 = 9. The last
			// bar ends at x 144, and the rest of the width stays empty.
			this.barWidth = (Size.Width - (this.barCount + 1) * this.border) / this.barCount;
			int posX = this.border;
			// Drawing goes through a Graphics from CreateGraphics, not e.Graphics; it is disposed
			// at the end of the method.
			Graphics g = CreateGraphics();
			// draw bar background
			for (int i=0;i<this.barCount;i++)
			{
				g.FillRectangle (this.barBackgroundBrush,posX,this.border,this.barWidth,this.barHeight);
				posX += this.barWidth + this.border;
			}
			posX = this.border;
			if (Enabled)
			{
				for (int i=0;i<this.barCount;i++)
				{
					int h = calcHeight (this.barValues[i]);
					// The top is set so the bar grows upward from the bottom. With barHeight 36
					// and value 50, h is 18 and the fill starts at y 21.
					g.FillRectangle (this.brush,posX,this.barHeight + this.border - h,this.barWidth,h);
					posX += this.barWidth + this.border;
				}
			}
			else
			{
				for (int i=0;i<this.barCount;i++)
				{
					g.FillRectangle (this.disableBrush,posX,this.border,this.barWidth,this.barHeight);
					posX += this.barWidth + this.border;
				}
			}
			posX = this.border;
			// draw borders
			for (int i=0;i<this.barCount;i++)
			{
				g.DrawRectangle (this.borderPen,posX,this.border,this.barWidth,this.barHeight);
				posX += this.barWidth + this.border;
			}
			g.Dispose ();
			base.OnPaint (e);
		}

		private int calcHeight (int v)
		{
			// Multiplying before dividing keeps integer precision: 0 gives no fill and 99 gives
			// the full barHeight.
			return v * this.barHeight / 99;
		}

		protected override void OnResize (EventArgs e)
		{
			// Bar width and height come from the control's size, so a resize needs a full repaint.
			this.Invalidate ();
			base.OnResize (e);
		}

		/// <summary> 
		/// Die verwendeten Ressourcen bereinigen.
		/// </summary>
		protected override void Dispose( bool disposing ) 
		{
			if( disposing && components != null )
				components.Dispose();
			if( disposing )
			{
				this.brush.Dispose();
				this.barBackgroundBrush.Dispose();
				this.borderPen.Dispose();
				this.disableBrush.Dispose();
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
			// 
			// SatelliteBarChart
			// 
			this.components = new System.ComponentModel.Container();
		}
		#endregion
		public int [] BarValues
		{
			set
			{
				this.barValues = value;
				// The bar count follows the new array's length, and reading Length throws on null.
				this.barCount = this.barValues.Length;
				this.Invalidate ();
			}
			get
			{
				return this.barValues;
			}
		}
		public Color BarColor
		{
			set
			{
				this.filledBarColor = value;
				// The old brush is disposed before the new one replaces it, so only the current
				// brush stays allocated.
				this.brush.Dispose();
				this.brush = new System.Drawing.SolidBrush (this.filledBarColor);
				this.Invalidate ();
			}
			get
			{
				return this.filledBarColor;
			}
		}

		public void reset()
		{
			// Zeroes the stored array in place. Because the setter keeps the caller's array
			// reference, the caller's array is cleared as well.
			for (int i=0; i<this.barCount; i++)
			{
				this.barValues [i] = 0;
			}
			this.Invalidate ();
		}
		
		public Color BarBackgroundColor
		{
			set 
			{
				this.barBackgroundColor = value;
				// The old background brush is disposed before it is replaced, like in BarColor.
				this.barBackgroundBrush.Dispose();
				this.barBackgroundBrush = new System.Drawing.SolidBrush (this.barBackgroundColor);
				this.Invalidate ();
			}
			get
			{
				return this.barBackgroundColor;
			}
		}
	}
}
