// Stand-in for the game engine's assets and built-in components (UnityEngine): meshes,
// materials, renderers, text, sound, camera and the script attributes. Nothing is drawn or played.
using System;
using System.Linq;

namespace UnityEngine {

	public class Mesh : Object {

		int[] indices = new int[0];

		public Vector3[] vertices { get; set; } = new Vector3[0];
		public Vector3[] normals { get; set; } = new Vector3[0];
		public Vector2[] uv { get; set; } = new Vector2[0];
		public BoneWeight[] boneWeights { get; set; } = new BoneWeight[0];
		public Matrix4x4[] bindposes { get; set; } = new Matrix4x4[0];

		// Like the engine, triangles that index past the vertices are refused.
		public int[] triangles {
			get { return indices; }
			set {
				if(value.Any(i => i < 0 || i >= vertices.Length)){
					Debug.LogError("Mesh.triangles is out of bounds: some indices are past the vertices.");
					return;
				}
				indices = value;
			}
		}
	}

	public class MeshFilter : Component {

		public Mesh mesh;
	}

	public class Material : Object {
	}

	public class Renderer : Component {

		public Material material;
	}

	public class SkinnedMeshRenderer : Renderer {

		public Mesh sharedMesh;
		public Transform[] bones;
	}

	public class TextMesh : Component {

		public string text;
	}

	public class AudioSource : Behaviour {

		public bool isPlaying { get; private set; }

		public void Play(){
			isPlaying = true;
		}
	}

	public class Camera : Behaviour {
	}

	public class HideInInspector : Attribute {
	}

	public class ExecuteInEditMode : Attribute {
	}
}
