/*
 * Defines the intermediate X model that the converters fill and the exporters write: frames with
 * keyed motion, meshes made of vertices, and surfaces that group polygons with material colours.
 */
using D3D = Microsoft.DirectX.Direct3D;

namespace LWLoader.XFile
{

internal struct XKeyFrameInfo
{
	public float Time;
	public D3D.ScaleRotateTranslate Motion;
}

internal class XItemInfo
{
	public string Name;
	/// <summary>
	/// Array fields start empty and the matrix starts as identity, so exporters can iterate over,
	/// and write, frames that were never given motion or meshes.
	/// </summary>
	public XKeyFrameInfo[] MotionList = new XKeyFrameInfo[0];
	public Microsoft.DirectX.Matrix FrameTransformMatrix = Microsoft.DirectX.Matrix.Identity;
	public XItemInfo Parent = null;
	public XItemInfo[] Children = new XItemInfo[0];
	public XMeshInfo[] MeshList = new XMeshInfo[0];
}

internal struct XVertexInfo
{
	public Microsoft.DirectX.Vector3 Position;
}

internal class XPolygonInfo
{
	public int[] IndexList;
}


internal class XSurfaceInfo
{
	public XPolygonInfo[] PolygonList = new XPolygonInfo[0];
	public float Specular = 0.0f;
	public D3D.ColorValue DiffuseColor = D3D.ColorValue.FromColor(System.Drawing.Color.White);
	public D3D.ColorValue SpecularColor = D3D.ColorValue.FromColor(System.Drawing.Color.Black);
	public D3D.ColorValue EmissionColor = D3D.ColorValue.FromColor(System.Drawing.Color.Black);
	public D3D.Cull CullMode = D3D.Cull.Clockwise;
}

internal class XMeshInfo
{
	public string Name;
	public XVertexInfo[] Vertices = new XVertexInfo[0];
	public XSurfaceInfo[] SurfaceList = new XSurfaceInfo[0];
}

}
