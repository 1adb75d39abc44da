/*
 * A Windows Forms control that paints one of several images, chosen from its enabled, pushed,
 * toggled and third-state flags, and can also draw its Text over that image. The property setters,
 * mouse handlers and setToggled only change fields and call Invalidate, so all drawing happens in
 * OnPaint. OnPaint draws into an offscreen bitmap that matches the client size and then copies it
 * to the screen; OnResize throws the bitmap away so the next paint builds a new one. An
 * ImageAttributes object is cached for the image currently shown. When transparency is on, it
 * makes that image's top-left pixel colour transparent.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.ComponentModel;
using System.Windows.Forms;

namespace ZalsaRio
{
	/// <summary>
	/// Zusammenfassung für Knopf.
	/// </summary>
	[DesignTimeVisible(true)]
	public class ImageButton : Control
	{

		#region Properties
		/// <summary>
		/// Property NormalImage
		/// </summary>
		[DefaultValue(null)]
		public Image NormalImage
		{
			get { return normalImage; }
			set
			{
				normalImage = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Property ToggleImage
		/// </summary>
		[DefaultValue(null)]
		public Image ToggleImage
		{
			get 
			{
				// At design time the raw field is returned, so an unset image shows as empty in
				// the designer. At run time NormalImage is used in its place. The Disabled,
				// Clicked and ThirdState getters follow the same rule.
				if (this.Site != null && this.Site.DesignMode)
					return toggleImage;
				else
					return toggleImage == null ? NormalImage : toggleImage;
			}
			set
			{
				toggleImage = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Property DisabledImage
		/// </summary>
		[DefaultValue(null)]
		public Image DisabledImage
		{
			get 
			{
				if (this.Site != null && this.Site.DesignMode)
					return disabledImage;
				else
					return disabledImage == null ? NormalImage : disabledImage;
			}
			set
			{
				disabledImage = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Property ClickedImage
		/// </summary>
		[DefaultValue(null)]
		public Image ClickedImage
		{
			get 
			{
				if (this.Site != null && this.Site.DesignMode)
					return clickedImage;
				else
					return clickedImage == null ? NormalImage : clickedImage;
			}
			set
			{
				clickedImage = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Property ThirdStateImage
		/// </summary>
		[DefaultValue(null)]
		public Image ThirdStateImage
		{
			get 
			{
				if (this.Site != null && this.Site.DesignMode)
					return thirdStateImage;
				else
					return thirdStateImage == null ? NormalImage : thirdStateImage;
			}
			set
			{
				thirdStateImage = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Property IsToggleButton
		/// </summary>
		[DefaultValue(false)]
		public bool IsToggleButton
		{
			get { return isToggleButton; }
			set
			{
				isToggleButton = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Property Background_transparent
		/// </summary>
		[DefaultValue(false)]
		public bool Background_transparent
		{
			get { return background_transparent; }
			set
			{
				background_transparent = value;
				// OnPaint rebuilds the attributes only when imageAttr is null or the shown image
				// differs from imageAttrImage. Clearing imageAttrImage forces a rebuild, so the
				// colour key is added or dropped.
				imageAttrImage = null;
				Invalidate();
			}
		}

		/// <summary>
		/// Property Alignment
		/// </summary>
		[DefaultValue(TextAlignment.CENTER)]
		public TextAlignment Alignment
		{
			get { return textAlignment; }
			set
			{
				textAlignment = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Property DrawText
		/// </summary>
		[DefaultValue(false)]
		public bool DrawText
		{
			get { return drawText; }
			set
			{
				drawText = value;
				Invalidate();
			}
		}
		
		/// <summary>
		/// Property ThirdState
		/// </summary>
		[DefaultValue(false)]
		public bool ThirdState
		{
			get { return thirdState; }
			set
			{
				thirdState = value;
				Invalidate();
			}
		}

		public override string Text
		{
			get
			{
				return base.Text;
			}
			set
			{
				base.Text = value;
				Invalidate();
			}
		}
		#endregion

		/// <summary>
		/// Standartkonstruktor
		/// </summary>
		public ImageButton()
		{
			InitializeComponent();
			// Sets the starting size of a new control. Callers or the designer usually change it
			// afterwards.
			this.Size = new Size(10,10);
		}


		#region Ereignishandler
		protected override void OnPaint(PaintEventArgs e)
		{
			// The bitmap is created on first use at the current client size. OnResize disposes it
			// and sets it to null, so this line builds it again at the new size.
			if (m_bmpOffscreen == null)
				m_bmpOffscreen = new Bitmap(ClientSize.Width,ClientSize.Height);

			//Hintergrundgrafik
			Graphics g = Graphics.FromImage(m_bmpOffscreen); 
			g.Clear(BackColor);

			//Vordergrundgrafik
			if (this.Enabled)
			{
				// Disabled wins over every other state. For a toggle button, thirdState wins over
				// toggled, and being pushed never changes the image. For a normal button, only
				// bPushed picks between NormalImage and ClickedImage.
				if (this.isToggleButton)
				{
					if (thirdState)
						this.image = ThirdStateImage;
					else
						this.image = toggled ? ToggleImage : NormalImage;
				}
				else
				{

					if (!bPushed)
						this.image= NormalImage;
					else
						this.image= ClickedImage;
				}
			}
			else
				this.image = DisabledImage;

			// This fill covers the whole client area with the parent's BackColor, so the Clear
			// with this control's BackColor above never shows.
			Brush b = new SolidBrush(this.Parent.BackColor);
			g.FillRectangle(b, this.ClientRectangle);
			b.Dispose();
			Brush textBrush = new SolidBrush(this.ForeColor);
			if (image != null)
			{
				Size s = this.Size;
				Rectangle r;
				// The image is stretched to the full control size. While the button is pushed, it
				// is drawn one pixel lower and to the right, which gives a pressed look.
				if (!bPushed)
					r = new Rectangle(0,0,s.Width,s.Height);
				else
					r = new Rectangle(1,1,s.Width,s.Height);
				// The attributes are built again whenever another image is shown, or
				// Background_transparent has changed, so the colour key is the shown image's.
				if (imageAttr == null || imageAttrImage != image)
				{
					if (imageAttr != null)
						imageAttr.Dispose();
					imageAttr = new ImageAttributes();
					imageAttrImage = image;
					if (background_transparent)
					{
						// The colour of pixel (0,0) becomes the colour key, so every pixel of that
						// exact colour is drawn transparent.
						Color key = BackgroundImageColor(image);
						imageAttr.SetColorKey(key, key);
					}
				}
				g.DrawImage(image, r, 0, 0, image.Width, image.Height, GraphicsUnit.Pixel, imageAttr);

				// DrawRectangle draws the right and bottom edges at x+width and y+height.
				// Shrinking the rectangle by one keeps the black outline inside the client area.
				if (bPushed)
				{
					Rectangle rect = this.ClientRectangle;
					rect.Width-=1;
					rect.Height-=1;
					g.DrawRectangle(Pens.Black, rect);
				}
				
				if (this.drawText)
				{
					if(this.textAlignment == TextAlignment.BOTTOM)
					{
						SizeF size = g.MeasureString(Text, this.Font);
						// Wrapping rule, repeated for each alignment. Text wider than Width-4 is
						// split at a space. For "Save all files" (length 14), i=7 and
						// Substring(7,7) is "l files". A space is found at index 1, so j=8, giving
						// "Save all" and "files". If the second half has no space, the first space
						// in the first half is used. If neither half has one, no text is drawn at
						// all.
						if (size.Width > Width-4)
						{
							int i = Text.Length / 2;
							string t = Text.Substring(i, i);
							int j = t.IndexOf(" ", 0);
							if (j == -1)
							{
								t = Text.Substring(0, i);
								j = t.IndexOf(" ", 0);
							}
							else
							{
								j += i;
							}
							if (j != -1)
							{
								string l = Text.Substring(0, j);
								string rest = Text.Substring(j+1, Text.Length - j - 1);
								SizeF s1 = g.MeasureString(l, this.Font);
								SizeF s2 = g.MeasureString(rest, this.Font);
								float x1 = (Width-s1.Width) / 2;
								// The first line sits just above the second, with one pixel
								// between them. The second line ends at the bottom edge.
								float y1 = 	Height - s1.Height - s2.Height - 1;
								g.DrawString(l, this.Font, textBrush, x1,y1);
								x1 = (Width-s2.Width) / 2;
								y1 = Height - s2.Height;
								g.DrawString(rest, this.Font, textBrush, x1,y1);
							}
						}
						else
						{
							float x1 = (Width-size.Width) / 2;
							float y1 = 	Height - size.Height;
							g.DrawString(Text, this.Font, textBrush, x1,y1);
						}
					}
					else if (this.textAlignment == TextAlignment.CENTER)
					{
						SizeF size = g.MeasureString(Text, this.Font);
						if (size.Width > Width-4)
						{
							int i = Text.Length / 2;
							string t = Text.Substring(i, i);
							int j = t.IndexOf(" ", 0);
							if (j == -1)
							{
								t = Text.Substring(0, i);
								j = t.IndexOf(" ", 0);
							}
							else
							{
								j += i;
							}
							if (j != -1)
							{
								string l = Text.Substring(0, j);
								string rest = Text.Substring(j+1, Text.Length - j - 1);
								SizeF s1 = g.MeasureString(l, this.Font);
								SizeF s2 = g.MeasureString(rest, this.Font);
								float x1 = (Width-s1.Width) / 2;
								// The first line ends at (Height-4)/2, and the second line starts
								// one pixel below that point.
								float y1 = 	(Height-4)/2f - s1.Height;
								g.DrawString(l, this.Font, textBrush, x1,y1);
								x1 = (Width-s2.Width) / 2;
								y1 = (Height-4)/2f + 1;
								g.DrawString(rest, this.Font, textBrush, x1,y1);
							}
						}
						else
						{
							float x1 = (Width-size.Width) / 2;
							// A single line is centred vertically and then raised by one pixel.
							float y1 = Height/2f - size.Height/2 - 1;
							g.DrawString(Text, this.Font, textBrush, x1,y1);
						}
					}
					else if (this.textAlignment == TextAlignment.TOP)
					{
						SizeF size = g.MeasureString(Text, this.Font);
						if (size.Width > Width-4)
						{
							int i = Text.Length / 2;
							string t = Text.Substring(i, i);
							int j = t.IndexOf(" ", 0);
							if (j == -1)
							{
								t = Text.Substring(0, i);
								j = t.IndexOf(" ", 0);
							}
							else
							{
								j += i;
							}
							if (j != -1)
							{
								string l = Text.Substring(0, j);
								string rest = Text.Substring(j+1, Text.Length - j -1);
								SizeF s1 = g.MeasureString(l, this.Font);
								SizeF s2 = g.MeasureString(rest, this.Font);
								float x1 = (Width-s1.Width) / 2;
								// The first line starts at the top edge, and the second starts one
								// pixel below the first.
								float y1 = 	0;
								g.DrawString(l, this.Font, textBrush, x1,y1);
								x1 = (Width-s2.Width) / 2;
								y1 = s1.Height + 1;
								g.DrawString(rest, this.Font, textBrush, x1,y1);
							}
						}
						else
						{
							float x1 = (Width-size.Width) / 2;
							float y1 = 0;
							g.DrawString(Text, this.Font, textBrush, x1,y1);
						}
					}
					else if (this.textAlignment == TextAlignment.CENTER_LEFT)
					{
						SizeF size = g.MeasureString(Text, this.Font);
						if (size.Width > Width-4)
						{
							int i = Text.Length / 2;
							string t = Text.Substring(i, i);
							int j = t.IndexOf(" ", 0);
							if (j == -1)
							{
								t = Text.Substring(0, i);
								j = t.IndexOf(" ", 0);
							}
							else
							{
								j += i;
							}
							if (j != -1)
							{
								string l = Text.Substring(0, j);
								string rest = Text.Substring(j+1, Text.Length - j -1);
								SizeF s1 = g.MeasureString(l, this.Font);
								SizeF s2 = g.MeasureString(rest, this.Font);
								// Left alignment puts both lines at x=0, above and below the
								// vertical middle.
								float x1 = 	0;
								float y1 = 	Height/2f - s1.Height;
								g.DrawString(l, this.Font, textBrush, x1,y1);
								x1 = 0;
								y1 = Height/2f + 1;
								g.DrawString(rest, this.Font, textBrush, x1,y1);
							}
						}
						else
						{
							float x1 = 0;
							float y1 = Height/2f - size.Height/2;
							g.DrawString(Text, this.Font, textBrush, x1,y1);
						}
					}
					else if (this.textAlignment == TextAlignment.CENTER_RIGHT)
					{
						SizeF size = g.MeasureString(Text, this.Font);
						if (size.Width > Width-4)
						{
							int i = Text.Length / 2;
							string t = Text.Substring(i, i);
							int j = t.IndexOf(" ", 0);
							if (j == -1)
							{
								t = Text.Substring(0, i);
								j = t.IndexOf(" ", 0);
							}
							else
							{
								j += i;
							}
							if (j != -1)
							{
								string l = Text.Substring(0, j);
								string rest = Text.Substring(j+1, Text.Length - j -1);
								SizeF s1 = g.MeasureString(l, this.Font);
								SizeF s2 = g.MeasureString(rest, this.Font);
								// Right alignment places each line flush against the right edge,
								// using its own measured width.
								float x1 = 	Width-s1.Width;
								float y1 = 	Height/2f - s1.Height;
								g.DrawString(l, this.Font, textBrush, x1,y1);
								x1 = Width-s2.Width;
								y1 = Height/2f + 1;
								g.DrawString(rest, this.Font, textBrush, x1,y1);
							}
						}
						else
						{
							float x1 = Width-size.Width;
							float y1 = Height/2f - size.Height/2;
							g.DrawString(Text, this.Font, textBrush, x1,y1);
						}
					}
				}
			}
			// The finished frame reaches the screen in a single DrawImage call.
			e.Graphics.DrawImage(m_bmpOffscreen,0,0);
			// When no image is available, the text is drawn straight onto the screen in black, at
			// the left edge and half the height down. DrawText and Alignment are ignored in this
			// case.
			if(image == null)
				e.Graphics.DrawString(Text, this.Font, Brushes.Black, 0, Height/2);
			textBrush.Dispose();
			g.Dispose();
			base.OnPaint (e);
		}

		/// <summary>
		/// Left empty because OnPaint covers the whole client area itself, so the usual background
		/// erase is skipped.
		/// </summary>
		protected override void OnPaintBackground(PaintEventArgs e)
		{
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			// Any mouse button sets the pushed state, and OnMouseUp clears it again.
			bPushed = true;
			Invalidate();
			base.OnMouseDown(e);
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			bPushed = false;
			Invalidate();
			base.OnMouseUp(e);
		}

		protected override void OnResize(EventArgs e)
		{
			// Disposing the bitmap and setting it to null makes the next OnPaint create one that
			// matches the new client size.
			if (m_bmpOffscreen!=null) 
			{
				m_bmpOffscreen.Dispose();
				m_bmpOffscreen=null;
			}
			Invalidate();
			base.OnResize (e);
		}
		#endregion

		private Color BackgroundImageColor(Image img)
		{
			// Image has no pixel access, so the image is copied into a temporary Bitmap to read
			// the top-left pixel. The copy is then disposed.
			using (Bitmap map = new Bitmap(img))
				return map.GetPixel(0,0);
		}

		public bool isToggled()
		{
			return toggled;
		}

		public void setToggled(bool value)
		{
			// Within this control, toggled changes only here. Setting it also leaves the third
			// state, so the toggled or normal image shows again.
			toggled = value;
			if (thirdState)
				thirdState = false;
			// The repaint request is sent to the control's own thread through Invoke when
			// setToggled is called from another thread.
			if (InvokeRequired)
				this.Invoke(new EventHandler(this.InternalPaint));
			else
				this.InternalPaint(null, null);
		}

		/// <summary>
		/// Has the EventHandler signature so it can be wrapped in an EventHandler and passed to
		/// Invoke.
		/// </summary>
		private void InternalPaint(Object sender, EventArgs e)
		{
			this.Invalidate();
		}
		
		/// <summary>
		/// Bereinigt alle verwendeten Ressourcen.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Releases the designer container, the offscreen bitmap and the cached attributes. The
			// images assigned through the properties are not disposed here.
			if (disposing && components != null)
			{
				components.Dispose();
			}
			if (disposing && m_bmpOffscreen != null)
				m_bmpOffscreen.Dispose();
			if (disposing && imageAttr != null)
				imageAttr.Dispose();
			base.Dispose( disposing );
		}


		#region Vom Komponenten-Designer generierter Code
		/// <summary>
		/// Erforderliche Methode für die Designerunterstützung.
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}
		#endregion


		#region private members
			private System.Drawing.Image normalImage;
			private System.Drawing.Image clickedImage;
			private System.Drawing.Image disabledImage;
			private System.Drawing.Image toggleImage;
			private System.Drawing.Image thirdStateImage;
			/// <summary>
			/// Holds the image chosen during the last OnPaint. It is compared with imageAttrImage
			/// to decide whether the attributes need rebuilding.
			/// </summary>
			private System.Drawing.Image image;
			/// <summary>
			/// True from mouse down until mouse up. It picks ClickedImage, the one-pixel offset and
			/// the black outline.
			/// </summary>
			private bool bPushed;
			private bool toggled = false;
			private bool thirdState = false;
			private bool isToggleButton;
			private bool background_transparent = false;
			private Bitmap m_bmpOffscreen=null;

			//Variables for Label function
			private TextAlignment textAlignment = TextAlignment.CENTER;
			private bool drawText = false;

		
			private   ImageAttributes imageAttr = null;
			/// <summary>
			/// Records which image imageAttr was built for. Setting it to null forces a rebuild on
			/// the next paint.
			/// </summary>
			private   System.Drawing.Image imageAttrImage = null;

			/// <summary>
			/// Erforderliche Designervariable.
			/// </summary>
			private System.ComponentModel.IContainer components = null;
		#endregion
	}
}
