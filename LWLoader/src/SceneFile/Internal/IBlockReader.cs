using LWLoader.SceneFile.Internal;
using LWLoader.SceneFile;
using LWLoader.ObjectFile.Internal;

namespace LWLoader.SceneFile.Internal
{
	/// <summary>
	/// アイテム情報解析ブロック 抽象クラス
	/// </summary>
	internal interface IBlockReader
	{
		/// <summary>
		/// アイテム情報解析
		/// </summary>
		/// <returns>ブロック情報</returns>
		DataBlock ReadBlock();
	}
}
