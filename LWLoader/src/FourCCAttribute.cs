using System;

namespace LWLoader
{
	/// <summary>
	/// 値がFourCCのValueである列挙型を示す属性
	/// </summary>
	[AttributeUsage(AttributeTargets.Enum)]
	public sealed class FourCCAttribute : Attribute
	{
	}
}
