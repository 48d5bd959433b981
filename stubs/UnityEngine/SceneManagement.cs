// Stand-in for UnityEngine.SceneManagement: the scene list and LoadScene. The host builds each scene's
// objects, so a load here only destroys the roots not kept with DontDestroyOnLoad (at the start of the
// next frame, as the engine loads scenes), logs, and raises the stand-in-only event SceneLoadRequested
// for the host to build the new scene, then the engine's sceneLoaded.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode
	{
		Single = 0,
		Additive = 1
	}

	public struct Scene
	{
		internal Scene(string name, int buildIndex)
		{
			this.name = name;
			this.buildIndex = buildIndex;
		}

		public string name { get; private set; }
		public int buildIndex { get; private set; }
	}

	public static class SceneManager
	{
		static Scene s_active = new Scene("Main", 0);

		/// <summary>The scenes of the build, by index (the host may set them).</summary>
		public static string[] BuildScenes { get; set; } = { "Main" };

		/// <summary>Raised after a scene load has destroyed the old scene: the host builds the new one.</summary>
		public static event Action<Scene> SceneLoadRequested;

		public static event Action<Scene, LoadSceneMode> sceneLoaded;

		public static void LoadScene(int sceneBuildIndex)
		{
			string name = sceneBuildIndex >= 0 && sceneBuildIndex < BuildScenes.Length ? BuildScenes[sceneBuildIndex] : "Scene" + sceneBuildIndex;
			Load(new Scene(name, sceneBuildIndex));
		}

		public static void LoadScene(string sceneName)
		{
			Load(new Scene(sceneName, Array.IndexOf(BuildScenes, sceneName)));
		}

		public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode)
		{
			LoadScene(sceneBuildIndex);
		}

		public static void LoadScene(string sceneName, LoadSceneMode mode)
		{
			LoadScene(sceneName);
		}

		static void Load(Scene scene)
		{
			Debug.Log("SceneManager.LoadScene: " + scene.name + " (" + scene.buildIndex + ")");
			Player.NextFrame(() =>
			{
				foreach (GameObject g in GameObject.SceneObjects())
				{
					if (g.transform.parent == null && !g.m_dontDestroyOnLoad)
						Object.Destroy(g);
				}
				s_active = scene;
				Time.LevelLoaded();
				Action<Scene> h = SceneLoadRequested;
				if (h != null)
					h(scene);
				Action<Scene, LoadSceneMode> l = sceneLoaded;
				if (l != null)
					l(scene, LoadSceneMode.Single);
			});
		}
	}
}
