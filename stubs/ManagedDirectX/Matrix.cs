// Stand-in for Managed DirectX, written for this project: only the members that LWLoader.XFile calls.

namespace Microsoft.DirectX
{
	/// <summary>
	/// A 4x4 matrix for row vectors (translation in M41 to M43), as System.Numerics.Matrix4x4,
	/// which does the arithmetic.
	/// </summary>
	public struct Matrix
	{
		public float M11, M12, M13, M14;
		public float M21, M22, M23, M24;
		public float M31, M32, M33, M34;
		public float M41, M42, M43, M44;

		public static Matrix Identity
		{
			get { return From(System.Numerics.Matrix4x4.Identity); }
		}

		public static Matrix Translation(Vector3 v)
		{
			return From(System.Numerics.Matrix4x4.CreateTranslation(v.ToNumerics()));
		}

		public static Matrix RotationQuaternion(Quaternion q)
		{
			return From(System.Numerics.Matrix4x4.CreateFromQuaternion(q.ToNumerics()));
		}

		internal System.Numerics.Matrix4x4 ToNumerics()
		{
			return new System.Numerics.Matrix4x4(M11, M12, M13, M14, M21, M22, M23, M24, M31, M32, M33, M34, M41, M42, M43, M44);
		}

		internal static Matrix From(System.Numerics.Matrix4x4 m)
		{
			Matrix r;
			r.M11 = m.M11; r.M12 = m.M12; r.M13 = m.M13; r.M14 = m.M14;
			r.M21 = m.M21; r.M22 = m.M22; r.M23 = m.M23; r.M24 = m.M24;
			r.M31 = m.M31; r.M32 = m.M32; r.M33 = m.M33; r.M34 = m.M34;
			r.M41 = m.M41; r.M42 = m.M42; r.M43 = m.M43; r.M44 = m.M44;
			return r;
		}
	}
}
