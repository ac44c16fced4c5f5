using System;

namespace LWLoader
{
	/// <summary>
	/// 4x4行列
	/// </summary>
	[Serializable]
	public struct Double4x4
	{
		/// <summary>1行1列</summary>
		public double M11;
		/// <summary>1行2列</summary>
		public double M12;
		/// <summary>1行3列</summary>
		public double M13;
		/// <summary>1行4列</summary>
		public double M14;
		/// <summary>2行1列</summary>
		public double M21;
		/// <summary>2行2列</summary>
		public double M22;
		/// <summary>2行3列</summary>
		public double M23;
		/// <summary>2行4列</summary>
		public double M24;
		/// <summary>3行1列</summary>
		public double M31;
		/// <summary>3行2列</summary>
		public double M32;
		/// <summary>3行3列</summary>
		public double M33;
		/// <summary>3行4列</summary>
		public double M34;
		/// <summary>4行1列</summary>
		public double M41;
		/// <summary>4行2列</summary>
		public double M42;
		/// <summary>4行3列</summary>
		public double M43;
		/// <summary>4行4列</summary>
		public double M44;
	}
}
