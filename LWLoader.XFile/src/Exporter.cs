/*
 * Public entry points for X text output: a mesh layer or a whole scene is first converted into the
 * internal X model, then written by the matching exporter, and the text comes back as a rewound
 * stream.
 */
using System.IO;
using LWO = LWLoader.ObjectFile;
using LWS = LWLoader.SceneFile;

namespace LWLoader.XFile
{

/// <summary>
/// メッシュのロードの際に使うコールバック
/// </summary>
public delegate LWLoader.ObjectFile.MeshInfo MeshLoadCallback(string objectFileName);


/// <summary>
/// X形式のモデルをエクスポートします
/// </summary>
public sealed class Exporter
{
	/// <summary>
	/// メッシュをエクスポートします
	/// </summary>
	public static System.IO.Stream Export(LWO.MeshInfo mesh, int layerNo)
	{
		return new MeshExporter(new MeshConverter(mesh, layerNo).Result).Save();
	}

	/// <summary>
	/// シーンをエクスポートします
	/// </summary>
	public static Stream Export(LWS.SceneInfo scene, MeshLoadCallback meshLoader)
	{
		return new SceneExporter(new SceneConverter(scene, meshLoader).Result).Save();
	}

}

}
