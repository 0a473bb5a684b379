// Stand-in for Managed DirectX 1.1 (Microsoft.DirectX: math types and exceptions), for running the game under Mono/Xvfb.
using System;

namespace Microsoft.DirectX
{
	public class DirectXException : Exception
	{
		public DirectXException() { }
		public DirectXException(string message) : base(message) { }
	}

	public struct Vector3
	{
		public float X, Y, Z;

		public Vector3(float x, float y, float z)
		{
			X = x;
			Y = y;
			Z = z;
		}

		public static Vector3 Empty { get { return new Vector3(); } }
	}

	/// <summary>Row-vector 4x4 matrix (a point is transformed as v * M).</summary>
	public struct Matrix
	{
		public float M11, M12, M13, M14;
		public float M21, M22, M23, M24;
		public float M31, M32, M33, M34;
		public float M41, M42, M43, M44;

		public static Matrix Identity
		{
			get
			{
				Matrix m = new Matrix();
				m.M11 = m.M22 = m.M33 = m.M44 = 1;
				return m;
			}
		}

		public static Matrix Translation(Vector3 v)
		{
			Matrix m = Identity;
			m.M41 = v.X;
			m.M42 = v.Y;
			m.M43 = v.Z;
			return m;
		}
	}
}
