/*
 * Treats each double[] as a 3D vector, and static helpers read or write only indices 0 to 2, so
 * every array passed must hold at least three entries. Most helpers change their first argument in
 * place. The distance and equality checks are built from copy, sub_vec and square_length.
 */
using System;

namespace Math3D
{
	public static class Vector 
	{
		public static void set (double [] v, double x, double y, double z)
		{
			v[0] = x; v[1] = y; v[2] = z;
		}

		public static void mul_vec (double[]dest, double[]src, double factor)
		{
			dest[0] = src[0]*factor;
			dest[1] = src[1]*factor;
			dest[2] = src[2]*factor;
		}

		/// <summary>
		/// Scales in place by passing dest as both source and target; this works because each
		/// component is read and written on its own.
		/// </summary>
		public static void mul_vec (double [] dest, double factor)
		{
			mul_vec (dest, dest, factor);
		}

		public static void add_vec (double[] vec, double[] addition)
		{
			vec[0] = vec[0]+addition[0];
			vec[1] = vec[1]+addition[1];
			vec[2] = vec[2]+addition[2];
		}

		public static void sub_vec (double[] vec, double[] subtract)
		{
			vec[0] = vec[0]-subtract[0];
			vec[1] = vec[1]-subtract[1];
			vec[2] = vec[2]-subtract[2];
		}


		public static void copy (double [] vec, double [] src)
		{
		  vec[0] = src[0];
		  vec[1] = src[1];
		  vec[2] = src[2];
		}

		public static double [] copy (double [] src)
		{
			double[] dest = new double[3];
			
			dest[0] = src[0];
			dest[1] = src[1];
			dest[2] = src[2];
			return dest;
		}

		public static double square_length (double[] v1)
		{
		  return (v1[0]*v1[0]+v1[1]*v1[1]+v1[2]*v1[2]);
		}


		/// <summary>
		/// Works on a copy so v1 stays unchanged, and compares squared values to avoid a square
		/// root. With v1=(0,0,0), v2=(3,4,0) and threshold 5, this gives 25 &lt;= 25, which is
		/// true. A negative threshold is squared too, so it acts like its absolute value.
		/// </summary>
		public static bool is_equal (double[]v1, double[]v2, double threshold)
		{
			double[] dif = copy (v1);
			
			sub_vec (dif, v2);
			double dist2 = square_length (dif);

			if (dist2 <= (threshold * threshold))
				return true;
			else
				return false;
		}

		public static double distance_between_points (double[]p1, double[]p2)
		{
			double dist2 = square_distance_between_points (p1, p2);
			return Math.Sqrt(dist2);
		}

		public static double square_distance_between_points(double[]p1, double[]p2)
		{
			// Builds p2 minus p1 in a fresh array, so neither point is modified.
			double[] vecTo = copy (p2);
			sub_vec (vecTo, p1);
		
			return vecTo[0]*vecTo[0]+vecTo[1]*vecTo[1]+vecTo[2]*vecTo[2];
		}
	}

}
