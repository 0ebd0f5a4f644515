/*
 * Configures a status bar prefab by finding its child UI elements at fixed paths under
 * PlayerStatusBG. One Initialize overload shows a name and team number and tints the frame; the
 * other hides both and shifts the background. Either must run first, since SetFillAmount uses the
 * bar image they cache.
 */
using UnityEngine;
using UnityEngine.UI;

public class StatusBarUI : MonoBehaviour {
	
	private Image m_Bar;
	
	public void Initialize(string myName, Color barColor, Color frameColor, int team) {
		
		Text playerName = transform.Find("PlayerStatusBG/PlayerName").GetComponent<Text>();
		Text playerTeam = transform.Find("PlayerStatusBG/TeamCircle/PlayerTeamID").GetComponent<Text>();
		// Teams are counted from zero, so team 0 shows as "1".
		playerTeam.text = (team + 1).ToString();
		playerName.text = myName;
		
		playerName.color = frameColor;
		playerTeam.color = frameColor;
		
		m_Bar = transform.Find("PlayerStatusBG/PlayerHealthBar").GetComponent<Image>();
		m_Bar.color = barColor;
		transform.Find("PlayerStatusBG").GetComponent<Image>().color = frameColor;
		transform.Find("PlayerStatusBG/TeamCircle").GetComponent<Image>().color = barColor;
	}
	
	public void Initialize(Color barColor) {
		transform.Find("PlayerStatusBG/PlayerName").gameObject.SetActive(false);
		m_Bar = transform.Find("PlayerStatusBG/PlayerHealthBar").GetComponent<Image>();
		m_Bar.color = barColor;
		
		transform.Find("PlayerStatusBG/TeamCircle").gameObject.SetActive(false);
		
		Vector3 statusBGPos = transform.Find("PlayerStatusBG").localPosition;
		// Moves the background to local (-10, -10) and keeps its z.
		statusBGPos.x = -10;
		statusBGPos.y = -10;
		
		transform.Find("PlayerStatusBG").localPosition = statusBGPos;
	}
	
	public void SetFillAmount(float fillAmount) {
		// Unity clamps fillAmount to 0..1, so 0.5 fills half the bar.
		m_Bar.fillAmount = fillAmount;
	}
	
	public void ToggleVisibility(bool visible) {
		gameObject.SetActive(visible);
	}
	
	public void SetTarget(Transform target) {
		// Needs a FollowTarget2D on this same object.
		gameObject.GetComponent<FollowTarget2D>().SetTarget(target);
	}
	
	public void SetPlayerName(string name) {
		Text playerName = transform.Find("PlayerStatusBG/PlayerName").GetComponent<Text>();

		playerName.text = name;
	}
}
