using System;

namespace LWLoader
{
	/// <summary>
	/// 読み込みが未実装のメンバを示す属性
	/// </summary>
	[AttributeUsage(AttributeTargets.All)]
	public sealed class NotImplementedAttribute : Attribute
	{
		/// <summary>説明</summary>
		public readonly string Message;
		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="message">説明</param>
		public NotImplementedAttribute(string message)
		{
			Message = message;
		}
	}
}
