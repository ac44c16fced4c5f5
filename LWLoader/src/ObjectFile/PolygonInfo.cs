using System;

namespace LWLoader.ObjectFile
{
	/// <summary>
	/// ポリゴン情報
	/// </summary>
	[Serializable]
	public struct PolygonInfo
	{
		/// <summary>ポリゴンを構成するポイントインデックスリスト</summary>
		public int[] PointIndexList;
		/// <summary>ポリゴンフラグ</summary>
		public int Flag;
	}
}
