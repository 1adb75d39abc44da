/*
 * A mutable 2D point with double coordinates. Points add to points, and points add or subtract a
 * V2D from ElneRel.CoordLib. The difference of two points is a V2D. Equality compares X and Y
 * exactly.
 */
using System;
using System.Drawing;
using ElneRel.CoordLib;


namespace ZalsaRio
{
	public struct P2D
	{
		private double x;
		private double y;

		public P2D (double X,double Y)
		{
			this.x = X;
			this.y = Y;
		}

		public static bool operator== (P2D p1, P2D p2)
		{
			return p1.Equals (p2);
		}

		public Point getPoint ()
		{
			// Casting truncates toward zero: 3.7 becomes 3 and -3.7 becomes -3.
			return new Point ((int)this.x, (int)this.y);
		}

		/// <summary>
		/// As a struct, calling this on a copy, such as one read from a property, leaves the
		/// original unchanged.
		/// </summary>
		public void reset2Zero ()
		{
			this.x = 0;
			this.y = 0;
		}

		public static bool operator!= (P2D p1, P2D p2)
		{
			return (!p1.Equals (p2));
		}

		public static P2D operator+ (P2D p1, P2D p2)
		{
			return new P2D (p1.X + p2.X, p1.Y + p2.Y);
		}

		public static P2D operator+ (P2D p1, V2D p2)
		{
			return new P2D (p1.X + p2.X, p1.Y + p2.Y);
		}
		public static P2D operator- (P2D p1, V2D p2)
		{
			return new P2D (p1.X - p2.X, p1.Y - p2.Y);
		}

		public static V2D operator- (P2D p1, P2D p2)
		{
			return new V2D (p1.X - p2.X, p1.Y - p2.Y);
		}



		public override bool Equals (object o)
		{
			// Unboxing: an argument of another type throws InvalidCastException, and null throws
			// NullReferenceException.
			P2D p1 = (P2D)o;
			// The comparison is exact, so 0.1 + 0.2 and 0.3 count as different.
			if ( (X == p1.X) && (Y == p1.Y))
			{
				return true;
			}
			return false;
			
		}
		

		public override int GetHashCode ()
		{
			return base.GetHashCode ();
		}

		public double X
		{
			set
			{
				this.x = value;	
				
			}
			get
			{
				return this.x;
			}
		}

		public double Y
		{
			set
			{
				this.y = value;	
				
			}
			get
			{
				return this.y;
			}
		}
	}
}
