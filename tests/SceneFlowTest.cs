/*
 * Steps SceneManager2 and StartManager frame by frame. A load fades in, loads the level behind the
 * full fade and fades back out. A second load during a load is dropped, and so is a second
 * SceneManager2.
 */
using UnityEngine;
using Xunit;

public class SceneFlowTest : GameTest {

	[Fact]
	public void StartManagerLoadsTitleOnTheSecondFrameBehindTheFade(){
		GameObject root = new GameObject("Main");
		SceneManager2 scenes = Fader(root);
		GameObject start = new GameObject("Start");
		start.AddComponent<StartManager>();
		bool built = false;
		Host.RegisterScene("Title", () => built = true);

		Frames(3);
		Assert.InRange(scenes.fadeSprite.alpha, 0.75f, 0.85f);
		Frames(1);
		Assert.Equal(1f, scenes.fadeSprite.alpha);
		// The level loads only on the frame after alpha reaches 1; the start object goes with the
		// old level while root survives.
		Assert.Null(Application.loadedLevelName);
		Frames(1);
		Assert.Equal("Title", Application.loadedLevelName);
		Assert.True(built);
		Assert.True(start == null);
		Assert.True(root != null);
		Frames(6);
		Assert.True(scenes.fadeSprite.alpha <= 0f);
	}

	[Fact]
	public void LoadDuringALoadIsIgnoredAndASecondManagerRemovesItself(){
		SceneManager2 scenes = Fader(new GameObject("Main"));
		bool builtB = false;
		Host.RegisterScene("B", () => builtB = true);
		Frames(1);
		scenes.Load("A");
		scenes.Load("B");
		Frames(12);
		Assert.Equal("A", Application.loadedLevelName);
		Assert.False(builtB);
		scenes.Load("B");
		Frames(12);
		Assert.Equal("B", Application.loadedLevelName);

		GameObject other = new GameObject("Other");
		other.AddComponent<SceneManager2>();
		Frames(1);
		// Only the extra component is removed; its GameObject stays.
		Assert.True(other != null);
		Assert.Null(other.GetComponent<SceneManager2>());
		Assert.Same(scenes, SceneManager2.instance);
	}
}
