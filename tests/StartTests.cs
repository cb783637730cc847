using Data;
using Localization;
using UnityEngine;
using Xunit;

public class StartTests : GameTest
{
	[Fact]
	public void Preloader_loads_the_game_scene_and_Main_starts()
	{
		Scenes.Start();
		Seconds(8);
		Assert.False(Scenes.Preloader);
		Assert.NotNull(Main.activeSkin);
		Assert.Equal("English", LanguangeManager.ActiveLanguange.languange);
		Assert.True(Main.instance.controlScreen.gameObject.activeSelf);
		Assert.Empty(EngineHost.Errors);
	}
}
