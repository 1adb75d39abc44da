/*
 * A panel that paints its own background and then one border style chosen by Mode. The border's
 * colour, dash style and width come from properties. Each property setter invalidates, so a change
 * shows at the next paint. One pen is reconfigured on every paint and disposed together with the
 * panel.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using System.Windows.Forms;

namespace ZalsaRio
{
	[DesignTimeVisible(true)]
	public class MMPanel : Panel
	{
		#region Private fields
		private System.ComponentModel.IContainer components;

		private Color borderColor = Color.Black;
		private float penWidth = 1;
		/// <summary>
		/// This one pen is reused; OnPaint sets its colour, dash style and width before each use.
		/// </summary>
		private Pen pen =new Pen (Color.Black);
		/// <summary>
		/// The default is the enum's zero value, Solid, which matches the DefaultValue on
		/// DashStyle.
		/// </summary>
		private DashStyle dashstyle;
		private System.Drawing.Rectangle rect=new Rectangle();
		private Bordermode mode = Bordermode.RECTANGLE;
		#endregion

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
				this.pen.Dispose();
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}

		public MMPanel()
		{
			this.InitializeComponent();
		}
		protected override void OnPaint(PaintEventArgs pe)
		{
			base.OnPaint(pe);
			Graphics g =pe.Graphics;
			this.pen.Color = this.borderColor;
			this.pen.DashStyle = this.dashstyle;
			this.pen.Width = this.penWidth;
			// The background is filled over the full client size before the border is drawn on
			// top.
			this.rect =new Rectangle (0,0,this.Width,this.Height);
			using (SolidBrush backBrush = new SolidBrush (this.BackColor))
				g.FillRectangle (backBrush,this.rect);
			if (this.mode == Bordermode.RECTANGLE)
			{
				// GDI+ outlines one pixel past the given width and height. A 100 by 50 panel
				// therefore uses 99 by 49, and the frame stays within pixels 0 to 99 and 0 to 49.
				this.rect = new Rectangle (0,0,this.Width -1,this.Height - 1);
				g.DrawRectangle (this.pen,this.rect);
			}
			else if (this.mode == Bordermode.LINE_BOTTOM)
			{
				g.DrawLine (this.pen , 0 , this.Height -1 , this.Width -1 ,this.Height -1);
			}
			else if (this.mode == Bordermode.LINE_TOP)
			{
				g.DrawLine (this.pen,0 , 0 , this.Width -1 ,0);
			}
			else if (this.mode == Bordermode.LINE_LEFT)
			{
				g.DrawLine (this.pen , 0 , 0 , 0 , this.Height -1);
			}
			else if (this.mode == Bordermode.LINE_RIGHT)
			{
				g.DrawLine (this.pen , this.Width -1 ,0 , this.Width -1 ,this.Height -1);
			}

		}
		public enum Bordermode
		{
			RECTANGLE,
			LINE_TOP,
			LINE_BOTTOM,
			LINE_LEFT,
			LINE_RIGHT,
			/// <summary>
			/// None of the branches in OnPaint handle NONE, so the panel gets only its background.
			/// </summary>
			NONE
		}
		#region Public properties
		[DefaultValue(Bordermode.RECTANGLE)]
		public Bordermode Mode
		{
			get
			{
				return this.mode;
			}
			set
			{
				this.mode = value;
				Invalidate ();
			}
		}

		[EditorBrowsable(EditorBrowsableState.Always)]
		public Color BorderColor 
		{
			get
			{
				return this.borderColor;
			}
			set
			{
				this.borderColor = value;
				Invalidate ();
			}
		}
		[DefaultValue(DashStyle.Solid)]
		public DashStyle DashStyle
		{
			get
			{
				return this.dashstyle;
			}
			set
			{
				this.dashstyle = value;
				this.Invalidate ();
			}
		}
		[DefaultValue(1f)]
		public float PenWidth
		{
			get
			{
				return this.penWidth;
			}
			set
			{
				this.penWidth = value;
				this.Invalidate ();
			}
		}
		#endregion
	
	}
}
