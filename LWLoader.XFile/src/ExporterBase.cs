/*
 * Provides the text writer shared by the mesh and scene exporters. Output goes into an in-memory
 * ASCII stream, and indentation is a counter that the bracket helpers raise and lower. Meshes and
 * their material lists are written here in X text form. A subclass supplies SaveImpl; Save runs
 * it, then flushes and rewinds the stream before handing it back.
 */
using System.IO;

namespace LWLoader.XFile
{


internal abstract class ExporterBase
{
	/// <summary>
	/// Save returns this writer's underlying MemoryStream, so the caller reads exactly what was
	/// written through it.
	/// </summary>
	protected readonly StreamWriter _outputStream = new StreamWriter(new System.IO.MemoryStream(), System.Text.Encoding.ASCII);
	/// <summary>
	/// The number of leading spaces on each line; only the bracket helpers change it.
	/// </summary>
	protected int _indentLevel = 0;

	/// <summary>
	/// Normalizes CRLF and lone CR to LF, then writes each resulting line with the current
	/// indentation, so a multi-line block such as the template header is indented line by line.
	/// </summary>
	protected void WriteLine(string msg)
	{
		msg = msg.Replace("\r\n", "\n");
		msg = msg.Replace("\r", "\n");
		string[] lines = msg.Split('\n');

		System.Text.StringBuilder indents = new System.Text.StringBuilder();
		if (_indentLevel > 0)
		{
			indents.Insert(0, " ", _indentLevel);
		}

		string indentString = indents.ToString();
		foreach (string s in lines)
		{
			_outputStream.WriteLine(indentString + s);
		}
	}

    protected void WriteLineOpenBracket(string msg)
    {
        WriteLine(msg);
        _indentLevel++;
    }

    /// <summary>
    /// Decrements before writing so the closing brace lines up with its opening line. Open and
    /// close calls must pair up, or every later line shifts.
    /// </summary>
    protected void WriteLineCloseBracket(string msg)
    {
        _indentLevel--;
        WriteLine(msg);
    }

	/// <summary>
	/// Writes one element per line, ending each element but the last with a comma and the last with
	/// a semicolon; a, b, c become "a,", "b,", "c;". Every element must be a string, and an empty
	/// collection writes nothing.
	/// </summary>
	protected void WriteLineArray(System.Collections.ICollection array)
	{
		int i = 0;
		int last = array.Count - 1;
		foreach (string key in array)
		{
			this.WriteLine(key + ((i < last) ? "," : ";"));
			++i;
		}
	}

	#region Mesh

	protected void SaveMesh(XMeshInfo mesh)
	{
		string header = "Mesh " + mesh.Name + " {";
		string footer = "}";
		this.WriteLineOpenBracket(header);
		// The vertex count comes first, then each position as three exponent-formatted floats in
		// the invariant culture, which keeps the decimal point a dot.
		this.WriteLine(mesh.Vertices.Length.ToString() + ";");
		{
			System.Collections.ArrayList verticesList = new System.Collections.ArrayList();
			for (int i = 0; i < mesh.Vertices.Length; i++)
			{
				XVertexInfo v = mesh.Vertices[i];
				string fmt = System.String.Format(System.Globalization.CultureInfo.InvariantCulture, "{0:e};{1:e};{2:e};", v.Position.X, v.Position.Y, v.Position.Z);
				verticesList.Add(fmt);
			}
			this.WriteLineArray(verticesList);
		}
		// Only polygons with more than two indices count as faces, so points and lines are
		// dropped. SaveMaterialList applies the same filter, so both counts agree.
		int numPrimitives = 0;
		foreach (XSurfaceInfo s in mesh.SurfaceList)
		{
			foreach (XPolygonInfo p in s.PolygonList)
			{
				if (p.IndexList.Length > 2)
				{
					++numPrimitives;
				}
			}
		}
		this.WriteLine(numPrimitives.ToString() + ";");
		{
			System.Collections.ArrayList faceList = new System.Collections.ArrayList();
			foreach (XSurfaceInfo s in mesh.SurfaceList)
			{
				foreach (XPolygonInfo p in s.PolygonList)
				{
					if (p.IndexList.Length > 2)
					{
						// Each face becomes its index count followed by its indices; a triangle 4,
						// 5, 6 gives "3;4,5,6;".
						System.Text.StringBuilder formattedStr = new System.Text.StringBuilder();
						formattedStr.Append(p.IndexList.Length.ToString());
						formattedStr.Append(';');
						for (int i = 0; i < p.IndexList.Length - 1; i++)
						{
							formattedStr.Append(p.IndexList[i]);
							formattedStr.Append(',');
						}
						if (p.IndexList.Length > 0)
						{
							formattedStr.Append(p.IndexList[p.IndexList.Length - 1]);
							formattedStr.Append(';');
						}
						faceList.Add(formattedStr.ToString());
					}
				}
			}
			this.WriteLineArray(faceList);
		}
		// The material list is nested inside the Mesh block, before its closing brace.
		this.SaveMaterialList(mesh, numPrimitives);
		this.WriteLineCloseBracket(footer);
	}

	private void SaveMaterialList(XMeshInfo mesh, int numPrimitives)
	{
		string header = "MeshMaterialList {";
		string footer = "}";
		this.WriteLineOpenBracket(header);
		// There is one material per surface, in SurfaceList order.
		int numMaterials = mesh.SurfaceList.Length;
		this.WriteLine(numMaterials.ToString() + ";");
		this.WriteLine(numPrimitives.ToString() + ";");
		{
			// For each kept face, in the same order as the face list, records the index of the
			// surface it came from; surfaces with 2 and 1 faces give 0, 0, 1.
			System.Collections.ArrayList faceIndex = new System.Collections.ArrayList();
			for (int i = 0; i < mesh.SurfaceList.Length; i++)
			{
				XSurfaceInfo surface = mesh.SurfaceList[i];
				for (int j = 0; j < surface.PolygonList.Length; j++)
				{
					if (surface.PolygonList[j].IndexList.Length > 2)
					{
						faceIndex.Add(i.ToString());
					}
				}
			}
			this.WriteLineArray(faceIndex);
		}
		foreach (XSurfaceInfo surface in mesh.SurfaceList)
		{
			this.SaveMeshMaterial(surface);
		}
		this.WriteLineCloseBracket(footer);
	}

	private void SaveMeshMaterial(XSurfaceInfo surface)
	{
		string header = "Material {";
		string footer = "}";
		this.WriteLineOpenBracket(header);
		// Writes diffuse RGBA, specular power, specular RGB and emissive RGB, closing each colour
		// group with ";;".
		this.WriteLine(System.String.Format(System.Globalization.CultureInfo.InvariantCulture, "{0:e};{1:e};{2:e};{3:e};;", surface.DiffuseColor.Red, surface.DiffuseColor.Green, surface.DiffuseColor.Blue, surface.DiffuseColor.Alpha));
		this.WriteLine(System.String.Format(System.Globalization.CultureInfo.InvariantCulture, "{0:e};", surface.Specular));
		this.WriteLine(System.String.Format(System.Globalization.CultureInfo.InvariantCulture, "{0:e};{1:e};{2:e};;", surface.SpecularColor.Red, surface.SpecularColor.Green, surface.SpecularColor.Blue));
		this.WriteLine(System.String.Format(System.Globalization.CultureInfo.InvariantCulture, "{0:e};{1:e};{2:e};;", surface.EmissionColor.Red, surface.EmissionColor.Green, surface.EmissionColor.Blue));
		this.WriteLineCloseBracket(footer);
	}
	#endregion

	/// <summary>
	/// Runs the subclass output, flushes the writer so buffered text reaches the MemoryStream, then
	/// seeks to the start so the caller reads from the beginning.
	/// </summary>
	public System.IO.Stream Save()
	{
		this.SaveImpl();
		_outputStream.Flush();
		_outputStream.BaseStream.Seek(0, System.IO.SeekOrigin.Begin);
		return _outputStream.BaseStream;
	}

	protected abstract void SaveImpl();
}

}
