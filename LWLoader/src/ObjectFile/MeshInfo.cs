using System;

namespace LWLoader.ObjectFile
{
	/// <summary>
	/// メッシュ情報
	/// </summary>
	[Serializable]
	public sealed class MeshInfo
	{
		/// <summary>レイヤリスト</summary>
		public LayerInfo[] LayerList;
		/// <summary>サーフェスリスト</summary>
		public SurfaceInfo[] SurfaceList;
		/// <summary>タグリスト</summary>
		public TagInfo[] TagList;
		/// <summary>エンベロープリスト</summary>
		public IndexedEnvelopeInfo[] EnvelopeList;
		/// <summary>クリップリスト</summary>
		public ClipInfo[] ClipList;
		/// <summary>説明</summary>
		public string Description;
	}
}
