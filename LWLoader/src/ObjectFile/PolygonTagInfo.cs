/*
 * Records which polygons carry which tags for one kind of polygon tag. The tag kind is a
 * four-character code packed into an int, with the first character in the top byte: Surface is
 * 'S'<<24 | 'U'<<16 | 'R'<<8 | 'F'. RGB uses a space as its fourth character, and TextureUV and
 * RGBA share their codes with VMapInfo.VMapType.
 */
using System;

namespace LWLoader.ObjectFile
{
	/// <summary>
	/// ポリゴンタグ情報
	/// </summary>
	[Serializable]
	public struct PolygonTagInfo
	{
		/// <summary>
		/// ポリゴンタグタイプ
		/// </summary>
		[FourCC]
		public enum PolygonTagType
		{
			/// <summary>Part</summary>
			Part = ('P' << 24) | ('A' << 16) | ('R' << 8) | 'T',
			/// <summary>スムージンググループ</summary>
			SmoothingGroup = ('S' << 24) | ('M' << 16) | ('G' << 8) | 'P',
			/// <summary>サーフェス名</summary>
			Surface = ('S' << 24) | ('U' << 16) | ('R' << 8) | 'F',
			/// <summary>ボーン</summary>
			BoneName = ('B' << 24) | ('O' << 16) | ('N' << 8) | 'E',
			/// <summary>ボーンウェイト</summary>
			BoneWeightMap = ('B' << 24) | ('N' << 16) | ('W' << 8) | 'T',
			/// <summary>Bank up</summary>
			BankUp = ('B' << 24) | ('N' << 16) | ('U' << 8) | 'P',
			/// <summary>RGBA情報</summary>
			RGBA = ('R' << 24) | ('G' << 16) | ('B' << 8) | 'A',
			/// <summary>RGB情報</summary>
			RGB = ('R' << 24) | ('G' << 16) | ('B' << 8) | ' ',
			/// <summary>テクスチャ座標</summary>
			TextureUV = ('T' << 24) | ('X' << 16) | ('U' << 8) | 'V',
		}
		/// <summary>
		/// ポリゴンタグマップ情報
		/// </summary>
		[Serializable]
		public struct PolygonTagMapInfo
		{
			/// <summary>ポリゴンインデックス</summary>
			public int PolygonIndex;
			/// <summary>タグインデックス</summary>
			public int TagIndex;
		}

		/// <summary>ポリゴンタグタイプ</summary>
		public PolygonTagType Type;
		/// <summary>
		/// Each entry pairs one polygon, by PolygonIndex, with one tag, by TagIndex, both read
		/// under this struct's Type.
		/// </summary>
		public PolygonTagMapInfo[] PolygonTagMapList;
	}
}
