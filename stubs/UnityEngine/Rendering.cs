// Part of the Unity engine stand-in: renderers, materials, shaders, gizmos (nothing is drawn; values are kept).
namespace UnityEngine
{
	public class Shader : Object
	{
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class Material : Object
	{
		public Shader shader;
		public Color color = Color.white;
		public Texture mainTexture;
		// The renderer whose .material this is (Unity makes one per renderer on first read).
		internal Renderer owner;

		public Material(Shader shader) { this.shader = shader; }
	}

	public class Renderer : Component
	{
		public Material sharedMaterial;

		public Material material
		{
			get
			{
				if (sharedMaterial == null) sharedMaterial = new Material(Shader.Find("Standard")) { owner = this };
				if (sharedMaterial.owner != this) { sharedMaterial = (Material)sharedMaterial.clone(); sharedMaterial.owner = this; }
				return sharedMaterial;
			}
		}
	}

	public class MeshRenderer : Renderer { }

	public class LineRenderer : Renderer
	{
		public Vector3[] positions = new Vector3[2];
		public void SetPosition(int index, Vector3 position) { positions[index] = position; }
	}

	public class LensFlare : Behaviour { }

	public class Cubemap : Texture { }

	public static class Gizmos
	{
		public static Color color;
		public static void DrawCube(Vector3 center, Vector3 size) { }
		public static void DrawIcon(Vector3 center, string name, bool allowScaling) { }
	}
}
