using System;

namespace LWLoader
{
	/// <summary>
	/// ファイル名。
	/// sdk側に合わせてクラスにしてあります。
	/// </summary>
	[Serializable]
	public sealed class FileName
	{
		/// <summary>ファイル名</summary>
		public string Name;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="name">ファイル名</param>
		public FileName(string name)
		{
			// The name is stored as given, with no check. A null or empty name is kept as it is.
			Name = name;
		}
	}
}
