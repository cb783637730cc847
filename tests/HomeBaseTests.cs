using Data;
using UI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class HomeBaseTests : GameTest
{
	/// <summary>One squat as the shared controller plays it: down to the bottom, then up to the top.</summary>
	static void Squat(Animator a, bool down = true)
	{
		if (down)
		{
			EngineHost.EnterState(a, "SquatDown");
			EngineHost.UpdateState(a, 1);
		}
		EngineHost.EnterState(a, "SquatUp");
		EngineHost.UpdateState(a, 1);
	}

	static Animator Player => Scenes.HomeBase.characterSkeleton.animator;
	static Animator Opponent => Field<Animator>(Scenes.Squat, "Opponent");

	static void EndRace()
	{
		Set(Scenes.Squat, "timer", 0.01f);
		Frames(1);
	}

	[Fact]
	public void J11_home_base_scenes_glide_the_camera_and_the_squat_race_pays_a_win()
	{
		Main main = Start();
		BaseManagementScreen home = Scenes.HomeBase;
		Color red = new Color(1, 0, 0), blue = new Color(0, 0, 1);
		SceneSetup farm = Field<SceneSetup>(home, "FarmSceneData");
		farm.CameraPosition.position = new Vector3(0, 3, -10);
		farm.PanelAnims = new PanelAnimator[3];
		for (int i = 0; i < 3; i++)
		{
			farm.PanelAnims[i] = new GameObject("Panel", typeof(Image)).AddComponent<PanelAnimator>();
			farm.PanelAnims[i].transform.SetParent(new GameObject("Button").transform);
		}
		Field<Gradient>(home, "buttonsGradient").SetKeys(new[] { new GradientColorKey(red, 0), new GradientColorKey(blue, 1) }, new[] { new GradientAlphaKey(1, 0) });

		main.InitBaseManagement();
		Assert.True(home.gameObject.activeSelf);
		Assert.Same(AudioManager.instance.baseMusic, AudioManager.instance.bgm.clip);
		Assert.Same(Main.activeSkin, home.characterSkeleton.activeLookData);
		home.VisitSettlement();
		home.VisitGym();
		home.VisitDiner();
		home.VisitFarm();
		Assert.Equal(new Vector3(0, 8, -10), GameCamera.instance.transform.position);
		Frames(15);
		Assert.InRange(GameCamera.instance.transform.position.y, 4, 7);
		Frames(16);
		Assert.Equal(new Vector3(0, 3, -10), GameCamera.instance.transform.position);
		Assert.Equal(red, farm.PanelImages[0].color);
		Assert.Equal(blue, farm.PanelImages[2].color);
		Assert.Equal(0.2f, farm.PanelAnims[0].delay, 4);

		home.StartSquatChallenge();
		Scenes.Squat.GameStart();
		EngineHost.SetTouches(new Touch());
		Frames(1);
		Assert.True(Player.GetBool("squatUp"));
		EngineHost.SetTouches();
		Frames(1);
		Assert.False(Player.GetBool("squatUp"));
		for (int i = 0; i < 16; i++) Squat(Player);
		Squat(Opponent);
		EndRace();
		Assert.Contains(("best_squats", 16L), UM_GameServiceManager.Scores);
		Assert.Equal("You win!", Field<Text>(Scenes.Squat, "rewardResultText").text);
		Frames(6);
		Assert.Equal(" 5", Field<Text>(Scenes.Squat, "squatRewardText").text);
		Scenes.Squat.ShowVideoAds();
		Frames(10);
		Assert.Equal(" 10", Field<Text>(Scenes.Squat, "squatRewardText").text);
		Scenes.Squat.backToMenu();
		Assert.Equal(10, GameData.money);

		EngineHost.KeyUp(KeyCode.Escape);
		Frames(1);
		Assert.True(main.characterSelect.gameObject.activeSelf);
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void Squat_race_counts_only_full_squats_ties_go_to_overtime_and_a_loss_pays_nothing()
	{
		Main main = Start();
		main.InitBaseManagement();
		Scenes.HomeBase.StartSquatChallenge();
		Scenes.Squat.GameStart();
		Squat(Player, down: false);
		Squat(Player);
		Squat(Player, down: false);
		Squat(Opponent);
		Assert.Equal("1", Field<Text>(Scenes.Squat, "playerScoreText").text);
		Assert.Equal("1", Field<Text>(Scenes.Squat, "opponentScoreText").text);

		EndRace();
		Frames(10);
		Assert.True(Field<bool>(Scenes.Squat, "gameStarted"));
		Assert.Equal("0", Field<Text>(Scenes.Squat, "timerText").text);
		Squat(Opponent);
		Frames(1);
		Assert.False(Field<bool>(Scenes.Squat, "gameStarted"));
		Assert.Equal("You lose!", Field<Text>(Scenes.Squat, "rewardResultText").text);
		Assert.Equal(38, Opponent.GetInteger("Animation_int"));
		Squat(Opponent);
		Assert.Equal("2", Field<Text>(Scenes.Squat, "opponentScoreText").text);
		Scenes.Squat.backToMenu();
		Assert.Equal(0, GameData.money);

		Scenes.Squat.GameStart();
		for (int i = 0; i < 15; i++) Squat(Player);
		EndRace();
		Assert.Empty(UM_GameServiceManager.Scores);
		Assert.Equal("You win!", Field<Text>(Scenes.Squat, "rewardResultText").text);
	}
}
