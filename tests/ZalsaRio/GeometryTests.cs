/*
 * Checks the arithmetic of the 2D and 3D point and vector types. Point minus point gives a vector,
 * and a point plus or minus a vector gives a point. Rotations take degrees, and getAngle returns a
 * cosine.
 */
using System.Drawing;
using Xunit;
using ZalsaRio;

namespace Tests.ZalsaRio
{
	public class GeometryTests
	{
		[Fact]
		public void PointsAndVectorsIn2D()
		{
			P2D a = new P2D(5, 7);
			// (2,3) - (5,7) = (-3,-4), so adding d to a leads back to (2,3).
			V2D d = new P2D(2, 3) - a;
			Assert.Equal(-3, d.X);
			Assert.Equal(-4, d.Y);
			Assert.True(a + d == new P2D(2, 3));
			Assert.True(a - d != a + d);
			Assert.Equal(new P2D(7, 10), a + new P2D(2, 3));
			// getPoint cuts toward zero, so 2.7 becomes 2 and -2.7 becomes -2.
			Assert.Equal(new Point(2, -2), new P2D(2.7, -2.7).getPoint());

			V2D v = new V2D(1, 0);
			v.rotate(90);
			Assert.Equal(0, v.X, 1e-12);
			Assert.Equal(1, v.Y, 1e-12);
		}

		[Fact]
		public void PointsAndVectorsIn3D()
		{
			P3D a = new P3D(1, 2, 3);
			// (1,2,3) - (4,6,3) = (-3,-4,0), which has length 5 by the 3-4-5 triangle.
			V3D d = a - new P3D(4, 6, 3);
			Assert.Equal(5, d.getLength());
			Assert.True(a - d == new P3D(4, 6, 3));
			Assert.True(a + a == new P3D(2, 4, 6));

			V3D sum = new V3D(1, 2, 3) + 1;
			// sum is (2,3,4); subtracting 1 and doubling gives (2,4,6).
			V3D scaled = (sum - 1) * 2;
			Assert.Equal(new[] { 2.0, 3, 4, 2, 4, 6 }, new[] { sum.X, sum.Y, sum.Z, scaled.X, scaled.Y, scaled.Z });

			V3D unit = new V3D(0, 3, 4).getNormalized();
			Assert.Equal(1, unit.getLength(), 1e-12);
			Assert.Equal(0.8, unit.Z, 1e-12);

			V3D x = new V3D(0, 1, 0);
			x.rotateX(90);
			V3D y = new V3D(1, 0, 0);
			y.rotateY(90);
			V3D z = new V3D(1, 0, 0);
			z.rotateZ(90);
			double[] expected = { 0, 0, 1, 0, 0, 1, 0, 1, 0 };
			double[] rotated = { x.X, x.Y, x.Z, y.X, y.Y, y.Z, z.X, z.Y, z.Z };
			for (int i = 0; i < expected.Length; i++)
				Assert.Equal(expected[i], rotated[i], 1e-12);

			// The cosine of the angle between the vectors.
			Assert.Equal(0, new V3D(1, 0, 0).getAngle(new V3D(0, 2, 0)), 1e-12);
			// The second vector (1, √3, 0) has length 2 and dot product 1 with (1,0,0), so the
			// cosine is 1/2.
			Assert.Equal(0.5, new V3D(1, 0, 0).getAngle(new V3D(1, 1.7320508075688772, 0)), 1e-12);
		}
	}
}
