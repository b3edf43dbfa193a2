using System.Linq;
using UnityEngine;
using Xunit;

public class MissionTests : GameTest
{
	static Mission.GameObjective Objective(Mission.GameObjective.ObjectiveType type, int amount)
	{
		return new Mission.GameObjective(type, amount, Data.VehicleId.None, Data.LevelId.None, Zombie.ZombieType.None, PickableItem.ItemType.None, Data.Id.None, false, amount);
	}

	[Fact]
	public void J26_MissionIsGeneratedTrackedRewardedAndSkipped()
	{
		// In the regular game a run ends on the mission sequence.
		ArenaScene s = ArenaScene.AfterGarage(a =>
		{
			a.minionPrefab.GetComponent<Zombie>().scoreValue = 0;
			Scene.Add<MissionManager>("Missions").costManager = Scene.Add<CostManager>("Missions");
		});
		Host.Step(0.02f);
		Mission generated = MissionManager.CreateNewMission();
		Assert.Equal(3, generated.objectives.Select(o => o.type).Distinct().Count());

		// Two kills and the second wave: all three objectives are met in the run.
		Mission mission = new Mission();
		mission.objectives.Add(Objective(Mission.GameObjective.ObjectiveType.Killing, 2));
		mission.objectives.Add(Objective(Mission.GameObjective.ObjectiveType.ReachWave, 2));
		mission.objectives.Add(Objective(Mission.GameObjective.ObjectiveType.Killing, 1));
		Blackboard.Instance.Mission = mission;
		Host.Run(2f);
		s.KillAll();
		Host.Run(1f);
		Assert.True(mission.AllObjectivesRulesAcomplished(true));

		MissionProgressMenu menu = s.hud.statsMenu.GetComponentsInChildren<MissionProgressMenu>(true)[0];
		// The car dies in the next wave and the revive is declined.
		Host.Run(7.5f);
		s.vehicle.GetComponent<DriverDamageable>().DoDamage(10000, Vector3.zero, true, true);
		Host.Run(3.5f);
		Scene.Press(s.hud.reviveMenu.cancelButton);
		Host.Run(16f);
		Assert.Equal(MissionProgressMenu.States.Waitting, menu.state);
		Assert.Equal("250", menu.rewardAmountComplete.text);

		// A watched video adds the shown reward less 25.
		int coins = Blackboard.Instance.GetCoinsCount();
		Scene.Press(menu.DuplicarMision);
		Host.Run(0.1f);
		Assert.Equal(coins + 225, Blackboard.Instance.GetCoinsCount());
		coins = Blackboard.Instance.GetCoinsCount();
		Scene.Press(menu.ContinueGameOver);
		Host.Run(4f);
		Assert.Equal(1, Blackboard.Instance.GetNumberMissionsAcomplished());
		Assert.Equal(coins + Blackboard.Instance.Mission.Reward(), Blackboard.Instance.GetCoinsCount());
		Assert.Equal(20f, GameCenterBinding.achievements[Blackboard.ACHIEVEMENT_COMPLETE_5_MISSIONS]);
		Assert.NotSame(mission, Blackboard.Instance.Mission);

		// A skip costs 60 coins after one mission and is offered only while they can be paid.
		Assert.True(menu.newMissionButton.Enable);
		Blackboard.Instance.DecreaseCoinsCount(Blackboard.Instance.GetCoinsCount() - 70);
		Mission next = Blackboard.Instance.Mission;
		Scene.Press(menu.newMissionButton);
		Host.Run(4f);
		Assert.Equal(10, Blackboard.Instance.GetCoinsCount());
		Assert.NotSame(next, Blackboard.Instance.Mission);
		Assert.False(menu.newMissionButton.Enable);
		Scene.Press(menu.newMissionButton);
		Assert.Equal(10, Blackboard.Instance.GetCoinsCount());
	}
}
