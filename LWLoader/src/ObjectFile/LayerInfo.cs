using System;

namespace LWLoader.ObjectFile
{
	/// <summary>
	/// レイヤ情報
	/// </summary>
	[Serializable]
	public sealed class LayerInfo
	{
		/// <summary>
		/// レイヤフラグ
		/// </summary>
		[Flags]
		public enum LayerFlags
		{
			/// <summary>非表示</summary>
			Hidden = 0x01,
		}
		/// <summary>レイヤ番号</summary>
		public int LayerNo;
		/// <summary>親レイヤ番号</summary>
		public int ParentLayerNo;
		/// <summary>レイヤ名</summary>
		public string Name;
		/// <summary>レイヤフラグ</summary>
		public LayerFlags Flags;
		/// <summary>ピボット位置</summary>
		public Double3 Pivot;
		/// <summary>連続頂点マップリスト</summary>
		public ContinuousVMapInfo[] ContinuousVMapList;
		/// <summary>不連続頂点マップリスト</summary>
		public DiscontinuousVMapInfo[] DiscontinuousVMapList;
		/// <summary>ポイントリスト</summary>
		public PointInfo[] PointList;
		/// <summary>ポリゴンセットリスト</summary>
		public PolygonSetInfo[] PolygonSetList;
		/// <summary>バウンディングボックス 最小</summary>
		public Double3 BoundingBoxMin;
		/// <summary>バウンディングボックス 最大</summary>
		public Double3 BoundingBoxMax;
	}
}
