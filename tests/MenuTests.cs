/*
 * Checks menu behaviour through public members: the stat lookup for each melon, how the selection
 * carousel turns stat levels into star sprites, how the best-time window formats a stored time,
 * and how the menu rate-limits screen switches. Each component is added to an object made by
 * Inactive, its fields are wired, and then the object is activated so its scripts wake with those
 * fields already set. EngineHost.Advance moves game time for the timed checks.
 */
using UnityEngine;
using Xunit;

public class MenuTests : GameTest {
	[Fact]
	public void MelonAttributesGiveEachMelonItsStats() {
		MelonAttributes oscar = MelonAttributes.GetForMelon(Globals.Melon.Oscar);
		Assert.Equal(20f, oscar.CalculateSpeed());
		Assert.Equal(22.5f, oscar.CalculateAcceleration());
		// Turn is compared to four decimal places because its float value is not exact.
		Assert.Equal(13.4f, oscar.CalculateTurn(), 4);
		Assert.Equal(3, oscar.MaxSeedValue);
		MelonAttributes spike = MelonAttributes.GetForMelon(Globals.Melon.Spike);
		Assert.Equal(42.5f, spike.CalculateAcceleration());
		Assert.Equal(9, spike.MaxSeedValue);
		// GetForMelon returns the same instance on every call for a melon, and null for a value
		// outside the named melons.
		Assert.Same(spike, MelonAttributes.GetForMelon(Globals.Melon.Spike));
		Assert.Null(MelonAttributes.GetForMelon((Globals.Melon)0));
	}

	[Fact]
	public void CarouselStarsShowTheAttributesInHalfStars() {
		GameObject carouselObject = Inactive("MelonSelect");
		carouselObject.AddComponent<AudioSource>();
		MelonSelectCarousel carousel = carouselObject.AddComponent<MelonSelectCarousel>();
		GameObject melon = new GameObject("Melon_Oscar");
		melon.AddComponent<AudioSource>();
		FaceMorph face = melon.AddComponent<FaceMorph>();
		face.sequence = Globals.Melon.Oscar;
		face.morpher = melon.AddComponent<PolyMorpher>();
		face.debug = new FaceMorph.DebugOptions();
		// The stats object gets a Locked child and three star sprites for each attribute, named
		// the way Stars reads them back.
		GameObject stats = new GameObject("MelonOption_Oscar");
		new GameObject("Locked").transform.parent = stats.transform;
		foreach (string attribute in new[] { "SPD", "ACC", "TRN" })
			for (int star = 1; star <= 3; star++)
				new GameObject("Attribute_" + attribute + "_Star" + star, typeof(UISprite)).transform.parent = stats.transform;
		carousel.MelonTypes = new[] { Globals.Melon.Oscar };
		carousel.Melons = new[] { melon };
		carousel.MelonStats = new[] { stats };
		carousel.UnlockRequirementLabel = new GameObject("Requirement").AddComponent<UILabel>();
		carousel.ChooseMelonButton = new GameObject("Choose");

		carouselObject.SetActive(true);
		EngineHost.Advance(2f);

		// Oscar: speed 1, acceleration 2, turn 3.
		Assert.Equal(new[] { "star_half", "star_none", "star_none" }, Stars(stats, "SPD"));
		Assert.Equal(new[] { "star_full", "star_none", "star_none" }, Stars(stats, "ACC"));
		// Each star stands for two points. Turn 3 fills one star and half of the next, while speed
		// 1 fills only half of the first.
		Assert.Equal(new[] { "star_full", "star_half", "star_none" }, Stars(stats, "TRN"));
	}

	/// <summary>
	/// Reads the sprite names of stars 1 to 3 of one attribute, in that order, found by child name.
	/// </summary>
	static string[] Stars(GameObject stats, string attribute) {
		string[] sprites = new string[3];
		for (int star = 1; star <= 3; star++)
			sprites[star - 1] = stats.transform.FindChild("Attribute_" + attribute + "_Star" + star).GetComponent<UISprite>().spriteName;
		return sprites;
	}

	/// <summary>
	/// 75420 ms is 75.42 s, shown as minutes, seconds and hundredths: 1:15.42. The lap format drops
	/// the minutes and pads the seconds to two digits, so 9650 ms reads 09.65.
	/// </summary>
	[Theory]
	[InlineData(StatType.BestTimeFarm, false, 75420, "1:15.42")]
	[InlineData(StatType.BestLapFarm, true, 9650, "09.65")]
	[InlineData(StatType.BestTimeCity, false, 0, "???")]
	public void BestTimeWindowShowsRaceOrLapTimeOrNone(StatType stat, bool lapFormat, int milliseconds, string shown) {
		// Zero means no stored time, so nothing is written and the window shows ??? instead.
		if (milliseconds > 0)
			Statistics.TotalStats[stat] = new MinStatValue(milliseconds);
		GameObject go = Inactive("BestTime");
		BestTimeWindow window = go.AddComponent<BestTimeWindow>();
		window.TimeStatType = stat;
		window.UseLapFormat = lapFormat;
		window.TimeLabel = go.AddComponent<UILabel>();
		window.TextFont = new GameObject("TextFont").AddComponent<UIFont>();
		window.NumberFont = new GameObject("NumberFont").AddComponent<UIFont>();
		window.RankEffect = go.AddComponent<GlobalRankEffect>();
		window.RankEffect.RankLabel = new GameObject("Rank").AddComponent<UILabel>();

		go.SetActive(true);

		Assert.Equal(shown, window.TimeLabel.text);
		// A real time is drawn in the number font, and ??? in the text font.
		Assert.Same(milliseconds > 0 ? window.NumberFont : window.TextFont, window.TimeLabel.font);
		// No rank while disconnected: the rank label hides.
		Assert.False(window.RankEffect.RankLabel.gameObject.activeSelf);
	}

	[Fact]
	public void MenuDropsASecondSwitchWithinHalfASecond() {
		GameObject menuObject = Inactive("Menu");
		MenuGUI menu = menuObject.AddComponent<MenuGUI>();
		GameObject main = new GameObject("MainScreen", typeof(UISprite));
		GameObject levelSelect = new GameObject("LevelSelectScreen", typeof(UISprite));
		GameObject settings = new GameObject("SettingsScreen", typeof(UISprite));
		levelSelect.SetActive(false);
		settings.SetActive(false);
		menu.CurrentScreen = menu.MainScreen = main;
		menu.LevelSelectScreen = levelSelect;
		menu.SettingsScreen = settings;
		menuObject.SetActive(true);

		// The first press switches to level select. The settings press in the same instant is
		// ignored.
		menu.StartButtonPressed();
		menu.SettingsButtonPressed();
		Assert.True(levelSelect.activeSelf);
		Assert.False(main.activeSelf || settings.activeSelf);
		// A press 0.4 s after the switch is still dropped, while one at 0.6 s goes through, so the
		// lockout ends somewhere in between.
		EngineHost.Advance(0.4f);
		menu.SettingsButtonPressed();
		Assert.Same(levelSelect, menu.CurrentScreen);

		EngineHost.Advance(0.2f);
		menu.SettingsButtonPressed();
		Assert.Same(settings, menu.CurrentScreen);
		Assert.False(levelSelect.activeSelf);
		Assert.True(settings.activeSelf);
		// The new screen fades in.
		EngineHost.Advance(0.2f);
		Assert.Equal(1f, settings.GetComponent<UISprite>().alpha);
	}
}
