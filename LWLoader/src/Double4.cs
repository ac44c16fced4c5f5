using System;

namespace LWLoader
{
	/// <summary>
	/// 4次元ベクトル
	/// </summary>
	[Serializable]
	public struct Double4
	{
		/// <summary>X成分</summary>
		public double X;
		/// <summary>Y成分</summary>
		public double Y;
		/// <summary>Z成分</summary>
		public double Z;
		/// <summary>W成分</summary>
		public double W;
	}
}
