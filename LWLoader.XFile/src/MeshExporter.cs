/*
 * Writes the X text header followed by one mesh and its materials.
 */
namespace LWLoader.XFile
{


internal sealed class MeshExporter : ExporterBase
{
	private readonly XMeshInfo _mesh;

	public MeshExporter(XMeshInfo mesh)
	{
		this._mesh = mesh;
	}

	protected override void SaveImpl()
	{
		this.WriteLine("xof 0303txt 0032");
		this.SaveMesh(_mesh);
	}
}

}
