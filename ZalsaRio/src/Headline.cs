/*
 * Draws a horizontal band across the middle of the control, then an optional image and an optional
 * caption, each centered over the whole control. OnPaint reuses one pen and one brush owned by the
 * control and refreshes their color, dash style and width from the fields on each paint. Dispose
 * releases both. Every property setter stores its value and calls Invalidate, so a change shows on
 * the next paint.
 */
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

namespace ZalsaRio
{
	/// <summary>
	/// Summary description for Headline.
	/// </summary>
	public class Headline : System.Windows.Forms.UserControl
	{
		private System.ComponentModel.IContainer components;

		private Color borderColor = Color.Black;
		private Color fillColor = Color.White;
		private float penWidth = 1;
		/// <summary>
		/// The dash style starts at the enum's zero value, Solid, which matches the DefaultValue
		/// declared on the DashStyle property.
		/// </summary>
		private System.Drawing.Drawing2D.DashStyle dashstyle;
		private Image image;
		private string caption;

		/// <summary>
		/// These are created once and reconfigured on every paint rather than made per paint, which
		/// is why Dispose must release them.
		/// </summary>
		Pen pen = new Pen(Color.Black);
		SolidBrush brush = new SolidBrush(Color.White);
		Rectangle drawingBounds = Rectangle.Empty;
		
		public Headline()
		{
			InitializeComponent();
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
				pen.Dispose();
				brush.Dispose();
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
            this.components = new System.ComponentModel.Container();
        }
        #endregion

		protected override void OnPaint(PaintEventArgs pe)
		{
			base.OnPaint (pe);
			Graphics pG = pe.Graphics;

			pen.Color = borderColor;
			pen.DashStyle = this.dashstyle;
			pen.Width = this.penWidth;
			brush.Color = fillColor;

			// At 192 DPI the border lines are drawn twice as thick; at any other DPI PenWidth is
			// used as set.
			if (pG.DpiX == 192)
			{
				pen.Width= penWidth*2;
			}

			// The band starts a quarter of the way down and is two quarters tall, using integer
			// division. For Height 30 that gives Y 7 and height 14, so the band ends at 21.
			this.drawingBounds = new Rectangle(0, this.Height/4, this.Width, this.Height/4*2);

			#region line 1

			pG.FillRectangle(brush, this.drawingBounds);

			// Only the top and bottom edges of the band get a line; the sides are left open.
			pG.DrawLine(pen, 0, this.drawingBounds.Y, this.drawingBounds.Width, this.drawingBounds.Y );
			pG.DrawLine(pen, 0, this.drawingBounds.Y + this.drawingBounds.Height, this.drawingBounds.Width, this.drawingBounds.Y + this.drawingBounds.Height);

			#endregion

			if (this.image != null)
			{	
				// An image larger than the control gets negative offsets and is clipped equally on
				// both sides.
				int imageX = (this.Width - this.image.Width)/2;
				int imageY = (this.Height-this.image.Height)/2;

				ImageAttributes imgAttr = new ImageAttributes();
				// Pure black pixels in the image are treated as transparent, so the band and
				// background show through them.
				imgAttr.SetColorKey(Color.Black, Color.Black);

				pG.DrawImage(this.image, new Rectangle(imageX, imageY, image.Width, image.Height), 0, 0, image.Width, image.Height, GraphicsUnit.Pixel, imgAttr);
				imgAttr.Dispose();
			}

			if (this.caption != null)
			{
				// The caption is measured in the control's font so its box can be centered in both
				// directions within the full control, not just the band.
				SizeF size = pG.MeasureString(this.caption, this.Font);

				float stringX = (this.Width - size.Width) /2;
				float stringY = (float)this.Height/2 - size.Height/2;

				using (SolidBrush captionBrush = new SolidBrush(this.ForeColor))
					pG.DrawString(this.caption, this.Font, captionBrush, stringX, stringY);
			}
		}

		#region properties
		[DefaultValue(null)]
		public Image Image
		{
			get
			{
				return this.image;
			}
			set
			{
				this.image = value;
				this.Invalidate();
			}
		}

		public string Caption
		{
			get
			{
				return this.caption;
			}
			set
			{
				this.caption = value;
				this.Invalidate();
			}
		}

		public Color BorderColor
		{
			set
			{
				this.borderColor = value;
				this.Invalidate();
			}
			get
			{
				return this.borderColor;
			}
		}

		public Color FillColor
		{
			set
			{
				this.fillColor = value;
				this.Invalidate();
			}
			get
			{
				return this.fillColor;
			}
		}

		[DefaultValue(System.Drawing.Drawing2D.DashStyle.Solid)]
		public DashStyle DashStyle
		{
			set
			{
				dashstyle = value;
				this.Invalidate();
			}
			get
			{
				return this.dashstyle;
			}
		}

		[DefaultValue(1f)]
		public float PenWidth
		{
			set
			{
				this.penWidth = value;
				this.Invalidate();
			}
			get
			{
				return this.penWidth;
			}
		}
		#endregion
	}
}
