namespace ElneRel.CoordLib
{
	/// <summary>
	/// A point in one coordinate system. Valid is false where CoordManager could not convert it.
	/// </summary>
	public class CoordPoint
	{
		private double x;
		private double y;
		private bool valid;

		public CoordPoint(double x, double y)
			: this(x, y, true)
		{
		}

		internal CoordPoint(double x, double y, bool valid)
		{
			this.x = x;
			this.y = y;
			this.valid = valid;
		}

		public double X
		{
			get
			{
				return x;
			}
			set
			{
				x = value;
			}
		}

		public double Y
		{
			get
			{
				return y;
			}
			set
			{
				y = value;
			}
		}

		public bool Valid
		{
			get
			{
				return valid;
			}
		}
	}
}
