using System;

namespace LWLoader.ObjectFile
{
	/// <summary>
	/// ポイント情報
	/// </summary>
	[Serializable]
	public struct PointInfo
	{
		/// <summary>位置</summary>
		public Double3 Position;
	}
}
