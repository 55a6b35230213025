/*
 * Runs a two-phase team-building screen: first the player picks a character preset for each of
 * three roles, then scrolls a list of country flags whose data recolours every character's jersey
 * and shoes. Initialization must run first, since it fills the character and flag ID lists that
 * every later method indexes and hooks the flag list's events. NewCharacterSetup or
 * NextCharacterSetup spawns the three characters and records each role's preset index in
 * CharacterPresetList at positions 0, 1 and 2, which ChangePreset then cycles. OnNext and OnBack
 * switch phases through isOnUniformAssign, and the second confirmation hands the three chosen IDs
 * and FlagID to CreateNewTeam.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using Galretix.Framework.Util;

public class CharacterCreation : MonoBehaviour {

	const string JerseyPath = "geo_G/mesh_G/body_G/costumes_G/jersey";
	const string PantPath = "geo_G/mesh_G/body_G/costumes_G/pant";
	const string LeftSockPath = "geo_G/mesh_G/body_G/costumes_G/sock_G/L_sock";
	const string RightSockPath = "geo_G/mesh_G/body_G/costumes_G/sock_G/R_sock";
	const string LeftShoePath = "geo_G/mesh_G/body_G/costumes_G/shoe_G/L_shoe";
	const string RightShoePath = "geo_G/mesh_G/body_G/costumes_G/shoe_G/R_shoe";
	
	const string LeftHandPath = "geo_G/mesh_G/body_G/hand_G/L_hand";
	const string RightHandPath = "geo_G/mesh_G/body_G/hand_G/R_hand";
	const string LeftLegPath = "geo_G/mesh_G/body_G/leg_G/L_leg";
	const string RightLegPath = "geo_G/mesh_G/body_G/leg_G/R_leg";
	
	const string HairPath = "geo_G/mesh_G/hair_G";
	const string HeadPath = "geo_G/mesh_G/head_G";
	const string HeadMesh = "head_mesh";

	public UiScrolling2 uiScrolling; //double click
	private DatabaseManager dataBaseManager;
	public GameObject TekongPos;
	public GameObject StrikerPos;
	public GameObject FeederPos;

	public GameObject SlotTemplate;
	public GameObject UiTemplate;
	/// <summary>
	/// Passed with StartingSlotIndex to uiScrolling.Load to set where the flag list starts.
	/// </summary>
	public int StartingDataIndex;
	public int StartingSlotIndex = 3;

	public GameObject TeamSelectionScrolling;


	public UnityEngine.UI.Image SpotLight;

	public List<GameObject> roleTagList;
	public List<GameObject> glowRoleTagList;
	public GameObject TapToChange;
	public Blinking Glow;

	public StoryMenu storyMenu;
	/// <summary>
	/// Never assigned in this class, so it stays 0 and NewCharacterSetup seeds the presets 0, 1 and
	/// 2, matching the characters it spawns from CharacterIDList[0..2].
	/// </summary>
	private int FlagIndex;

	/// <summary>
	/// Role under the spotlight: tapping another role only moves the spotlight, and tapping this
	/// role again cycles its preset.
	/// </summary>
	private CharacterRole currentRole;
	/// <summary>
	/// Cleared on every role change and set again only when the spotlight fade-in finishes, so
	/// preset cycling waits those 0.5 seconds.
	/// </summary>
	private bool canSwitch;
	/// <summary>
	/// Set by SpotLightTurnOn and cleared when leaving the preset phase; OnChangePreset ignores
	/// taps while it is false.
	/// </summary>
	private bool isInteractable;


	private List<CharacterController> CharacterList = new List<CharacterController>();
	private CharacterData UniformData;
	private List<int> CharacterPresetList = new List<int>();
	public GenerateCharacter generateCharacter;
	private TeamCustomizeManager teamCustomizeManager;
	private CharacterDatabase characterDatabase;
	private FlagDatabase flagDataBase;

	private List<string> FlagIDList = new List<string>();
	private List<string> CharacterIDList;
	
	private string FlagID;
	/// <summary>
	/// Shared by OnNext and OnBack, so an accepted press of either blocks both for one second; a
	/// press at time 3.2 blocks until 4.2.
	/// </summary>
	private float AntiSpamTimer;

	/// <summary>
	/// False while presets are chosen, true while the flag list assigns uniforms; OnNext and OnBack
	/// branch on it.
	/// </summary>
	public bool isOnUniformAssign;
	public void Initialization(TeamCustomizeManager _teamCustomizeManager){
		
		teamCustomizeManager = _teamCustomizeManager; 
		characterDatabase = teamCustomizeManager.CustomizeCharacterDatabase;
		flagDataBase = teamCustomizeManager.FlagDatabase;
		
		FlagIDList = teamCustomizeManager.FlagDatabase.GetFlagIDList();
		CharacterIDList = characterDatabase.GetCharacterIDList();
		// The first character's data serves as the uniform carrier: each flag change overwrites
		// its jersey and shoe materials, and AssignCountryUniform applies them to the spawned
		// characters.
		UniformData = characterDatabase.GetCharacterData(CharacterIDList[0]);

		uiScrolling.OnDoubleClick += OnDoubleClick;
		uiScrolling.onScrolling += ScrollingSoundEffect;
		uiScrolling.OnSelectedCurrent += OnSelectedCurrent;
		uiScrolling.OnSelectedPrevious += OnSelectedPervious;
		uiScrolling.OnUiCreated += OnCreated;
		// The scroll sound comes from ScrollingSoundEffect through the onScrolling handler.
		uiScrolling.DisableAutoScrollingSound = true;
		// One slot is made for each flag, and the returned object is parented under
		// TeamSelectionScrolling.
		GameObject _tempGameObject = uiScrolling.Load(FlagIDList.Count,SlotTemplate,UiTemplate,StartingSlotIndex,StartingDataIndex,"Ui Scrolling: TeamSelection");
		_tempGameObject.transform.SetParent(TeamSelectionScrolling.gameObject.transform);

	}

	/// <summary>
	/// Needs at least three character IDs and at least one flag, since it reads
	/// CharacterIDList[0..2] and FlagIDList[0].
	/// </summary>
	public void NewCharacterSetup(){
		generateCharacter.Reset();
		CharacterPresetList.Clear();
		CharacterData Role1 = characterDatabase.GetCharacterData(CharacterIDList[0]);
		CharacterData Role2 = characterDatabase.GetCharacterData(CharacterIDList[1]);
		CharacterData Role3 = characterDatabase.GetCharacterData(CharacterIDList[2]);


		generateCharacter.CreateCharacter(Role1,CharacterRole.TEKONG);
		CharacterPresetList.Add(FlagIndex);

		generateCharacter.CreateCharacter(Role2,CharacterRole.FEEDER);
		CharacterPresetList.Add(FlagIndex+1);

		generateCharacter.CreateCharacter(Role3,CharacterRole.STRIKER);
		CharacterPresetList.Add(FlagIndex+2);

		// Defaults the choice to the first flag, so a confirmation without scrolling still has a
		// FlagID.
		FlagID = FlagIDList[0];
		UniformData.SetJerseyMaterial(flagDataBase.GetFlagData(FlagID));
		UniformData.SetShoeMaterial(flagDataBase.GetFlagData(FlagID));
		
		generateCharacter.AssignCountryUniform(UniformData);

	}

	/// <summary>
	/// Rebuilds the saved team; each preset starts at the database index of its member's ID, so
	/// later taps cycle on from that character.
	/// </summary>
	public void NextCharacterSetup(){ 
		generateCharacter.Reset();
		CharacterPresetList.Clear();

		TeamData currentTeam = teamCustomizeManager.Team; 

		generateCharacter.CreateCharacter(currentTeam.Tekong,CharacterRole.TEKONG);		
		// Indexes are added in Tekong, Feeder, Striker order, matching CharacterRole's int values
		// used as list positions in ChangePreset and OnNext. The list is cleared above, so they
		// land at positions 0-2.
		CharacterPresetList.Add(teamCustomizeManager.CustomizeCharacterDatabase.GetCharacterListIndex(currentTeam.Tekong.CharacterID));

		generateCharacter.CreateCharacter(currentTeam.Feeder,CharacterRole.FEEDER);
		CharacterPresetList.Add(teamCustomizeManager.CustomizeCharacterDatabase.GetCharacterListIndex(currentTeam.Feeder.CharacterID));

		generateCharacter.CreateCharacter(currentTeam.Striker,CharacterRole.STRIKER);		
		CharacterPresetList.Add(teamCustomizeManager.CustomizeCharacterDatabase.GetCharacterListIndex(currentTeam.Striker.CharacterID));
		
		UniformData.SetJerseyMaterial(flagDataBase.GetFlagData(currentTeam.TeamFlagID));
		UniformData.SetShoeMaterial(flagDataBase.GetFlagData(currentTeam.TeamFlagID));
		
		generateCharacter.AssignCountryUniform(UniformData);
	}

	/// <summary>
	/// Maps the UI's int onto a role; any other value is ignored.
	/// </summary>
	public void OnChangePreset(int role){ 
		if(isInteractable){
			switch(role){
				case 0: 
					ChangePreset(CharacterRole.TEKONG);
				break;
				case 1: 
					ChangePreset(CharacterRole.FEEDER);
				break;
				case 2: 
					ChangePreset(CharacterRole.STRIKER);
				break;
			}
		}
	}


	public bool CanSwitch{
		get{ return canSwitch; } 
		set{ canSwitch = value ; }
	}
	/// <summary>
	/// Moves the spotlight to the role tag's x position, fades its alpha from 0 to 1 over 0.5
	/// seconds and grows its x scale from 0 to 1 over 0.2 seconds. Only the glow tag at the role's
	/// index stays active.
	/// </summary>
	public void SpotLightTurnOn(CharacterRole role){		
		
		isInteractable = true;


		if(!SpotLight.gameObject.activeSelf){
			SpotLight.gameObject.SetActive(true);
		}

		SpotLight.transform.position = new Vector3(roleTagList[(int)role].transform.position.x, SpotLight.transform.position.y,SpotLight.transform.position.z);
		SpotLight.color = new Color(SpotLight.color.r, SpotLight.color.g, SpotLight.color.b, 0);
		SpotLight.transform.localScale = new Vector3(0,1f,1f);
		LeanTween.alpha(SpotLight.rectTransform, 1, 0.5f).setOnComplete(()=>{
				CanSwitch = true;
		});	

		LeanTween.scale(SpotLight.gameObject, Vector3.one ,0.2f);


		for(int i=0 ; i<glowRoleTagList.Count ; i++){
			if(i == (int)role){
				glowRoleTagList[i].SetActive(true);

			} else {
				glowRoleTagList[i].SetActive(false);
			}
		}


	}

	/// <summary>
	/// Runs the turn-on animation backwards, and deactivates the spotlight only once the 0.5-second
	/// fade ends.
	/// </summary>
	public void SpotLightTurnOff(){


		LeanTween.alpha(SpotLight.rectTransform, 0, 0.5f).setOnComplete(()=>{
			SpotLight.gameObject.SetActive(false);
		});
		LeanTween.scale(SpotLight.gameObject, new Vector3(0,1f,1f) ,0.2f);

	}
	/// <summary>
	/// A first tap on a role selects it; a tap on the selected role, after the fade-in, steps to
	/// the next character and respawns that role in place.
	/// </summary>
	private void ChangePreset(CharacterRole role){ 

		int _index = ((int)role);
		
		if(!Glow.gameObject.activeSelf){
			Glow.SetFateIn();
			Glow.gameObject.SetActive(true);
		}	
		
		if(currentRole != role){ 
			CanSwitch = false;
			currentRole = role;
			SpotLightTurnOn(role);
		} else{ 
			if(CanSwitch){
			CharacterPresetList[_index]++; 
			// Wraps past the end: with 5 IDs, index 4 becomes 5, which is greater than 4, so it
			// goes back to 0.
			if(CharacterPresetList[_index] > CharacterIDList.Count-1){
				CharacterPresetList[_index] = 0;
			}

			// Removes only the first controller with this role; the break leaves the loop at once,
			// because Remove shifts the list being walked.
			for(int i=0 ; i<generateCharacter.CharacterControllerList.Count ; i++){
				if(generateCharacter.CharacterControllerList[i].Role == role){

					Destroy(generateCharacter.CharacterControllerList[i].gameObject);
					generateCharacter.CharacterControllerList.Remove(generateCharacter.CharacterControllerList[i]);
					break;
				}
			}
			
			CharacterData _data = characterDatabase.GetCharacterData(CharacterIDList[CharacterPresetList[_index]]);

			if((int)role == 0){ 
				generateCharacter.CreateCharacter(_data,CharacterRole.TEKONG);
				// The last list entry is read as the character just created, then placed on that
				// role's marker.
				generateCharacter.CharacterControllerList[generateCharacter.CharacterControllerList.Count-1].transform.position = TekongPos.transform.position;
				generateCharacter.CharacterControllerList[generateCharacter.CharacterControllerList.Count-1].transform.rotation = TekongPos.transform.rotation;

			} else if(role == CharacterRole.FEEDER){ 
				generateCharacter.CreateCharacter(_data,CharacterRole.FEEDER);
				generateCharacter.CharacterControllerList[generateCharacter.CharacterControllerList.Count-1].transform.position = FeederPos.transform.position;
				generateCharacter.CharacterControllerList[generateCharacter.CharacterControllerList.Count-1].transform.rotation = FeederPos.transform.rotation;

			} else if(role == CharacterRole.STRIKER){ 
				generateCharacter.CreateCharacter(_data,CharacterRole.STRIKER);
				generateCharacter.CharacterControllerList[generateCharacter.CharacterControllerList.Count-1].transform.position = StrikerPos.transform.position;
				generateCharacter.CharacterControllerList[generateCharacter.CharacterControllerList.Count-1].transform.rotation = StrikerPos.transform.rotation;

			}
		
		}
			
		} 

	}


//--------------------------------------------------------------------

	private void OnDoubleClick(UiScrollEvent ui,int index){ //when Seleted index is clicked 

			// A double click on the slot already in the main position does nothing.
			if(!uiScrolling.IsSwaping && uiScrolling.Interactable){ //make uiSCrolling unable to do anything while MovingSlotToMain or Scrolling
					if(uiScrolling.GetMainIndex != index){
						uiScrolling.MoveUiSlotToMain(uiScrolling.GetUiSlot(ui),false);	
					}				
			} 

	}

	void OnSelectedCurrent(UiScrollEvent ui, int index){ 
		// Child 2 of a slot is shown while it is current and hidden again in OnSelectedPervious.
		// The uniforms are recoloured live on every selection, and FlagID keeps the last selection
		// for CreateNewTeam.
		ui.transform.GetChild(2).gameObject.SetActive(true);
		FlagID = FlagIDList[index];
		UniformData.SetJerseyMaterial(flagDataBase.GetFlagData(FlagID));
		UniformData.SetShoeMaterial(flagDataBase.GetFlagData(FlagID));
		generateCharacter.AssignCountryUniform(UniformData);
	}

	void OnSelectedPervious(UiScrollEvent ui, int index){ 
		ui.transform.GetChild(2).gameObject.SetActive(false);
	}

	void OnCreated(UiScrollEvent ui, int index){ 

		// The flag image is the first Image under the slot's first grandchild.
		UnityEngine.UI.Image _flagImage = ui.transform.GetChild(0).transform.GetChild(0).GetComponentInChildren<UnityEngine.UI.Image>();
		_flagImage.sprite = flagDataBase.GetFlagData(FlagIDList[index]).FlagImage;
	}

	/// <summary>
	/// Asks for confirmation in both phases. Each dialog registers a back-navigation event that
	/// closes it, and each of its three exits calls RemoveEvent once.
	/// </summary>
	public void OnNext(){
		if(Time.time > AntiSpamTimer){
			AntiSpamTimer = Time.time + 1;

		if(!isOnUniformAssign){
			var message = MessageBox.ShowMessageYesNo(storyMenu.canvas, "Warning", "Are you sure you want to proceed with this customized team?", e =>
		                                         {
		                              	MessageBox.Close(e);
						BackNavigation.Instance.RemoveEvent();
		                              	// Entering the uniform phase hides the preset controls,
		                              	// shows the flag list and clears isInteractable, so role
		                              	// taps are ignored while the flag is chosen.
		                              	isOnUniformAssign = true;
				
					TapToChange.SetActive(false);
					TeamSelectionScrolling.SetActive(true);
					storyMenu.OpenUniformAssign();
					SpotLightTurnOff();
					isInteractable = false;

					GameAudio.Instance.Play(UISoundEffect.GAME_ENTER,0.25f,GameDataManager.Instance.GameData.AudioChannelUISFX);

		                              }, e => {
		                              	MessageBox.Close(e);
						BackNavigation.Instance.RemoveEvent();
		                              });

			 BackNavigation.Instance.RegisterEvent(() =>		                              {
		                              	MessageBox.Close(message);
						BackNavigation.Instance.RemoveEvent();
		                              });
			
		} else{

				var message = MessageBox.ShowMessageYesNo(storyMenu.canvas, "Warning", "Are you sure you want to proceed the story mode representing the selected country?", e =>
			                                         {
			                              	MessageBox.Close(e);
							BackNavigation.Instance.RemoveEvent();
							// Positions 0, 1 and 2 hold the Tekong, Feeder and Striker presets, in
							// the order the setup methods added them.
							teamCustomizeManager.CreateNewTeam(CharacterIDList[CharacterPresetList[0]],CharacterIDList[CharacterPresetList[1]],CharacterIDList[CharacterPresetList[2]],FlagID);
							isOnUniformAssign = false; 
							storyMenu.CloseUniformToStory();	
							GameAudio.Instance.Play(UISoundEffect.GAME_ENTER,0.25f,GameDataManager.Instance.GameData.AudioChannelUISFX);

			                              }, e => {
			                              	MessageBox.Close(e);
							BackNavigation.Instance.RemoveEvent();
			                              });

				BackNavigation.Instance.RegisterEvent(() =>				                              {
				                              	MessageBox.Close(message);
								BackNavigation.Instance.RemoveEvent();
				                              });


			

		}



			// Plays on every accepted press, before the player answers the dialog.
			GameAudio.Instance.Play(UISoundEffect.STADIUM_SCELECT,0,GameDataManager.Instance.GameData.AudioChannelUISFX);
	
	}
}

	void PageChange(){
			GameAudio.Instance.Play(UISoundEffect.GAME_ENTER,0.25f,GameDataManager.Instance.GameData.AudioChannelUISFX);
	}

	/// <summary>
	/// From the preset phase, leaves for the story menu; from the uniform phase, returns to preset
	/// editing and relights the last role, which also makes roles interactable again.
	/// </summary>
	public void OnBack(){ 

	if(Time.time > AntiSpamTimer){
		AntiSpamTimer = Time.time + 1;
		if(!isOnUniformAssign){
			TapToChange.SetActive(false);
			storyMenu.CloseCharacterBackToStory();
			SpotLightTurnOff();
			isInteractable = false;
			
		}
		else{
			SpotLightTurnOn(currentRole);
			isOnUniformAssign = false;
			storyMenu.CloseUniformToCreation();	
			BackNavigation.Instance.RemoveEvent();
		}

		GameAudio.Instance.Play(UISoundEffect.BACK_BUTTON,0,GameDataManager.Instance.GameData.AudioChannelUISFX);
		GameAudio.Instance.Play(UISoundEffect.GAME_ENTER,0.25f,GameDataManager.Instance.GameData.AudioChannelUISFX);

	}
	
	}

	/// <summary>
	/// Hooked to uiScrolling.onScrolling in Initialization.
	/// </summary>
	public void ScrollingSoundEffect(){ 
		GameAudio.Instance.Play(UISoundEffect.SOFT_BUTTON,0,GameDataManager.Instance.GameData.AudioChannelUISFX);
	}
}
