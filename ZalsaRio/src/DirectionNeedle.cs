/*
 * Draws a compass-style control with a letter N at the top, a filled and outlined ellipse, a
 * triangular needle turned by Angle, and the speed with its unit at the bottom right. Each
 * property setter stores its value and calls Invalidate, and OnResize does the same, so every
 * change ends in a fresh OnPaint. OnPaint recomputes the ellipse size and centre from the current
 * Width, Height and text height on every call. It then builds the needle from three offsets that
 * are rotated by the angle and added to that centre.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ZalsaRio;

namespace ZalsaRio
{
	public class DirectionNeedle : System.Windows.Forms.Control
	{
        private System.ComponentModel.IContainer components;
        private int angle;
		private SolidBrush brush;
        private int circleHeight;
        private int circleWidth;
        private P2D middlePoint;
        private Pen pen;
        private int speed;
        private string unit;
        private Font font;
        private System.Drawing.SolidBrush circleBrush;

        /// <summary>
        /// Releases the brush, pen and circle brush only when disposing is true; the constructor
        /// creates all three, so none is null here.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            if (disposing)
            {
                brush.Dispose();
                pen.Dispose();
                circleBrush.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }

		public int Angle
		{
			get 
			{
				return angle;
			}

			set 
			{
				angle = value;
				this.Invalidate();
			}
		}

        public override Font Font
        {
            get
            {
                return font;
            }

            set
            {
                font = value;
                this.Invalidate();
            }
        }

        public int Speed
        {
            get
            {
                return speed;
            }

            set
            {
                speed = value;
                this.Invalidate();
            }
        }

        private Color circleColor = Color.White;

        public Color CircleColor
        {
            get
            {
                return circleColor;
            }

            set
            {
                circleColor = value;
                // The old brush is disposed before the new one replaces it, so repeated colour
                // changes leave no undisposed brushes behind.
                if (this.circleBrush != null)
                    this.circleBrush.Dispose();
                this.circleBrush = new SolidBrush(circleColor);
                this.Invalidate();
            }
        }

		public DirectionNeedle()
		{
            this.InitializeComponent();

            circleWidth = 0;
            circleHeight = 0;
            this.unit = " km/h";
            brush = null;
            this.pen = null;
		    this.angle = 0;
            this.speed = 0;
            this.Size = new Size(64,64);
            this.Location = new Point(0,0);
            // ForeColor is set before the brush and pen are built, so both are made once here in
            // black.
            this.ForeColor = Color.Black;
            this.font = new Font("Tahoma", 9, FontStyle.Regular);
            this.brush = new SolidBrush(this.ForeColor);
            this.pen = new Pen(this.ForeColor);
            this.circleBrush = new SolidBrush(circleColor);

           
		}

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = this.CreateGraphics();

            string speedText = speed.ToString() + this.unit;
            SizeF speedSize = g.MeasureString(speedText, this.font);

            string compassChar = "N";
            SizeF compassCharSize = g.MeasureString(compassChar, this.font);


            // This is the height of the taller of the two strings, rounded to the nearest whole
            // pixel by adding 0.5 before truncating.
            int textHeight = (int)(speedSize.Height > compassCharSize.Height ? speedSize.Height + 0.5 : compassCharSize.Height + 0.5);

           

            // neu setzen, falls sich Textlänge geändert hat
            this.circleWidth = this.Width - 1;
            // Example: a 64 by 64 control with a text height of 14 gives a 63 by 36 ellipse
            // starting at y 14, with its centre at (31, 32).
            this.circleHeight = this.Height - 2 * textHeight;

            //Rotationsmittelp.
            this.middlePoint = new P2D(this.circleWidth / 2, this.circleHeight / 2 + textHeight);

            // N
            g.DrawString(compassChar, this.font, this.brush, new RectangleF((float)(this.circleWidth / 2.0 - compassCharSize.Width / 2.0), 0, compassCharSize.Width, compassCharSize.Height));

            g.FillEllipse(this.circleBrush, new Rectangle(0, textHeight, this.circleWidth, this.circleHeight));
            g.DrawEllipse(pen, new Rectangle(0, textHeight, this.circleWidth, this.circleHeight));
            

            //Zeiger
            V2D offset1 = new V2D(-(this.circleWidth / 10), 0);
            // The two base corners sit a tenth of the ellipse width left and right of the centre,
            // and the tip sits half its height above, less 2 pixels. In the 63 by 36 example that
            // is 6 pixels to each side and 16 up, before rotation.
            offset1.rotate(this.angle);

            V2D offset2 = new V2D((this.circleWidth / 10), 0);
            offset2.rotate(this.angle);

            V2D offset3 = new V2D(0, -(this.circleHeight / 2) + 2);
            offset3.rotate(this.angle);

            Point[] pts = new Point[3];
            P2D mid;

            mid = this.middlePoint + offset1;
            pts[0] = mid.getPoint();

            mid = this.middlePoint + offset2;
            pts[1] = mid.getPoint();

            mid = this.middlePoint + offset3;
            pts[2] = mid.getPoint();
            //Zeiger zeichnen
            g.FillPolygon(this.brush, pts);


            

            // The speed text is placed flush with the right edge, in the bottom strip reserved by
            // textHeight.
            g.DrawString(speedText, this.font, this.brush, new RectangleF(this.Width - speedSize.Width, this.Height - textHeight, speedSize.Width, speedSize.Height));
           
            // Resourcen auf damit es sich sauber aktualisiert
            g.Dispose();

            base.OnPaint(e);
        }

        /// <summary>
        /// The layout is derived from Width and Height, so a resize must trigger a repaint.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            this.Invalidate();

            base.OnResize(e);
        }
    }
}
