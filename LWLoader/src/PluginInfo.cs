namespace LWLoader
{
	/// <summary>
	/// サーバー名とデータ情報を保持するクラス
	/// </summary>
	[System.Serializable]
	public sealed class PluginInfo
	{
		/// <summary>サーバ名</summary>
		public string ServerName;
		/// <summary>使用状況を確認するフラグ</summary>
		public ushort Flags;
		/// <summary>使用されているエフェクトのデータ</summary>
		public byte[] Data;
	}
}
