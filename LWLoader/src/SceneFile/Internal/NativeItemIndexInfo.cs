/*
 * Holds two read-only item indexes: the item's own and its bone target object.
 */
using System;

namespace LWLoader.SceneFile.Internal
{
	internal partial struct NativeItemIndexInfo
	{
		readonly public ItemIndex Index;
		readonly public ItemIndex BoneTargetObjectIndex;

		public NativeItemIndexInfo(uint val)
			: this((int)val) {}
	}
}
