/*
 * Converts one layer of a mesh into the internal X mesh in the constructor. Each point becomes the
 * vertex at the same index, and the polygons of all polygon sets are flattened into one surface
 * with the default material.
 */
using LWO = LWLoader.ObjectFile;

namespace LWLoader.XFile
{


internal sealed class MeshConverter : Converter
{
	private readonly LWO.MeshInfo Mesh;
	private readonly XMeshInfo XMesh;
	private readonly int LayerNo;

	public MeshConverter(LWO.MeshInfo mesh, int layerNo)
	{
		Mesh = mesh;
		LayerNo = layerNo;
		XMesh = new XMeshInfo();

		LWO.LayerInfo layer = Mesh.LayerList[layerNo];
		XVertexInfo[] vertexList = new XVertexInfo[layer.PointList.Length];
		for (int i = 0; i < layer.PointList.Length; i++)
		{
			vertexList[i].Position = ToVector(layer.PointList[i].Position);
		}
		XMesh.Vertices = vertexList;

		System.Collections.ArrayList list = new System.Collections.ArrayList();
		foreach (LWO.PolygonSetInfo polygonSet in layer.PolygonSetList)
		{
			foreach (LWO.PolygonInfo polygon in polygonSet.PolygonList)
			{
				XPolygonInfo xpi = new XPolygonInfo();
				// The point index array is shared by reference, not copied.
				xpi.IndexList = polygon.PointIndexList;
				list.Add(xpi);
			}
		}

		{
			XSurfaceInfo surface = new XSurfaceInfo();
			surface.PolygonList = (XPolygonInfo[])list.ToArray(typeof(XPolygonInfo));
			XMesh.SurfaceList = new XSurfaceInfo[] {surface};
		}
	}

	public XMeshInfo Result
	{
		get {return XMesh;}
	}
}

}
