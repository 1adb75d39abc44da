/*
 * A mutable 3D point with double coordinates. Two points add to a point, and two points subtract
 * to a V3D. Subtracting a V3D from a point gives a point. Equality compares X, Y and Z exactly.
 */
using System;
using ElneRel.CoordLib;

namespace ZalsaRio
{
	public struct P3D
	{
		private double x;
		private double y;
		private double z;

		public P3D (double X, double Y, double Z)
		{
			this.x = X;
			this.y = Y;
			this.z = Z;
		}
		/// <summary>
		/// Being a struct, this zeroes only the instance it is called on, not copies of it.
		/// </summary>
		public void reset2Zero ()
		{
			this.x = 0;
			this.y = 0;
			this.z = 0;
		}

		public static bool operator== (P3D p1,P3D p2)
		{
			return p1.Equals (p2);
			
		}

		public static bool operator!= (P3D p1, P3D p2)
		{
			return (!p1.Equals (p2));
		}
		public static V3D operator- (P3D p1,P3D p2)
		{
			return new V3D (p1.X - p2.X, p1.Y - p2.Y, p1.Z - p2.Z);
		}
		public static P3D operator+ (P3D p1, P3D p2)
		{
			return new P3D (p1.X + p2.X , p1.Y + p2.Y, p1.Z + p2.Z);
		}
		public static P3D operator- (P3D p1, V3D p2)
		{
			return new P3D ( p1.X - p2.X, p1.Y - p2.Y, p1.Z - p2.Z);
		}

		
		public override bool Equals (object o)
		{
			// Unboxing throws InvalidCastException for another type and NullReferenceException for
			// null.
			P3D p1 = (P3D)o;
			// Exact comparison of doubles; values that differ only by rounding are unequal.
			if ((X == p1.X) && (Y == p1.Y) && (Z == p1.Z))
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

		public double Z
		{
			set
			{
				this.z = value;
			}
			get
			{
				return this.z;
			}
		}
	}
}
