using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The training map as the player reaches it from the Menu: a target per element, then bots; and the first-start screen.</summary>
public class TrainingTests
{
	const string Screen = "UIRootArea/FirstStartScreen";

	/// <summary>A fresh start in the Menu, then the mode window's Training.</summary>
	static Session Start()
	{
		var s = new Session();
		s.Run("frames 40", "click UIRoot/MainWnd/ModeWndButton", "click UIRoot/ModeWnd/TrainingBtn", "frames 2");
		return s;
	}

	static CarTraining Target { get { GameObject t = GameObject.Find("Target(Clone)"); return t ? t.GetComponent<CarTraining>() : null; } }
	static string Message { get { return Host.Find("UIRootArea/TrainingMessage/Label").GetComponent<UILabel>().text; } }
	static Car Bot { get { return Object.FindObjectsOfType<Car>().FirstOrDefault(c => c.isBot); } }

	/// <summary>A hit of the player's weapon on a car, as the weapons send it: OnGunHit2 with the damage, element and the player's view.</summary>
	static void Hit(Car car, Elements element, float damage = 10f)
	{
		car.PhotonView.RPC("OnGunHit2", PhotonTargets.All, damage, (int)element, Car.LocalPlayer.PhotonView.viewID, (int)ClassWeapons.SpecWeapon, string.Empty);
	}

	/// <summary>Takes the target down as the player does: over the pickup that is shown (set down ahead), then, with the target held still ahead, the fire button until it falls.</summary>
	static void ShootDown(Session s, CarTraining target)
	{
		Car me = Car.LocalPlayer;
		s.Pick(Host.Find("TrainingPickups").GetComponentInChildren<PickupWeapon>());
		s.Run("wait 1");
		target.GetComponent<TargetMover>().needMove = false;
		target.transform.position = me.transform.position + me.transform.forward * 15f;
		s.Run("wait 0.6", "press " + Arms.Fire);
		s.Until(() => !target.GetComponent<Collider>().enabled);
		s.Run("release " + Arms.Fire);
	}

	/// <summary>Takes each target down as it comes, until the bot comes.</summary>
	static Car ToTheBot(Session s)
	{
		s.Until(() =>
		{
			CarTraining target = Target;
			if (target != null && target.GetComponent<Collider>().enabled) ShootDown(s, target);
			return Bot != null;
		});
		return Bot;
	}

	[Fact]
	public void TrainingStartsFromTheMenuAndTheFirstTargetComesWithItsMessageAndPickupAndMoves()
	{
		using (Session s = Start())
		{
			Assert.Equal("Tutorial", Application.loadedLevelName);
			Assert.NotNull(Car.LocalPlayer);
			Assert.Null(Target);
			s.Until(() => Target != null);
			Assert.Equal((int)Elements.Ether, Target.elementTarget);
			Assert.Equal("Hit the target with an Ether weapon", Message);
			Assert.Equal(new[] { "Ether" }, Host.Find("TrainingPickups").GetComponentsInChildren<PickupWeapon>().Select(p => p.name));
			Assert.Equal(TypeSpecWeapon.laser, Host.Find("TrainingPickups/Ether").GetComponent<PickupWeapon>().typeSpecWeapon);
			Vector3 at = Target.transform.position;
			s.Run("wait 0.5");
			Assert.Equal(2.5f, Vector3.Distance(at, Target.transform.position), 1);
		}
	}

	[Fact]
	public void OnlyAHitOfTheTargetsElementCountsItsPickupsWeaponTakesItDownAndTheNextElementsTargetFollows()
	{
		using (Session s = Start())
		{
			s.Until(() => Target != null);
			CarTraining target = Target;
			Hit(target, Elements.Physical);
			Assert.Equal(0, target.countHit);
			ShootDown(s, target);
			Assert.Equal(new[] { "Target hit", "The target was destroyed" }, Battle.Feed.Where(t => t.Contains("arget")));
			Assert.Equal(1, Car.LocalPlayer.KillCount);
			Assert.True(target.GetComponentInChildren<Animator>().GetBool("bDownTarget"));
			Assert.False(target.GetComponent<Collider>().enabled);
			s.Until(() => target.gameObject.activeSelf && target.GetComponent<Collider>().enabled, "frames 5");
			Assert.Equal((int)Elements.Acid, target.elementTarget);
			Assert.Equal(0, target.countHit);
			Assert.Equal("Hit the target with an Acid weapon", Message);
			Assert.Equal(new[] { "Acid" }, Host.Find("TrainingPickups").GetComponentsInChildren<PickupWeapon>().Select(p => p.name));
		}
	}

	[Fact]
	public void DrakosBurnOnATargetIsAHitOfTheUltsElement()
	{
		using (Session s = Start())
		{
			s.Until(() => Target != null);
			Target.PhotonView.RPC("DrakoDot", PhotonTargets.All, Car.LocalPlayer.PhotonView.viewID, 4f, 2, 20f, (int)Elements.Ether);
			Assert.Equal(1, Target.countHit);
		}
	}

	[Fact]
	public void AfterTheLastTargetABotComesThatDrivesAndFights()
	{
		using (Session s = Start())
		{
			Car bot = ToTheBot(s), me = Car.LocalPlayer;
			Assert.Equal(6, me.KillCount);
			Assert.Null(Target);
			Assert.Equal("Bot", bot.NickName);
			Assert.Same(me.gameObject, Assert.Single(bot.GetComponents<BotMoveAI>()).curentTarget);
			Assert.Equal(BaseWeapons.Cal50, bot.BaseWeapons);
			Assert.Equal(Team.Blue, bot.Team);
			Vector3 pickups = Host.Find("TrainingPickups").transform.position;
			s.Until(() => Vector3.Distance(pickups, bot.transform.position) < 5f); // it reaches the pickups it heads for first
			s.Until(() => Vector3.Distance(me.transform.position, bot.transform.position) < 10f);
			s.Until(() => me.Health < me.MaxHealth);
			// Caught in a bubble (a Claw bot's own, which the tutorial hands the player's id) it comes down when the time ends.
			bot.PhotonView.RPC("ClawUltEffect", PhotonTargets.All, 2f, false);
			s.Run("wait 5");
			Assert.False(bot.onBable);
			Assert.InRange(bot.transform.position.y, 0f, 1f);
		}
	}

	[Fact]
	public void KillingTheBotDestroysItAndTheNextBotComes()
	{
		using (Session s = Start())
		{
			Car bot = ToTheBot(s);
			Hit(bot, Elements.Physical, 10000f);
			s.Run("frames 1");
			Assert.True(bot == null);
			Assert.Equal(7, Car.LocalPlayer.KillCount);
			s.Run("frames 1");
			Assert.NotNull(Bot);
			Assert.Equal("Bot", Bot.NickName);
		}
	}

	[Fact]
	public void TheFirstStartScreenShowsUntilATurnButtonIsUsed()
	{
		using (Session s = Start())
		{
			Assert.True(Host.Find(Screen + "/Background").GetComponent<UISprite>().enabled);
			Vector3 ahead = Car.LocalPlayer.transform.forward;
			s.Run("click UIRootArea/TurnButtonLeft", "wait 1");
			Assert.Null(GameObject.Find(Screen));
			Assert.Equal(0, CsGlobals.isFirstStart);
			Assert.True(Vector3.Angle(ahead, Car.LocalPlayer.transform.forward) > 160f);
		}
	}
}
