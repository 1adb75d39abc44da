/*
 * A mutable vector of three doubles with length, normalizing, scalar and point arithmetic,
 * in-place rotation about each axis, and a dot-product ratio between two vectors. Each rotate
 * method takes degrees, converts them to radians, and computes all new components from the old
 * ones before writing any of them back.
 */
using System;

namespace ZalsaRio
{
	public class V3D
	{
		private double x;
		private double y;
		private double z;

		public V3D()
		{
		}

		public V3D(double _x, double _y, double _z)
		{
			x = _x;
			y = _y;
			z = _z;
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

		public double Z
		{
			get
			{
				return z; 
			}
			set
			{
				z = value;
			}
		}

		public double getLength()
		{
			return Math.Sqrt(Math.Pow(x, 2.0f) + Math.Pow(y, 2.0f) + Math.Pow(z, 2.0f));
		}

		public static V3D operator * (V3D v, double d)
		{
			return new V3D(v.X * d, v.Y * d, v.Z * d);
		}

		public static V3D operator - (V3D v1, P3D p1)
		{
			return new V3D(v1.X - p1.X, v1.Y - p1.Y, v1.Z - p1.Z);
		}

		/// <summary>
		/// Adds the scalar to each component, so (1, 2, 3) + 1 gives (2, 3, 4).
		/// </summary>
		public static V3D operator + (V3D v1, double d)
		{
			return new V3D(v1.X + d, v1.Y + d, v1.z + d);
		}

		public static V3D operator - (V3D v1, double d)
		{
			return new V3D(v1.X - d, v1.Y - d, v1.z - d);
		}

		public V3D getNormalized()
		{
			double length = this.getLength();
			// For a zero vector the inverse is infinite, so every component of the result becomes
			// NaN.
			double lengthInv = 1 / length;
			return new V3D(x * lengthInv, y * lengthInv, z * lengthInv);
		}

		public void rotateX(double angle)
		{
			double sinA = Math.Sin(angle * Math.PI / 180);
			double cosA = Math.Cos(angle * Math.PI / 180);
			
			double newX = X;
			double newY = cosA * Y + (-sinA) * Z;
			double newZ = sinA * Y + cosA * Z;
			X = newX;
			Y = newY;
			Z = newZ;

		}

		public void rotateY(double angle)
		{
			double sinA = Math.Sin(angle * Math.PI / 180);
			double cosA = Math.Cos(angle * Math.PI / 180);
			
			double newX = cosA * X + (-sinA) * Z;
			double newY = Y;
			double newZ = sinA * X + cosA * Z;
			X = newX;
			Y = newY;
			Z = newZ;
		}

		
		/// <summary>
		/// Example: rotateZ(90) turns (1, 0, 0) into about (0, 1, 0), because the cosine is then
		/// only near zero in floating point.
		/// </summary>
		public void rotateZ(double angle)
		{
			double sinA = Math.Sin(angle * Math.PI / 180);
			double cosA = Math.Cos(angle * Math.PI / 180);

			double newX = cosA * X + (-sinA) * Y;
			double newY = sinA * X + cosA * Y;
			double newZ = Z;
			X = newX;
			Y = newY;
			Z = newZ;
		}

		public double getAngle(V3D v)
		{
			double lSkalar = this.X * v.X + this.Y * v.Y + this.Z * v.Z;

			// The result is the cosine of the angle between the two vectors, in the range -1 to 1;
			// a zero-length vector makes the divisor zero.
			return lSkalar / (this.getLength() * v.getLength());
		}
	}
}
