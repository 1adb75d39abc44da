/*
 * Draws a direction arrow rotated about the control's center or, in its place, a goal or warning
 * image stretched over the whole control. Painting goes to an offscreen bitmap that is cleared to
 * BackColor and then copied to the screen, and background painting is left empty. Setting the
 * angle, Border, ActivateWarning or ActivateGoal calls Invoke first when needed, then invalidates.
 * Setting the angle also clears both image modes. The arrow is scaled to fit the space left after
 * the two description lines, and that scale is recomputed on resize.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace ZalsaRio
{
	/// <summary>
	/// Summary description for NavigationControl.
	/// </summary>
	public class NavigationControl : System.Windows.Forms.Control
	{
		private System.ComponentModel.IContainer components;

		private float rotationAngle;

		/// <summary>
		/// The arrow outline is in unscaled units around the origin: the tip is at (0,-10) and the
		/// shaft runs down to y 9, so it spans 19 units tall. calculateScaleFactor reads points 0
		/// and 3 to get that height.
		/// </summary>
		private Point[] points = 
			{
				new Point(0,-10), 
				new Point(8,0), 
				new Point(3,0), 
				new Point(3,9), 
				new Point(-3,9), 
				new Point(-3,0), 
				new Point(-8,0)
			};

		private float scaleFactor = 1f;

		private Image goalImage;
		private Image warningImage;
		private bool drawWarning;
		private bool drawGoal;
		private bool border;

		/// <summary>
		/// This keeps the last measured size of the forward text. Until the first paint it stays 20
		/// by 20, which is the value the constructor's scale calculation sees.
		/// </summary>
		private SizeF fontSize = new SizeF(20f,20f);
		private string forward = "";
		private string backward = "";
		private bool showDescription = true;
		public NavigationControl()
		{
			InitializeComponent();
			scaleFactor = calculateScaleFactor();
			forward = ZalsaRio.Languages.NavigationControl.forward;
			backward = ZalsaRio.Languages.NavigationControl.backward;
		}

		/// <summary>
		/// Created at the client size on first paint and discarded on resize.
		/// </summary>
		private Bitmap m_bmpOffscreen = null;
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
				if (m_bmpOffscreen != null)
					m_bmpOffscreen.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// NavigationControl
			// 
			this.Font = new Font("Tahoma", 7, FontStyle.Bold);

			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// Unlike the mode setters, the image setters do not repaint, so a new image appears only
		/// on the next paint.
		/// </summary>
		public Image GoalImage
		{
			get
			{
				return goalImage;
			}
			set
			{
				goalImage = value;
			}
		}

		public Image WarningImage
		{
			get
			{
				return warningImage;
			}
			set
			{
				warningImage = value;
			}
		}

		public bool ShowDescription
		{
			get
			{
				return showDescription;
			}
			set
			{
				showDescription = value;
			}
		}

		void InternalPaint(object sender, EventArgs e)
		{
			Invalidate();
		}

		public bool Border
		{
			set
			{
				border = value;
				// When called from a thread that does not own the handle, Invoke runs
				// InternalPaint on the owning thread before Invalidate is reached.
				if(this.InvokeRequired)
					this.Invoke(new EventHandler(this.InternalPaint));
				else
					this.InternalPaint(null,null);
			}
			get
			{
				return border;
			}
		}

		/// <summary>
		/// Left empty so nothing erases the screen first. OnPaint clears the bitmap itself and
		/// copies it over the client area.
		/// </summary>
		protected override void OnPaintBackground(PaintEventArgs e)
		{
		}

		public bool ActivateWarning
		{
			set
			{
				drawWarning = value;
				if(this.InvokeRequired)
					this.Invoke(new EventHandler(this.InternalPaint));
				else
					this.InternalPaint(null,null);
			}
		}

		public bool ActivateGoal
		{
			set
			{
				drawGoal = value;
				if(this.InvokeRequired)
					this.Invoke(new EventHandler(this.InternalPaint));
				else
					this.InternalPaint(null,null);
			}
		}
		
		protected override void OnPaint(PaintEventArgs pe)
		
		{

			if(pe == null)
				return;

			if(m_bmpOffscreen == null)
				m_bmpOffscreen = new Bitmap(ClientSize.Width, ClientSize.Height);

			Graphics screenGraphics = Graphics.FromImage(m_bmpOffscreen);
			screenGraphics.Clear(this.BackColor);

			// Goal takes precedence over warning when both flags are set. In either image mode the
			// arrow, border and texts are skipped, and a null image leaves only the cleared
			// background.
			if(drawGoal)
			{
				if(goalImage != null)
				{
					screenGraphics.DrawImage(goalImage, new Rectangle(0, 0, Size.Width, Size.Height), new Rectangle(0, 0, goalImage.Width, goalImage.Height), GraphicsUnit.Pixel);
				}
			}
			else if(drawWarning)
			{
				if(warningImage != null)
				{
					screenGraphics.DrawImage(warningImage, new Rectangle(0, 0, Size.Width, Size.Height), new Rectangle(0, 0, warningImage.Width, warningImage.Height), GraphicsUnit.Pixel);
				}
			}
			else
			{
				SolidBrush brush = new SolidBrush(this.ForeColor);
				// Width-1 and Height-1 keep the right and bottom edges inside the bitmap.
				if(Border)
					using (Pen pen = new Pen(this.ForeColor))
						screenGraphics.DrawRectangle(pen,0,0,Width-1,Height-1);

				if(showDescription)
				{
					// The forward text's measured size is stored in fontSize. The backward text is
					// placed using that same height, and calculateScaleFactor uses it on the next
					// resize.
					fontSize = screenGraphics.MeasureString(forward,Font);
					screenGraphics.DrawString(forward,Font, brush,Width/2-fontSize.Width/2, 0);
					screenGraphics.DrawString(backward,Font, brush,Width/2-screenGraphics.MeasureString(backward,Font).Width/2, Height-fontSize.Height);
				}
				Point[] drawingPoints = rotateBy(this.rotationAngle);

				screenGraphics.FillPolygon(brush, drawingPoints);
				brush.Dispose();
			}
			Graphics g = pe.Graphics;
			if(g != null)
				g.DrawImage(m_bmpOffscreen, 0,0);

			screenGraphics.Dispose();
			
			base.OnPaint(pe);
		}
		
		protected override void OnResize(EventArgs e)
		{
			// The offscreen bitmap keeps the old size, so the next paint makes a new one.
			if (m_bmpOffscreen != null)
			{
				m_bmpOffscreen.Dispose();
				m_bmpOffscreen = null;
			}
			this.scaleFactor = this.calculateScaleFactor();
			Invalidate();
			base.OnResize (e);
		}

		public void setRotationAngle (float value)
		{
			// Setting an angle always returns the control to arrow mode by clearing both image
			// flags.
			drawWarning = false;
			drawGoal = false;
			rotationAngle = value;
			if(this.InvokeRequired)
				this.Invoke(new EventHandler(this.InternalPaint));
			else
				this.InternalPaint(null,null);
		}
		public float getRotationAngle ()
		{
			return rotationAngle;
		}

		/// <summary>
		/// Rotates the scaled arrow shape by the given angle in degrees
		/// around the center of the control.
		/// </summary>
		private Point[] rotateBy (float degree)
		{
			Point p = new Point();
			Point[] drawingPoints = new Point[this.points.Length];

			double rad = this.convert2Radian(degree);

			for (int i = 0; i < this.points.Length; i++)
			{
				Point pt = this.points[i];
				// Each coordinate is scaled, shifted by -0.5 and cast, and the cast truncates
				// toward zero. With scale 5.26, point (8,0) gives x 41 and y 0, and the tip
				// (0,-10) gives y -53.
				pt.X = (int)(pt.X*this.scaleFactor - 0.5f);
				pt.Y = (int)(pt.Y*this.scaleFactor - 0.5f);
            
				// This is the standard rotation. Because Y grows downward, positive angles turn
				// clockwise on screen. At 90 degrees the tip (0,-53) maps to (53,0), so the arrow
				// points right.
				p.X = (int)(pt.X * System.Math.Cos(rad) - pt.Y * System.Math.Sin(rad));
				p.Y = (int)(pt.X * System.Math.Sin(rad) + pt.Y * System.Math.Cos(rad));

				// The rotated shape is moved so the origin of the outline sits at the control's
				// center.
				p.X += this.Width/2;
				p.Y += this.Height/2;

				drawingPoints[i] = p;
			}

			return drawingPoints;
		}

		private double convert2Radian (float degree)
		{
			return Math.PI*degree/180.0;
		}

		private float calculateScaleFactor()
		{
			// The arrow's height in units is 10 + 9 = 19.
			int height = System.Math.Abs(points[0].Y)+System.Math.Abs(points[3].Y);
			Size size = this.Size;
			int textHeight = 0;
			// When descriptions are shown, two text lines of height are reserved, rounded to the
			// nearest pixel.
			if(showDescription)
				textHeight = (int)(this.fontSize.Height*2+0.5);
			size.Height = size.Height - textHeight;

			float scaleFactor = 1;
			// The smaller of the remaining height and the width is divided by 19. For example, a
			// 100 by 140 control with 20-pixel text keeps 100 of its height, which gives a factor
			// of about 5.26.
			if (size.Height <= size.Width)
			{
				scaleFactor = ((float) size.Height)/height;
			}
			else
			{
				scaleFactor = ((float) size.Width)/height;
			}
			return scaleFactor;
		}
	}
}
