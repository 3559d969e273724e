/*
 * Covers several small components, each driven directly or across a few frames. MeshMerger
 * combines meshes into one skinned mesh. The scalable UI root follows the screen height. InputName
 * mirrors a label into a text mesh. Utility chooses a device id from several sources and passes
 * device values through. The Wednesday stage table is read as pairs. CallMethod delivers a string
 * to a named method.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using UserData = Cross.Android.UserData;

public class ComponentsTest : GameTest {

	/// <summary>
	/// Take is private, so a successful call shows that CallMethod reaches non-public methods.
	/// </summary>
	class Receiver : MonoBehaviour {
		public string got;
		void Take(string value){ got = value; }
	}

	/// <summary>
	/// The vertex, normal and uv values encode the index and the vertex count. This makes the order
	/// of the merged arrays visible in the asserts.
	/// </summary>
	static MeshFilter Part(string name, int count, int[] triangle){
		GameObject part = new GameObject(name);
		part.AddComponent<Renderer>().material = new Material();
		MeshFilter filter = part.AddComponent<MeshFilter>();
		filter.mesh = new Mesh{
			vertices = Enumerable.Range(0, count).Select(i => new Vector3(i, count, 0)).ToArray(),
			normals = Enumerable.Range(0, count).Select(i => new Vector3(0, 0, count)).ToArray(),
			uv = Enumerable.Range(0, count).Select(i => new Vector2(i, count)).ToArray(),
		};
		filter.mesh.triangles = triangle;
		return filter;
	}

	[Fact]
	public void MeshMergerSkinsEveryFilterOntoItsOwnBone(){
		// A has 3 vertices and B has 4, so the merged mesh holds 7.
		MeshFilter a = Part("A", 3, new[]{ 0, 1, 2 }), b = Part("B", 4, new[]{ 0, 2, 3 });
		MeshMerger merger = new GameObject("Merged").AddComponent<MeshMerger>();
		merger.Regist(new Component[]{ a, b });
		SkinnedMeshRenderer skin = merger.GetComponent<SkinnedMeshRenderer>();
		Mesh mesh = skin.sharedMesh;
		Assert.Equal(a.mesh.vertices.Concat(b.mesh.vertices), mesh.vertices);
		Assert.Equal(a.mesh.normals.Concat(b.mesh.normals), mesh.normals);
		Assert.Equal(a.mesh.uv.Concat(b.mesh.uv), mesh.uv);
		// B's triangle {0,2,3} is shifted by A's 3 vertices, which gives {3,5,6}.
		Assert.Equal(new[]{ 0, 1, 2, 3, 5, 6 }, mesh.triangles);
		// Each vertex gets the bone of its own part, at full weight: 3 vertices on bone 0 and 4 on
		// bone 1.
		Assert.Equal(new[]{ 0, 0, 0, 1, 1, 1, 1 }, mesh.boneWeights.Select(w => w.boneIndex0));
		Assert.All(mesh.boneWeights, w => Assert.Equal(1f, w.weight0));
		Assert.Equal(new[]{ Matrix4x4.identity, Matrix4x4.identity }, mesh.bindposes);
		Assert.Equal(new[]{ a.transform, b.transform }, skin.bones);
		// The skinned renderer takes the first part's material instance itself, not a copy.
		Assert.Same(a.renderer.material, skin.material);
	}

	[Fact]
	public void ScalableUIRootStretchesTheHeightOnlyForATallerScreen(){
		GameObject root = new GameObject("UI");
		UIRoot uiRoot = root.AddComponent<UIRoot>();
		root.AddComponent<NGUIUtilScalableUIRoot>();
		// A height of 1000 must become manualHeight 1000, with automatic scaling off and the
		// limits opened to 1 and int.MaxValue.
		Screen.height = 1000;
		Frames(1);
		Assert.Equal(1000, uiRoot.manualHeight);
		Assert.False(uiRoot.automatic);
		Assert.Equal(1, uiRoot.minimumHeight);
		Assert.Equal(int.MaxValue, uiRoot.maximumHeight);
		Screen.width = 600;
		Screen.height = 800;
		Frames(1);
		Assert.Equal(800, uiRoot.manualHeight);
	}

	[Fact]
	public void InputNameCopiesTheLabelEachFrame(){
		InputName input = new GameObject("Name").AddComponent<InputName>();
		input.textMesh = input.gameObject.AddComponent<TextMesh>();
		input.uiLabel = Child<UILabel>(input.gameObject, "Label");
		// The text mesh picks up each new label text after one frame.
		input.uiLabel.text = "Taro";
		Frames(1);
		Assert.Equal("Taro", input.textMesh.text);
		input.uiLabel.text = "Jiro";
		Frames(1);
		Assert.Equal("Jiro", input.textMesh.text);
	}

	[Fact]
	public void UtilityFallsBackFromDeviceIdToMacToTheSavedIdAndPassesDeviceValues(){
		UserData.DeviceId = "id-1";
		UserData.MacAddress = "AABB";
		Assert.Equal("id-1", Utility.DeviceId);
		UserData.DeviceId = "";
		Assert.Equal("AABB", Utility.DeviceId);
		UserData.MacAddress = null;
		Assert.Equal("", Utility.DeviceId);
		Utility.DeviceId = "saved-1";
		Assert.Equal("saved-1", Utility.DeviceId);
		// Setting the id writes it into PlayerPrefs.json under the persistent data path.
		Assert.Contains("saved-1", File.ReadAllText(Path.Combine(Application.persistentDataPath, "PlayerPrefs.json")));

		// Japanese is true for JP in any letter case and false for US.
		foreach(string code in new[]{ "JP", "jp", "Jp", "US" }){
			UserData.CountryCode = code;
			Assert.Equal(code != "US", Utility.Japanese);
		}
		UserData.DeviceModel = "Model-X";
		UserData.AdvertisingId = "ad-1";
		UserData.CountryCodeSim = "FR";
		UserData.CountryCodeSimOrLanguage = "DE";
		UserData.VersionCode = 12;
		UserData.VersionName = "1.2";
		// CountryCode is still "US", left over from the last loop pass.
		Assert.Equal(new object[]{ "Model-X", "ad-1", "US", "FR", "DE", 12, "1.2" },
			new object[]{ Utility.DeviceModel, Utility.AdvertisingId, Utility.CountryCode, Utility.CountryCodeSim, Utility.CountryCodeSimOrLanguage, Utility.VersionCode, Utility.VersionName });
	}

	[Fact]
	public void WednesdayEventStageDataReadsAStagesPair(){
		string[] data = WednesdayEventStageData.data;
		Assert.Equal("21", WednesdayEventStageData.Get(0, WednesdayEventStageData.DataOffset.TouchTotal));
		Assert.StartsWith("--+03e30+", WednesdayEventStageData.Get(0, WednesdayEventStageData.DataOffset.Blocks));
		Assert.Equal(data[3], WednesdayEventStageData.Get(1, WednesdayEventStageData.DataOffset.Blocks));
		Assert.Equal(data.Length / 2, WednesdayEventStageData.stageTotal);
		Assert.Throws<IndexOutOfRangeException>(() => WednesdayEventStageData.Get(WednesdayEventStageData.stageTotal, WednesdayEventStageData.DataOffset.TouchTotal));
	}

	[Fact]
	public void CallMethodSendsItsStringAndIgnoresAMissingMethodOrTarget(){
		Receiver receiver = new GameObject("Target").AddComponent<Receiver>();
		new CallMethod(receiver.gameObject, "Take", "hello").Send();
		Assert.Equal("hello", receiver.got);
		// A missing method or a null target does nothing and throws nothing, so got keeps "hello".
		new CallMethod(receiver.gameObject, "Missing", "x").Send();
		new CallMethod(null, "Take", "x").Send();
		Assert.Equal("hello", receiver.got);
	}
}
