using System.Linq;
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
		SceneSetup farm = Field<SceneSetup>(home, "FarmSceneData");
		Gradient colours = Field<Gradient>(home, "buttonsGradient");
		main.InitBaseManagement();
		Assert.True(home.gameObject.activeSelf);
		Assert.Same(AudioManager.instance.baseMusic, AudioManager.instance.bgm.clip);
		Assert.Same(Main.activeSkin, home.characterSkeleton.activeLookData);
		home.VisitSettlement();
		home.VisitGym();
		home.VisitDiner();
		home.VisitFarm();
		Vector3 mark = farm.CameraPosition.position;
		Assert.Equal(mark + Vector3.up * 5, GameCamera.instance.transform.position);
		Frames(15);
		Assert.InRange(GameCamera.instance.transform.position.y, mark.y + 1, mark.y + 4);
		Frames(16);
		Assert.Equal(mark, GameCamera.instance.transform.position);
		Assert.Equal(farm.CharacterPosition.position, home.characterSkeleton.transform.position);
		Assert.Equal(new[] { "FarmProps" }, System.Array.FindAll(Field<GameObject[]>(home, "baseObjects"), o => o.activeSelf).Select(o => o.name));
		Assert.Equal(colours.Evaluate(0), farm.PanelImages[0].color);
		Assert.Equal(colours.Evaluate(1), farm.PanelImages[2].color);
		Assert.NotEqual(farm.PanelImages[0].color, farm.PanelImages[2].color);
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
		GameObject offer = Field<PanelAnimator>(Scenes.Squat, "m_watchVideoAnim").gameObject;
		Assert.True(Field<PanelAnimator>(Scenes.Squat, "m_resultAnim").gameObject.activeSelf && offer.activeSelf);
		Frames(6);
		Assert.Equal(" 5", Field<Text>(Scenes.Squat, "squatRewardText").text);
		Scenes.Squat.ShowVideoAds();
		Frames(10);
		Assert.Equal(" 10", Field<Text>(Scenes.Squat, "squatRewardText").text);
		Assert.False(offer.activeSelf);
		Scenes.Squat.backToMenu();
		Assert.Equal(10, GameData.money);

		EngineHost.KeyUp(KeyCode.Escape);
		Frames(1);
		Assert.True(main.characterSelect.gameObject.activeSelf);
		Assert.False(Scenes.Squat.gameObject.activeInHierarchy);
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
