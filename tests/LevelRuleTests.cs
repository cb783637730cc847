using System.Collections.Generic;
using Localization;
using UnityEngine;
using Xunit;

public class LevelRuleTests : GameTest
{
	[Fact]
	public void New_tiles_match_their_neighbours_edges_or_are_built_with_them()
	{
		PlayerPrefs.SetInt("TutorialCompleted", 1);
		Scenes.BuildGame();
		Main.instance.seasons = new Data.SeasonalDate[0];
		Frames(2);
		OpenWorldProceduralLevel world = Scenes.World;
		FixedTile top = world.tileData[2], middle = world.tileData[5];
		top.connectLeftTheme = MapTheme.None;
		middle.connectLeftTheme = MapTheme.Highway;
		middle.connectFrontTheme = MapTheme.Highway;
		HumanBase.activeHuman.transform.position += Vector3.left * FixedTile.GRID_SIZE;
		Frames(1);
		FixedTile newTop = world.tileData[2], built = world.tileData[5];
		Assert.Same(top, world.tileData[1]);
		Assert.Equal(MapTheme.None, newTop.connectRightTheme);
		Assert.NotEqual("TileTemplate(Clone)", newTop.name);
		Assert.Equal("TileTemplate(Clone)", built.name);
		Assert.Equal(MapTheme.Highway, built.connectRightTheme);
		Assert.Equal(newTop.connectBackTheme, built.connectFrontTheme);
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void Tiles_fill_around_a_runner_spawned_near_its_tiles_corner()
	{
		PlayerPrefs.SetInt("TutorialCompleted", 1);
		Scenes.BuildGame();
		foreach (Map.TileData theme in Field<Map.TileData[]>(Scenes.World, "tileDatas"))
			foreach (ResourceFixedTile tile in theme.ResourceTiles) tile.Get().playerSpawnData[0].transform.localPosition = new Vector3(5, 0, 5);
		Frames(2);
		Assert.Equal(new Vector3(5, 0, 5), HumanBase.activeHuman.transform.position);
		Assert.Equal(9, Field<List<FixedTile>>(Scenes.World, "tiles").Count);
	}

	[Fact]
	public void Language_json_merge_keeps_or_replaces_values_and_missing_keys_show_bracketed()
	{
		JSONObject first = new JSONObject("{\"keys\":[{\"ID\":\"a\",\"Value\":\"A1\"},{\"ID\":\"b\",\"Value\":\"B1\"}]}"),
			second = new JSONObject("{\"keys\":[{\"ID\":\"a\",\"Value\":\"A2\"},{\"ID\":\"c\",\"Value\":\"C2 {0}\"}]}");
		LanguangeData data = ScriptableObject.CreateInstance<LanguangeData>();
		data.parseJson(first, true);
		data.parseJson(second, false);
		var dict = new Dictionary<string, string> { ["a"] = "old", ["b"] = "old" };
		data.init(dict);
		Assert.Equal(new Dictionary<string, string> { ["a"] = "A1", ["b"] = "old", ["c"] = "C2 {0}" }, dict);
		data.parseJson(second, true);
		data.init(dict);
		Assert.Equal("A2", dict["a"]);
		Assert.Equal("C2 x", data.getTranslation(dict, "c", "x"));
		Assert.Equal("[d]", data.getTranslation(dict, "d", "x"));
		Start();
		Assert.Equal("[no_such_key]", LanguangeManager.getTranslation("no_such_key"));
	}
}
