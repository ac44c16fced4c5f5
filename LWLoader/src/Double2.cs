using System;

namespace LWLoader
{
	/// <summary>
	/// 2次元ベクトル
	/// </summary>
	[Serializable]
	public struct Double2
	{
		/// <summary>X成分</summary>
		public double X;
		/// <summary>Y成分</summary>
		public double Y;
	}
}
