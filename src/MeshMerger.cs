/*
 * Merges the meshes of several MeshFilters into one mesh, drawn by a SkinnedMeshRenderer that is
 * added to this GameObject. Regist first sums the sizes of every source mesh. It then copies their
 * vertices, normals, UVs and offset triangle indices into combined arrays, and makes each source
 * transform a bone with an identity bind pose. Every vertex is weighted fully to the bone of the
 * mesh it came from, so each part keeps following its own transform.
 */
using UnityEngine;

public class MeshMerger : MonoBehaviour
{
    public MeshFilter[] meshFilters;
	public Material material;
	
	public void Regist(Component[] comps)
	{
		// 入力用のMeshFilterが入っていない場合は取得
		if(this.meshFilters.Length == 0)
		{
			this.meshFilters = new MeshFilter[comps.Length];
			int i = 0;
			foreach (MeshFilter component in comps)
			{
				this.meshFilters[i++] = component;
			}
		}
		
		// 各MeshFilterのデータを使用して入力用の配列を宣言
		int vertexCount = 0;
		int normalCount = 0;
		int indexCount = 0;
		int uvCount = 0;
		foreach (MeshFilter filter in this.meshFilters)
		{
			vertexCount += filter.mesh.vertices.Length;
			normalCount += filter.mesh.normals.Length;
			indexCount += filter.mesh.triangles.Length;
			uvCount += filter.mesh.uv.Length;
			if (this.material == null)
			{
				// If no material is assigned, the first source renderer's material is used for the
				// whole combined mesh.
				this.material = filter.gameObject.renderer.material;
			}
		}
		
		Vector3[] combinedVertex = new Vector3[vertexCount];
		Vector3[] combinedNormal = new Vector3[normalCount];
		Transform[] bones = new Transform[this.meshFilters.Length];
		Matrix4x4[] bindPoses = new Matrix4x4[this.meshFilters.Length];
		BoneWeight[] weights = new BoneWeight[vertexCount];
		int[] combinedIndex = new int[indexCount];
		Vector2[] combinedUV = new Vector2[uvCount];
		
		// 各MeshFilterのデータをまとめて格納
		int currentVertex = 0;
		int currentNormal = 0;
		int currentIndex = 0;
		int currentUV = 0;
		int currentBone = 0;
		foreach (MeshFilter filter in this.meshFilters)
		{
			// index
			foreach (int index in filter.mesh.triangles)
			{
				// Indices are shifted by the number of vertices already copied, because this
				// mesh's vertex loop runs after this one. With a 4-vertex first mesh, index 0 of
				// the second mesh becomes 4.
				combinedIndex[currentIndex++] = index + currentVertex;
			}

			// ボーン
			bones[currentBone] = filter.transform;
			bindPoses[currentBone] = Matrix4x4.identity;
			// 位置
			foreach (Vector3 vertex in filter.mesh.vertices)
			{
				weights[currentVertex].weight0 = 1.0f;
				weights[currentVertex].boneIndex0 = currentBone;
				combinedVertex[currentVertex++] = vertex;
			}
			// 法線
			foreach (Vector3 normal in filter.mesh.normals)
			{
				combinedNormal[currentNormal++] = normal;
			}
			// UV
			foreach (Vector2 uv in filter.mesh.uv)
			{
				combinedUV[currentUV++] = uv;
			}
			currentBone++;
		}
		
		// 結合したMeshを作成
		Mesh combinedMesh = new Mesh();
		
		combinedMesh.name = this.gameObject.name;
		combinedMesh.vertices = combinedVertex;
		combinedMesh.normals = combinedNormal;
		combinedMesh.boneWeights = weights;
		combinedMesh.uv = combinedUV;
		combinedMesh.triangles = combinedIndex;
		combinedMesh.bindposes = bindPoses;
		
		// とりあえずSkinnedMeshRendererで
		SkinnedMeshRenderer item = this.gameObject.AddComponent(typeof(SkinnedMeshRenderer)) as SkinnedMeshRenderer;
		item.sharedMesh = combinedMesh;
		item.bones = bones;
		
		renderer.material = this.material;
	}
}
