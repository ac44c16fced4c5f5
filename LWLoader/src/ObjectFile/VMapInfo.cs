using System;

namespace LWLoader.ObjectFile
{
	/// <summary>
	/// 頂点マップ情報
	/// </summary>
	[Serializable]
	public class VMapInfo
	{
		/// <summary>
		/// 頂点マップタイプ
		/// </summary>
		[FourCC]
		public enum VMapType
		{
			/// <summary>選択セット</summary>
			Pick = ('P' << 24) | ('I' << 16) | ('C' << 8) | 'K',
			/// <summary>ウェイト</summary>
			Weight = ('W' << 24) | ('G' << 16) | ('H' << 8) | 'T',
			/// <summary>MetaNURBS頂点ウェイト</summary>
			MetaNURBS_VertexWeights = ('M' << 24) | ('N' << 16) | ('V' << 8) | 'W',
			/// <summary>テクスチャ座標</summary>
			TextureUV = ('T' << 24) | ('X' << 16) | ('U' << 8) | 'V',
			/// <summary>モーフ</summary>
			Morph = ('M' << 24) | ('O' << 16) | ('R' << 8) | 'F',
			/// <summary>絶対モーフ</summary>
			Spot = ('S' << 24) | ('P' << 16) | ('O' << 8) | 'T',
			/// <summary>RGBA情報</summary>
			RGBA = ('R' << 24) | ('G' << 16) | ('B' << 8) | 'A',
			/// <summary>RGB情報</summary>
			RGB = ('R' << 24) | ('G' << 16) | ('B' << 8) | ' ',
		}
		/// <summary>頂点マップタイプ</summary>
		public VMapType Type;
		/// <summary>名前</summary>
		public string Name;
		/// <summary>値の次元数</summary>
		public int Dimension;
	}

	/// <summary>
	/// 連続頂点マップ情報
	/// </summary>
	[Serializable]
	public sealed class ContinuousVMapInfo : VMapInfo
	{
		/// <summary>
		/// ポイントごとの値
		/// </summary>
		[Serializable]
		public struct PointMapInfo
		{
			/// <summary>ポイントインデックス</summary>
			public int PointIndex;
			/// <summary>値</summary>
			public double[] Values;
		}
		/// <summary>ポイントリスト</summary>
		public PointMapInfo[] PointList;
	}

	/// <summary>
	/// 不連続頂点マップ情報
	/// </summary>
	[Serializable]
	public sealed class DiscontinuousVMapInfo : VMapInfo
	{
		/// <summary>
		/// ポリゴン内のポイントごとの値
		/// </summary>
		[Serializable]
		public struct PointMapInfo
		{
			/// <summary>ポイントインデックス</summary>
			public int PointIndex;
			/// <summary>ポリゴンインデックス</summary>
			public int PolygonIndex;
			/// <summary>値</summary>
			public double[] Values;
		}
		/// <summary>ポイントリスト</summary>
		public PointMapInfo[] PointList;
	}
}
