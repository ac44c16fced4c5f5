using System;

namespace LWLoader.ObjectFile
{
	/// <summary>
	/// ポリゴンセット情報
	/// </summary>
	[Serializable]
	public sealed class PolygonSetInfo
	{
		/// <summary>
		/// ポリゴンセットタイプ
		/// </summary>
		[FourCC]
		public enum PolygonSetType
		{
			/// <summary>面</summary>
			Face = ('F' << 24) | ('A' << 16) | ('C' << 8) | 'E',
			/// <summary>曲線</summary>
			Curve = ('C' << 24) | ('U' << 16) | ('R' << 8) | 'V',
			/// <summary>パッチ</summary>
			Patch = ('P' << 24) | ('T' << 16) | ('C' << 8) | 'H',
			/// <summary>メタボール</summary>
			MetaBall = ('M' << 24) | ('B' << 16) | ('A' << 8) | 'L',
			/// <summary>ボーン</summary>
			Bone = ('B' << 24) | ('O' << 16) | ('N' << 8) | 'E',
		}
		/// <summary>ポリゴンセットタイプ</summary>
		public PolygonSetType Type;
		/// <summary>ポリゴンリスト</summary>
		public PolygonInfo[] PolygonList;
		/// <summary>ポリゴンタグリスト</summary>
		public PolygonTagInfo[] PolygonTagList;
	}
}
