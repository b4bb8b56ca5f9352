/*
 * Static helpers for points and vectors stored as three-element double arrays. Most methods change
 * their first argument in place. The one-argument copy allocates a new array, and the distance and
 * equality checks work on a copy, so their inputs stay unchanged. Only indices 0 to 2 are used, so
 * every array needs at least three elements.
 */
using System;

namespace  Math3D
{
    
    public static class Vector
    {
        public static void set(double[] v, double x, double y, double z)
		{
			v[0] = x;
			v[1] = y;
			v[2] = z;
		}
		// Multiply vector by factor

		public static void mul_vec(double[] dest, double[] src, double factor)
		{
			// Each line reads only its own source index before writing it, so dest and src may be
			// the same array, as the two-argument overload relies on.
			dest[0]=src[0]*factor;
			dest[1]=src[1]*factor;
			dest[2]=src[2]*factor;
		}
		public static void mul_vec(double[] dest, double factor)
		{
            mul_vec(dest, dest, factor);
		}						

		public static void add_vec(double[] vec, double[] addition)
		{
			vec[0] += addition[0];
			vec[1] += addition[1];
			vec[2] += addition[2];
		}

		public static void sub_vec(double[] vec, double[] subtract)
		{
			vec[0] -= subtract[0];
			vec[1] -= subtract[1];
			vec[2] -= subtract[2];
		}

		public static void copy(double[] vec, double[] src)
		{
			vec[0]=src[0];
			vec[1]=src[1];
			vec[2]=src[2];
		}

		public static double[] copy(double[] src)
		{
            double[] ret=new double[3];
			ret[0]=src[0];
			ret[1]=src[1];
			ret[2]=src[2];
			return ret;
		}

		public static double square_length(double[] v1)
		{
			return (v1[0]*v1[0]+v1[1]*v1[1]+v1[2]*v1[2]);
		}

		public static bool is_equal(double[] v1, double[] v2,double threshold)
		{
            double[] temp = copy(v1);
			sub_vec(temp,v2);
			double distance = square_length(temp);
			// Squared values are compared so no square root is needed; v1=(3,4,0), v2=(0,0,0) and
			// threshold 5 give 25 <= 25, so the result is true.
			if (distance <= threshold*threshold)
				return true;
			return false;
		}

		public static double distance_between_points(double[] p1,double[] p2)
		{
			double dist=square_distance_between_points(p1,p2);
            return Math.Sqrt(dist);
		}

        public static double square_distance_between_points(double[] p1, double[] p2)
        {
            double[] temp = copy(p2);
            sub_vec(temp, p1);
            return temp[0] * temp[0] + temp[1] * temp[1] + temp[2] * temp[2];
        }
    }
}
