using System;
using System.IO;
using System.Text;
using LWLoader.ObjectFile;
using LWLoader.SceneFile;
using LWLoader.XFile;

namespace LWLoader.Example
{
	/// <summary>
	/// Loads an LWO object or an LWS scene and writes it out as a DirectX .x text file.
	/// </summary>
	internal static class Program
	{
		private static int Main(string[] args)
		{
			if (args.Length != 2)
			{
				Console.Error.WriteLine("usage: dotnet run --project example -- INPUT.lwo|INPUT.lws OUTPUT.x");
				return 2;
			}
			string input = args[0];
			string output = args[1];
			try
			{
				Stream x;
				string what;
				using (Stream stream = File.OpenRead(input))
				{
					if (Path.GetExtension(input).Equals(".lws", StringComparison.OrdinalIgnoreCase))
					{
						SceneInfo scene = ManagedLoader.LoadScene(stream, Encoding.UTF8);
						string folder = Path.GetDirectoryName(Path.GetFullPath(input));
						x = Exporter.Export(scene, name => LoadObject(Path.Combine(folder, name)));
						what = "scene with " + scene.ItemList.Length + " items";
					}
					else
					{
						MeshInfo mesh = ManagedLoader.LoadMesh(stream, Encoding.UTF8);
						x = Exporter.Export(mesh, 0);
						what = "layer 0 with " + mesh.LayerList[0].PointList.Length + " points";
					}
				}
				using (Stream file = File.Create(output))
				{
					x.CopyTo(file);
				}
				Console.WriteLine("Wrote " + output + ": " + what + ".");
				return 0;
			}
			catch (Exception e)
			{
				Console.Error.WriteLine(input + ": " + e.Message);
				return 1;
			}
		}

		/// <summary>
		/// The scene's mesh loader: null for a missing file, which the converter allows.
		/// </summary>
		private static MeshInfo LoadObject(string path)
		{
			if (!File.Exists(path))
			{
				return null;
			}
			using (Stream stream = File.OpenRead(path))
			{
				return ManagedLoader.LoadMesh(stream, Encoding.UTF8);
			}
		}
	}
}
