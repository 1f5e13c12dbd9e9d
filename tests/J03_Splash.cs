using UnityEngine;
using Xunit;

public class J03_Splash : GameTest
{
	[Fact]
	public void J03_SplashScreensFadeInStayFadeOutThenNextSceneLoads()
	{
		// The build's first scene, as the start opens it.
		Application.LoadLevel(Scenes.First);
		EngineLoop.Step();
		SplashScreen[] screens = UnityEngine.Object.FindObjectOfType<SplashManager>().activation_sequence;
		Assert.Equal(2, screens.Length);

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

		// Then the second screen, then the loader.
		Assert.True(screens[1].gameObject.activeSelf);
		StepUntil(() => EngineLoop.LoadedScene == Scenes.Loader, 200);
		Assert.True(screens[1] == null, "the last screen is gone");
		Assert.Equal(new[] { Scenes.First, Scenes.Loader }, ScenesLoaded);
	}
}
