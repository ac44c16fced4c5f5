// Stand-in for Managed DirectX, written for this project: only the members that LWLoader.XFile calls.

namespace Microsoft.DirectX
{
	/// <summary>
	/// The top of a matrix stack, starting at identity. Each operation multiplies the top on the
	/// right, so Scale, MultiplyMatrix(R), Translate leaves S·R·T.
	/// </summary>
	public sealed class MatrixStack
	{
		private System.Numerics.Matrix4x4 top = System.Numerics.Matrix4x4.Identity;

		public Matrix Top
		{
			get { return Matrix.From(top); }
		}

		public void Scale(Vector3 v)
		{
			top = top * System.Numerics.Matrix4x4.CreateScale(v.ToNumerics());
		}

		public void MultiplyMatrix(Matrix m)
		{
			top = top * m.ToNumerics();
		}

		public void Translate(Vector3 v)
		{
			top = top * System.Numerics.Matrix4x4.CreateTranslation(v.ToNumerics());
		}
	}
}
