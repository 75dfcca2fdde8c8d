/*
 * Writes each given amount into its text as a plain number and then activates every child, which
 * reveals the panel that the level built hidden.
 */
using UnityEngine;

public class EndRaceScript : MonoBehaviour {
	public GUIText moneyGUI;
	public GUIText chickenBonusGUI;
	public GUIText pigBonusGUI;
	public GUIText victoryBonusGUI;
	public GUIText totalGUI;

	public void ShowResults(int money, int chickenBonus, int pigBonus, int victoryBonus, int total){
		moneyGUI.text = money + "";
		chickenBonusGUI.text = chickenBonus + "";
		pigBonusGUI.text = pigBonus + "";
		victoryBonusGUI.text = victoryBonus + "";
		totalGUI.text = total + "";

		foreach (Transform child in transform) {
			child.gameObject.active = true;
		}
	}
}
