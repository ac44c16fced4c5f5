using System;

namespace LWLoader.SceneFile
{
	/// <summary>
	/// メッシュ情報
	/// </summary>
	[Serializable]
	public sealed class MeshObjectInfo : ObjectInfo
	{
		/// <summary>メッシュファイル名</summary>
		/// <remarks>LWOインポートで使用する</remarks>
		public FileName FileName;
		/// <summary>レイヤ番号</summary>
		public int LayerNo;
	}
}
