/*
 * Builds the X frame tree from a scene. Items without a valid parent become children of a
 * synthetic Root. MakeFrame then recurses through child indexes, adding motion keys, a rest
 * transform, an optional pivot frame and any mesh the callback supplies. itemCount is passed by
 * reference through the recursion, so frame names stay unique.
 */
using D3D = Microsoft.DirectX.Direct3D;
using LWS = LWLoader.SceneFile;

namespace LWLoader.XFile
{


internal sealed class SceneConverter : Converter
{
	private readonly LWS.SceneInfo Scene;
	private readonly MeshLoadCallback MeshHandler;
	private readonly XItemInfo Root;

	public SceneConverter(LWS.SceneInfo scene, MeshLoadCallback meshHandler)
	{
		Scene = scene;
		MeshHandler = meshHandler;
		Root = new XItemInfo();
		Root.Name = "Root";

		System.Collections.ArrayList list = new System.Collections.ArrayList();
		int itemCount = 0;
		foreach (LWS.ItemInfo item in Scene.ItemList)
		{
			if (!item.ParentItemIndex.Valid)
			{
				list.Add(MakeFrame(item, ref itemCount));
			}
		}
		Root.Children = (XItemInfo[])list.ToArray(typeof(XItemInfo));
	}

	public XItemInfo Result
	{
		get {return Root;}
	}


	/// <summary>
	/// Frames are named in depth-first order: with two roots where the first has one child, the
	/// first root is Item0, its child Item1 and the second root Item2.
	/// </summary>
	private XItemInfo MakeFrame(LWS.ItemInfo item, ref int itemCount)
	{
		XItemInfo frame = new XItemInfo();
		frame.Name = "Item" + itemCount.ToString();
		++itemCount;
		frame.MotionList = ConvertMotion(item);

		// The rest matrix is the motion sampled at time 0.
		frame.FrameTransformMatrix = ToMatrix(GetMotion(item, 0));

		XItemInfo lastChild = frame;

		// A non-zero pivot adds a child frame offset by the negated pivot. Children and the mesh
		// then hang under that frame instead of the item's own.
		if (System.Math.Abs(item.PivotPosition.X) > double.Epsilon || System.Math.Abs(item.PivotPosition.Y) > double.Epsilon || System.Math.Abs(item.PivotPosition.Z) > double.Epsilon)
		{
			XItemInfo pivot = new XItemInfo();
			pivot.Name = frame.Name + "_Pivot";
			pivot.FrameTransformMatrix = Microsoft.DirectX.Matrix.Translation(-ToVector(item.PivotPosition));
			// Its single key holds unit scale, identity rotation and the same offset, so its
			// animation stays constant.
			XKeyFrameInfo keyFrame = new XKeyFrameInfo();
			keyFrame.Time = 0;
			keyFrame.Motion.Scaling = new Microsoft.DirectX.Vector3(1,1,1);
			keyFrame.Motion.Rotatation = Microsoft.DirectX.Quaternion.Identity;
			keyFrame.Motion.Translatation = -ToVector(item.PivotPosition);
			pivot.MotionList = new XKeyFrameInfo[] {keyFrame};
			frame.Children = new XItemInfo[] {pivot};
			lastChild = pivot;
		}

		lastChild.Children = new XItemInfo[item.Children.Length];
		for (int i = 0; i < item.Children.Length; i++)
		{
			lastChild.Children[i] = MakeFrame(Scene.ItemList[item.Children[i].Index], ref itemCount);
		}

		// A mesh is attached only when a callback is present and returns a mesh; a null result
		// leaves the frame without geometry.
		if(item is LWS.MeshObjectInfo && MeshHandler != null)
		{
			LWS.MeshObjectInfo meshobj = item as LWS.MeshObjectInfo;
			LWLoader.ObjectFile.MeshInfo mesh = MeshHandler(meshobj.FileName.Name);
			if(mesh != null)
			{
				XMeshInfo xmesh = new MeshConverter(mesh, meshobj.LayerNo).Result;
				xmesh.Name = frame.Name + "_Mesh_Layer" + meshobj.LayerNo.ToString();
				lastChild.MeshList = new XMeshInfo[] {xmesh};
			}
		}

		return frame;
	}


}

}
