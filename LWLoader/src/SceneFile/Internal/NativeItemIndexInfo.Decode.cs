namespace LWLoader.SceneFile.Internal
{
	internal partial struct NativeItemIndexInfo
	{
		/// <summary>
		/// Decodes a scene item number, written in hex in the file. The leading digit gives the
		/// kind: 1 object, 2 light, 3 camera, and the other seven digits the number within that
		/// kind. A bone is 4BBBOOOO: bone BBB of object OOOO. Any other kind gives an Index that is
		/// not Valid.
		/// </summary>
		public NativeItemIndexInfo(int val)
		{
			int number = val & 0x0FFFFFFF;
			BoneTargetObjectIndex = new ItemIndex(-1);
			switch ((uint)val >> 28)
			{
				case 1:
					Index = new ItemIndex(number, ItemIndex.IndexType.ObjectIndex);
					break;
				case 2:
					Index = new ItemIndex(number, ItemIndex.IndexType.LightIndex);
					break;
				case 3:
					Index = new ItemIndex(number, ItemIndex.IndexType.CameraIndex);
					break;
				case 4:
					Index = new ItemIndex(number >> 16, ItemIndex.IndexType.BoneIndex);
					BoneTargetObjectIndex = new ItemIndex(number & 0xFFFF, ItemIndex.IndexType.ObjectIndex);
					break;
				default:
					Index = new ItemIndex(-1);
					break;
			}
		}
	}
}
