using System;

namespace ZalsaRio
{
	public class V2D
	{
		private double x;
		private double y;

		public V2D(double _x, double _y)
		{
			x = _x;
			y = _y;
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

		/// <summary>
		/// Turns the vector in place by the angle in degrees, as V3D.rotateZ does: a positive
		/// angle turns +X towards +Y.
		/// </summary>
		public void rotate(double angle)
		{
			double sinA = Math.Sin(angle * Math.PI / 180);
			double cosA = Math.Cos(angle * Math.PI / 180);

			double newX = cosA * X + (-sinA) * Y;
			double newY = sinA * X + cosA * Y;
			X = newX;
			Y = newY;
		}
	}
}
