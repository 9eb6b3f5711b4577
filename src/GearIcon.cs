using UnityEngine;

/// <summary>
/// HUD icon of one gear slot: shows the icon of the gear the player equips in it and hides it when
/// that gear expires.
/// </summary>
public class GearIcon : MonoBehaviour {
	public GearType Type;
	public UISprite Icon;

	public void Init() {
		Player player = RaceManager.Instance.Player;
		player.GearEquipped += HandleGearEquipped;
		player.GearExpired += HandleGearExpired;
		Icon.gameObject.SetActive(false);
		if (player.GearSlots[Type] != null) {
			HandleGearEquipped(player.GearSlots[Type]);
		}
	}

	void HandleGearEquipped(Gear gear) {
		if (gear.Type == Type) {
			Icon.spriteName = gear.IconName;
			Icon.gameObject.SetActive(true);
		}
	}

	void HandleGearExpired(Gear gear) {
		if (gear.Type == Type) {
			Icon.gameObject.SetActive(false);
		}
	}
}
