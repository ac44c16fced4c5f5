using System;

namespace LWLoader
{
	/// <summary>
	/// 3次元ベクトル
	/// </summary>
	[Serializable]
	public struct Double3
	{
		/// <summary>X成分</summary>
		public double X;
		/// <summary>Y成分</summary>
		public double Y;
		/// <summary>Z成分</summary>
		public double Z;
		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="x">X成分</param>
		/// <param name="y">Y成分</param>
		/// <param name="z">Z成分</param>
		public Double3(double x, double y, double z)
		{
			X = x;
			Y = y;
			Z = z;
		}
		/// <summary>
		/// スカラー倍 (各成分に掛ける)
		/// </summary>
		/// <param name="scale">倍率</param>
		/// <param name="v">ベクトル</param>
		/// <returns>結果</returns>
		public static Double3 operator *(double scale, Double3 v)
		{
			return new Double3(scale * v.X, scale * v.Y, scale * v.Z);
		}
	}
}
