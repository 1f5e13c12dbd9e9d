using UnityEngine;
using Xunit;

public class J03_Splash : GameTest
{
	[Fact]
	public void J03_SplashScreensFadeInStayFadeOutThenNextSceneLoads()
	{
		SplashScreen[] screens = new SplashScreen[2];
		EngineLoop.RegisterScene("j03_splash", () =>
		{
			SplashManager manager = new GameObject("SplashManager").AddComponent<SplashManager>();
			manager.next_scene = "j03_next";
			manager.fade_duration = 0.5f;
			manager.stay_duration = 1f;
			for (int i = 0; i < screens.Length; i++)
			{
				GameObject go = new GameObject("Splash" + i);
				go.AddComponent<MeshRenderer>();
				screens[i] = go.AddComponent<SplashScreen>();
				go.SetActive(false);
			}
			manager.activation_sequence = screens;
		});
		EngineLoop.RegisterScene("j03_next", () => new GameObject("Next"));
		Application.LoadLevel("j03_splash");
		EngineLoop.Step();

		// The first screen fades in, stays opaque, fades out; the second waits.
		List<float> alphas = new List<float>();
		Material material = screens[0].GetComponent<Renderer>().material;
		while (screens[0] != null && alphas.Count < 200)
		{
			alphas.Add(material.color.a);
			Assert.False(screens[1].gameObject.activeSelf);
			EngineLoop.Step();
		}
		int peak = alphas.IndexOf(alphas.Max());
		Assert.True(alphas.Max() > 0.9f);
		Assert.True(peak >= 10, "fade in over frames");
		Assert.True(alphas.Skip(peak).Count(a => a > 0.9f) >= 25, "stay");
		Assert.True(alphas.Last() < 0.1f, "fade out");
		Assert.True(alphas.Zip(alphas.Skip(1), (a, b) => b >= a - 1e-4f).Take(peak).All(x => x), "alpha rises while fading in");

		// Then the second screen, then the next scene.
		Assert.True(screens[1].gameObject.activeSelf);
		StepUntil(() => EngineLoop.LoadedScene == "j03_next", 200);
		Assert.True(screens[1] == null, "the last screen is gone");
		Assert.Equal(new[] { "j03_splash", "j03_next" }, ScenesLoaded);
	}
}
