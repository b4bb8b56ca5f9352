using System;
using State3D;

namespace Math3D
{
	/// <summary>
	/// Set of operations on an array of 3 doubles representing a vector
	/// </summary>
	public static class Vector
	{
		// initializer: v{x,y,z}
		public static void set(double[] v, double x, double y, double z)
		{
			// Callers supply the arrays; every routine here indexes 0..2 and throws if an array is
			// shorter.
			v[0] = x; v[1] = y; v[2] = z;
		}
		// dest{x,y,z} = src{x,y,z}*const
		public static void mul_vec(double[] dest, double[]src, double factor)
		{
			dest[0] = (src[0] * factor);
			dest[1] = (src[1] * factor);
			dest[2] = (src[2] * factor);
		}
		// vec{x,y,z} = vec{x,y,z}*factor
		public static void mul_vec(double[] dest, double factor)
		{
			// Passing dest as both source and destination is fine because each component is read
			// before it is written.
			mul_vec(dest, dest, factor);
		}
		// vec{x,y,z} = vec{x,y,z} + addition{x,y,z}
		public static void add_vec(double[] vec, double[] addition)
		{
			vec[0] += addition[0];
			vec[1] += addition[1];
			vec[2] += addition[2];
		}
		// vec{x,y,z} = vec{x,y,z} - subtract{x,y,z}
		public static void sub_vec(double[] vec, double[] subtract)
		{
			vec[0] -= subtract[0];
			vec[1] -= subtract[1];
			vec[2] -= subtract[2];
		}
		// vec{x,y,z} = src{x,y,z}
		public static void copy(double[] vec, double[] src)
		{
			vec[0] = src[0]; vec[1] = src[1]; vec[2] = src[2];
		}
		public static double[] copy(double[] src)
		{
			// Always returns a fresh 3-element array; only the first three entries of src are
			// read, so src must hold at least three.
			double[] v = new double[3];
			v[0] = src[0]; v[1] = src[1]; v[2] = src[2];
			return v;
		}
		// returns vec{x,y,z}'s length squared
		public static double square_length(double[] v1)
		{
			return v1[0] * v1[0] + v1[1] * v1[1] + v1[2] * v1[2];
		}
		// returns (v1-v2).length_squared() <= threshold * threshold;
		public static bool is_equal(double[] v1, double[] v2, double threshold)
		{
			// Works on a copy so neither v1 nor v2 is changed; comparing squared length to
			// threshold squared avoids a square root. Example: v1={1,2,2}, v2={0,0,0}, length
			// squared 9, threshold 3 gives true.
			double[] v = copy(v1);
			sub_vec(v, v2);
			double length_squared = square_length(v);
			if (length_squared <= threshold * threshold) return true; else return false;
		}
		// return the distance between the points p1, p2
		public static double distance_between_points(double[] p1, double[] p2)
		{
			double distance_squared = square_distance_between_points(p1, p2);
			return Math.Sqrt(distance_squared);
		}
		// return the squared distance between the points p1, p2
		public static double square_distance_between_points(double[] p1, double[] p2)
		{
			// Computes p2 - p1 on a copy, leaving both points untouched; the sign does not matter
			// once squared. Example: p1={0,0,0}, p2={3,4,0} gives 25.
			double[] result = copy(p2);
			sub_vec(result, p1);
			return result[0] * result[0] + result[1] * result[1] + result[2] * result[2];
		}
	}
}
