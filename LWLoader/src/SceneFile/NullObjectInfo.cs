using System;

namespace LWLoader.SceneFile
{
	/// <summary>
	/// オブジェクト情報
	/// </summary>
	[Serializable]
	public sealed class NullObjectInfo: ObjectInfo
	{
	}
}
