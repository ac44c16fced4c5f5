/*
 * Builds a node in a tree of scene file blocks. Each block keeps its parent, its child blocks and
 * the tokens of its line, and the first token serves as its name.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace LWLoader.SceneFile.Internal
{
	#region DataBlock Class

	internal sealed class DataBlock
	{

		#region DataBlockCollection Class

		/// <summary>
		/// Typed list of child blocks; OnValidate rejects any object whose exact runtime type is
		/// not DataBlock.
		/// </summary>
		public sealed class DataBlockCollection : CollectionBase
		{
			public int Add(DataBlock block)						{ return List.Add(block); }
			public int IndexOf(DataBlock block)					{ return List.IndexOf(block); }
			public void Insert(int index, DataBlock block)		{ List.Insert(index, block); }
			public void Remove(DataBlock block)					{ List.Remove(block); }
			public bool Contains(DataBlock block)				{ return List.Contains(block); }

			protected override void OnValidate(Object block)
			{
				if (block.GetType() != typeof(DataBlock))
				{
					throw new ArgumentException("argument must be of type DataBlock.", "block");
				}
			}
			public DataBlock this[int index]
			{
				get { return (DataBlock)List[index]; }
				set { List[index] = value; }
			}
		}

		#endregion // DataBlockCollection Class


		#region Variables

		public DataBlock Parent;

		public string Name
		{
			// Returns an empty string when Tokens has no elements.
			get { return 0 < this.Tokens.Length ? this.Tokens[0] : string.Empty; }
		}

		public DataBlockCollection Children = new DataBlockCollection();
		public string[] Tokens = null;

		#endregion // Variables
	}
	#endregion // DataBlock Class
}
