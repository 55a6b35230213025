/*
 * Spawns team character models at anchors for each role and dresses them by setting renderer
 * materials at fixed hierarchy paths inside the body prefab. The public CreateCharacter builds
 * each one through AssignCharacterPreset, which applies the stored uniform if there is one, along
 * with body, hair and head materials, and removes the unused hair and head variants. The character
 * is then parented at the anchor for its role. AssignCountryUniform stores the uniform source and
 * repaints every character already created, so a uniform applies whether it is set before or after
 * creation. Reset destroys the created characters and clears the uniform.
 */
using UnityEngine;
using System.Collections.Generic;

public class GenerateCharacter : MonoBehaviour {


	#region constant variables

	//body
	private const string JerseyPath = "geo_G/mesh_G/body_G/costumes_G/jersey";
	/// <summary>
	/// The paths are relative to the character root, and the prefab must contain each one: Find
	/// returns null for a missing path, and GetComponent on null then throws.
	/// </summary>
	private const string PantPath = "geo_G/mesh_G/body_G/costumes_G/pant";
	private const string LeftSockPath = "geo_G/mesh_G/body_G/costumes_G/sock_G/L_sock";
	private const string RightSockPath = "geo_G/mesh_G/body_G/costumes_G/sock_G/R_sock";
	private const string LeftShoePath = "geo_G/mesh_G/body_G/costumes_G/shoe_G/L_shoe";
	private const string RightShoePath = "geo_G/mesh_G/body_G/costumes_G/shoe_G/R_shoe";
	private const string LeftHandPath = "geo_G/mesh_G/body_G/hand_G/L_hand";
	private const string RightHandPath = "geo_G/mesh_G/body_G/hand_G/R_hand";
	private const string LeftLegPath = "geo_G/mesh_G/body_G/leg_G/L_leg";
	private const string RightLegPath = "geo_G/mesh_G/body_G/leg_G/R_leg";

	// hair & head
	private const string HairPath = "geo_G/mesh_G/hair_G";
	private const string HeadPath = "geo_G/mesh_G/head_G";
	private const string HeadMesh = "head_mesh";
	#endregion

	DatabaseManager dataBaseManager;
	/// <summary>
	/// Anchors whose parent, position and rotation each new character copies, chosen by role.
	/// </summary>
	public GameObject TekongPos;
	public GameObject StrikerPos;
	public GameObject FeederPos;
	/// <summary>
	/// Source of the jersey and shoe materials; null until AssignCountryUniform runs and again
	/// after Reset.
	/// </summary>
	CharacterData UniformData;
	List<CharacterController> characterControllerList = new List<CharacterController>();
	public List<CharacterController> CharacterControllerList{
		set{characterControllerList = value;}
		get{return characterControllerList;}
	}
		
	/// <summary>
	/// Destroys each character's GameObject, then swaps in a new empty list rather than clearing
	/// the old one.
	/// </summary>
	public void Reset(){
		UniformData = null;
		for(int i = 0 ;i < characterControllerList.Count ; i++){
			Destroy (characterControllerList [i].gameObject);
		}
		CharacterControllerList = new List<CharacterController> ();
	}

	/// <summary>
	/// The new character is appended, and the last list entry is then placed; a role other than the
	/// three handled here leaves it unparented at the world origin.
	/// </summary>
	public void CreateCharacter(CharacterData _characterData,CharacterRole _role){
		CharacterControllerList.Add (AssignCharacterPreset(_characterData,_role));
		if (_role == CharacterRole.TEKONG) {
			CharacterControllerList [CharacterControllerList.Count - 1].transform.parent = TekongPos.transform;
			CharacterControllerList [CharacterControllerList.Count - 1].transform.position = TekongPos.transform.position;
			CharacterControllerList [CharacterControllerList.Count - 1].transform.rotation = TekongPos.transform.rotation;
		} else if(_role == CharacterRole.FEEDER){
			CharacterControllerList [CharacterControllerList.Count - 1].transform.parent = FeederPos.transform;
			CharacterControllerList [CharacterControllerList.Count - 1].transform.position = FeederPos.transform.position;
			CharacterControllerList [CharacterControllerList.Count - 1].transform.rotation = FeederPos.transform.rotation;
		}
		else if(_role == CharacterRole.STRIKER){
			CharacterControllerList [CharacterControllerList.Count - 1].transform.parent = StrikerPos.transform;
			CharacterControllerList [CharacterControllerList.Count - 1].transform.position = StrikerPos.transform.position;
			CharacterControllerList [CharacterControllerList.Count - 1].transform.rotation = StrikerPos.transform.rotation;
		}
	}

	/// <summary>
	/// Instantiates at the origin, adding a CharacterController when the prefab lacks one, so
	/// callers always get a controller back.
	/// </summary>
	private CharacterController CreateCharacter(GameObject _character,CharacterRole _role){
		GameObject character = Instantiate(_character, Vector3.zero, Quaternion.identity) as GameObject;		
		CharacterController cc = character.GetComponent<CharacterController>();
		if (cc == null) {
			cc = character.AddComponent<CharacterController>();
		}		
		return cc;
	}

	private CharacterController AssignCharacterPreset(CharacterData _characterData,CharacterRole _role){
		CharacterController cc = CreateCharacter(_characterData.CharacterBodyPrefab,_role);
		cc.Role = _role;
		// Names the instance, for example "[TEKONG] Name (ID)", using the role enum's name.
		cc.name = "[" + cc.Role + "] " + _characterData.CharacterName + " (" + _characterData.CharacterID + ")";
		if (UniformData != null) {
			Material jerseyMaterial = UniformData.JerseyMaterial;
			if (jerseyMaterial != null) {
				cc.transform.FindChild (JerseyPath).GetComponent<Renderer> ().material = jerseyMaterial;	// jersey
				cc.transform.FindChild (PantPath).GetComponent<Renderer> ().material = jerseyMaterial;	// pant
				cc.transform.FindChild (LeftSockPath).GetComponent<Renderer> ().material = jerseyMaterial;	// left sock
				cc.transform.FindChild (RightSockPath).GetComponent<Renderer> ().material = jerseyMaterial;	// right sock
			} else {
				Debug.LogError ("[CharacterManager] Jersey material is null");
			}
			// Shoes come from UniformData too, as AssignCountryUniform repaints them.
			Material shoeMaterial = UniformData.ShoeMaterial;
			if (shoeMaterial != null) {
				cc.transform.FindChild (LeftShoePath).GetComponent<Renderer> ().material = shoeMaterial;  // shoe left
				cc.transform.FindChild (RightShoePath).GetComponent<Renderer> ().material = shoeMaterial;  // shoe right
			} else {
				Debug.LogError ("[CharacterManager] Shoe material is null");
			}
		}

		// body
		Material bodyMaterial = _characterData.BodyMaterial;
		if (bodyMaterial != null) {			
			cc.transform.FindChild (LeftHandPath).GetComponent<Renderer> ().material = bodyMaterial;  // lefthand
			cc.transform.FindChild (RightHandPath).GetComponent<Renderer> ().material = bodyMaterial;  // right hand
			cc.transform.FindChild (LeftLegPath).GetComponent<Renderer> ().material = bodyMaterial;  // left leg
			cc.transform.FindChild (RightLegPath).GetComponent<Renderer> ().material = bodyMaterial;  // right leg
		} else {
			Debug.LogError ("[CharacterManager] Body material is null");
		}
		// hair
		if(cc.transform.Find("geo_G/mesh_G/hair_G/" + _characterData.CharacterHairType) != null){
			DestoryOthers(cc.transform.Find(HairPath), _characterData.CharacterHairType);
			if (_characterData.HairMaterial != null) {
				cc.transform.Find("geo_G/mesh_G/hair_G/" + _characterData.CharacterHairType).GetComponent<Renderer> ().material = _characterData.HairMaterial;  // hair
			} else {
				Debug.LogError ("[CharacterManager] Hair material is null");
			}
		}
		else{
			Debug.LogError ("[CharacterManager] Unable to locate hair type: " + _characterData.CharacterHairType);
		}
		// head
		if (cc.transform.Find("geo_G/mesh_G/head_G/" + _characterData.CharacterHeadType) != null) {
			DestoryOthers(cc.transform.Find(HeadPath), _characterData.CharacterHeadType);
			if (_characterData.HeadMaterial != null) {
				cc.transform.Find("geo_G/mesh_G/head_G/" + _characterData.CharacterHeadType + "/head_mesh").GetComponent<Renderer> ().material = _characterData.HeadMaterial;  // head
			} else {
				Debug.LogError ("[CharacterManager] Head material is null");
			}
		} else {
			Debug.LogError ("[CharacterManager] Unable to locate head type: " + _characterData.CharacterHeadType);
		}
		// Copies the character's strength, agility and intelligence onto the controller after all
		// visuals are set.
		cc.SetAttribute (_characterData.Strength,_characterData.Agility,_characterData.Intelligent);
		return cc;
	}

	/// <summary>
	/// Stored first, so characters created later also get this uniform through
	/// AssignCharacterPreset.
	/// </summary>
	public void AssignCountryUniform(CharacterData _characterData){
		UniformData = _characterData;
		Material jerseyMaterial = _characterData.JerseyMaterial;
		Material shoeMaterial = _characterData.ShoeMaterial;
		for (int i = 0 ; i < CharacterControllerList.Count ; i++) {
			if (jerseyMaterial != null) {
				CharacterControllerList[i].transform.FindChild (JerseyPath).GetComponent<Renderer> ().material = jerseyMaterial;	// jersey
				CharacterControllerList[i].transform.FindChild (PantPath).GetComponent<Renderer> ().material = jerseyMaterial;	// pant
				CharacterControllerList[i].transform.FindChild (LeftSockPath).GetComponent<Renderer> ().material = jerseyMaterial;	// left sock
				CharacterControllerList[i].transform.FindChild (RightSockPath).GetComponent<Renderer> ().material = jerseyMaterial;	// right sock
			} else {
				Debug.LogError ("[CharacterManager] Jersey material is null");
			}
			if (shoeMaterial != null) {
				CharacterControllerList[i].transform.FindChild (LeftShoePath).GetComponent<Renderer> ().material = shoeMaterial;  // shoe left
				CharacterControllerList[i].transform.FindChild (RightShoePath).GetComponent<Renderer> ().material = shoeMaterial;  // shoe right
			} else {
				Debug.LogError ("[CharacterManager] Shoe material is null");
			}
		}
	}

	/// <summary>
	/// Children to remove are gathered first and destroyed afterwards, so the index loop over
	/// childCount is not disturbed. Every child with a matching name is kept.
	/// </summary>
	private void DestoryOthers(Transform container, string objectName){
		List<GameObject> temp = new List<GameObject>();
		for(int i = 0 ; i < container.childCount ; i++) {
			if(container.GetChild(i).name != objectName){
				temp.Add(container.GetChild(i).gameObject);
			}
		}
		foreach(GameObject t in temp) {
			Destroy(t);
		}
	}
}
