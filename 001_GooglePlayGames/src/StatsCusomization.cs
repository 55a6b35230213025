/*
 * Lets the player spend the team's remaining skill points across three stats before committing
 * them. Initialization spawns the team characters through GenerateCharacter if none exist, records
 * the current stats and remaining points, and zeroes the points added per stat. The plus and minus
 * buttons go through OnSkillPoint, which keeps the total spent within bounds, and CheckState,
 * which caps each stat at 100 and refreshes its text and buttons. Nothing is written back until
 * the confirmation in OnNext leads to OnSaveStats.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using Galretix.Framework.Util;
public class StatsCusomization : MonoBehaviour {

	public GenerateCharacter generateCharacter;
	/// <summary>
	/// Indexed by stat 0 to 2, like plusList and minusList; each needs at least three entries.
	/// </summary>
	public List<Text>StatsTextBox;
	private List<int>StatsList = new List<int>();
	private List<int>PointAdded = new List<int>();

	public List<GameObject>plusList;
	public List<GameObject>minusList;
	public Text PointsTextBox;
	/// <summary>
	/// Net points spent this session, kept between 0 and OrignalRemainingPoint by OnSkillPoint.
	/// </summary>
	int SpentPoint;
	int OrignalRemainingPoint;
	public StoryMenu storyMenu;
	public TeamCustomizeManager teamCustomizeManager;

	float PopUpDuration = 0.15f;
	float PopOutDuration = 0.1f;

	public Color GlowColor;
	public RectTransform Glow;
		
	#region Initialize

	public void Initialization(){
		TeamData teamData = teamCustomizeManager.Team;
		if(generateCharacter.CharacterControllerList.Count > 0){
			Debug.Log("Already Created");
		}
		else{
			Debug.Log("Load Character");
			generateCharacter.CreateCharacter(teamData.Tekong, CharacterRole.TEKONG);
			generateCharacter.CreateCharacter(teamData.Feeder, CharacterRole.FEEDER);
			generateCharacter.CreateCharacter(teamData.Striker, CharacterRole.STRIKER);
			// The Tekong's data supplies the uniform for all three characters.
			generateCharacter.AssignCountryUniform (teamData.Tekong);
		}

		StatsList = new List<int>();
		PointAdded = new List<int>();
		OrignalRemainingPoint = teamCustomizeManager.RemainingSkillPoints;
		for(int i = 0 ; i < 3 ; i++){
			StatsList.Add( teamCustomizeManager.TeamStats[i]);
			PointAdded.Add(0);
			// Also writes each stat's starting text and sets its plus and minus buttons.
			CheckState(i);
		}
		SpentPoint = 0;
		// A zero change always passes, so this only shows the remaining count and plays the pulse.
		OnSkillPoint (0);		
	}
		
	#endregion

	#region User input
	/// <summary>
	/// Applies the change only if the new total stays in range; with 5 remaining and 5 spent, +1
	/// gives 6 and is rejected with false.
	/// </summary>
	bool OnSkillPoint(int value){
		if(SpentPoint + value <=  OrignalRemainingPoint && SpentPoint + value >= 0){
			SpentPoint += value;
			PointsTextBox.text = "" + (OrignalRemainingPoint - SpentPoint); 
			// Each tween pops the count's colour, glow and scale over PopUpDuration, then its
			// onComplete eases it back over PopOutDuration.
			LeanTween.textColor (PointsTextBox.rectTransform, GlowColor, PopUpDuration).setEase (LeanTweenType.easeOutCubic).onComplete += () => {
				LeanTween.textColor (PointsTextBox.rectTransform, Color.white, PopOutDuration).setEase (LeanTweenType.easeInCubic);
			};
			LeanTween.alpha (Glow, 1, PopUpDuration).setEase (LeanTweenType.easeOutCubic).onComplete += () => {
				LeanTween.alpha (Glow, 0, PopOutDuration).setEase (LeanTweenType.easeInCubic);
			};
			LeanTween.scale (PointsTextBox.rectTransform, Vector3.one * 1.2f, PopUpDuration).setEase (LeanTweenType.easeOutCubic).onComplete += () => {
				LeanTween.scale (PointsTextBox.rectTransform, Vector3.one , PopOutDuration).setEase (LeanTweenType.easeInCubic);
			};
			return true;
		}
		return false;
	}

	/// <summary>
	/// The button sound plays even when the point is rejected.
	/// </summary>
	public void OnAddState(int type){
		if(OnSkillPoint(1)){
			PointAdded[type] ++;
			CheckState(type);
		}
		GameAudio.Instance.Play (UISoundEffect.STATS_BUTTON, 0f, Singleton<GameDataManager>.Instance.GameData.AudioChannelUISFX);
	}

	public void OnMinusState(int type){
		if(OnSkillPoint(-1)){
			PointAdded[type] --;
			CheckState(type);
		}
		GameAudio.Instance.Play (UISoundEffect.STATS_BUTTON, 0f, Singleton<GameDataManager>.Instance.GameData.AudioChannelUISFX);
	}

	/// <summary>
	/// Caps the stat at 100: stat 97 with 3 added reaches 100, so the plus button hides. Zero or
	/// fewer added points resets to 0, turns the text white and hides minus; added points turn it
	/// green.
	/// </summary>
	void CheckState(int type){
		if(StatsList[type] + PointAdded[type] >= 100){
			PointAdded[type] = 100 - StatsList[type];	
			plusList [type].SetActive (false);
		} else {
			plusList [type].SetActive (true);
		}
		if(PointAdded[type] <= 0){
			StatsTextBox[type].color = Color.white;
			PointAdded [type] = 0;
			minusList [type].SetActive (false);
		}else{
			StatsTextBox [type].color = Color.green;
			minusList [type].SetActive (true);
		}		
		StatsTextBox[type].text = "" + (StatsList[type] + PointAdded[type]);
	}
	/// <summary>
	/// If points were spent, asks for confirmation before saving. The back button closes the dialog
	/// without saving, and each path removes the back-navigation event it registered. With nothing
	/// spent it leaves at once.
	/// </summary>
	public void OnNext(){
		if(SpentPoint > 0){
			MessageEvent message = MessageBox.ShowMessageYesNo (storyMenu.canvas, "Warning", "You cannot undo this action after the current changes is saved. Are you sure you want to save the current changes?",
				(MessageEvent e)=>{
					// yes
					MessageBox.Close(e);						
					Singleton<BackNavigation>.Instance.RemoveEvent ();
					OnSaveStats();

				},
				(MessageEvent e)=>{
					// no
					MessageBox.Close(e);
					Singleton<BackNavigation>.Instance.RemoveEvent ();
				}
			);
			Singleton<BackNavigation>.Instance.RegisterEvent (()=>{
				MessageBox.Close (message);
				Singleton<BackNavigation>.Instance.RemoveEvent ();
			});
		}else{
			exitPage();
		}
		GameAudio.Instance.Play (UISoundEffect.STADIUM_SCELECT, 0f, Singleton<GameDataManager>.Instance.GameData.AudioChannelUISFX);
	}

	private void exitPage(){
		Debug.Log ("CloseStatsBackToStory");
		storyMenu.CloseStatsBackToStory();
		GameAudio.Instance.Play (UISoundEffect.GAME_ENTER, 0.25f, Singleton<GameDataManager>.Instance.GameData.AudioChannelUISFX);
	}

	/// <summary>
	/// Logs only the stats that gained points, then writes the new remaining points and stats and
	/// leaves the page.
	/// </summary>
	private void OnSaveStats(){
		// track skill points distribution for story mode		
		if (PointAdded [0] > 0) {
			StatisticsManager.Instance.LogSkillPointsAllocationStoryEvent (0, PointAdded [0]);
		}
		if (PointAdded [1] > 0) {
			StatisticsManager.Instance.LogSkillPointsAllocationStoryEvent (1, PointAdded [1]);
		}
		if (PointAdded [2] > 0) {
			StatisticsManager.Instance.LogSkillPointsAllocationStoryEvent (2, PointAdded [2]);
		}


		teamCustomizeManager.SetRemainingSkillPoints( OrignalRemainingPoint - SpentPoint);
		teamCustomizeManager.SetTeamStats(StatsList[0] + PointAdded[0],StatsList[1] + PointAdded[1],StatsList[2] + PointAdded[2]);
		Debug.Log("exit");
		exitPage();
	}

	/// <summary>
	/// Leaves without saving, so points added in this session are discarded.
	/// </summary>
	public void OnBack(){
		storyMenu.CloseStatsBackToStory();
		GameAudio.Instance.Play (UISoundEffect.BACK_BUTTON, 0f, Singleton<GameDataManager>.Instance.GameData.AudioChannelUISFX);
		GameAudio.Instance.Play (UISoundEffect.GAME_ENTER, 0.25f, Singleton<GameDataManager>.Instance.GameData.AudioChannelUISFX);
	}
	#endregion
}
