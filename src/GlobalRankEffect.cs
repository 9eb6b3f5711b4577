using UnityEngine;

/// <summary>
/// Shows a global leaderboard rank on its label, replaying the label's tweens; -1 (no rank) hides
/// the label.
/// </summary>
public class GlobalRankEffect : MonoBehaviour {
	public UILabel RankLabel;
	public int Rank = -1;

	public void RefreshEffect() {
		if (Rank == -1) {
			RankLabel.gameObject.SetActive(false);
		} else {
			RankLabel.text = Rank.ToString();
			RankLabel.gameObject.SetActive(true);
			GUIUtils.ResetTweens(RankLabel.gameObject);
		}
	}
}
