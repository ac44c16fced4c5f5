using System;

namespace LWLoader.ObjectFile
{
	/// <summary>
	/// タグ情報
	/// </summary>
	[Serializable]
	public struct TagInfo
	{
		/// <summary>名前</summary>
		public string Name;
	}
}
