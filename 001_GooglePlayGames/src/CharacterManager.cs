/*
 * Builds a two-team match from prefabs and then serves as the entry point through which game logic
 * reaches each team. CreateGame instantiates two team objects on opposite halves of the court.
 * AssignTeamData then spawns three characters per team, dresses them from CharacterData and hands
 * them to the matching TeamManager. Most later calls take a PlayerSlot and forward to the
 * TeamManager at that slot's index, so they rely on PLAYER_1 being created first. Character
 * animation events are funnelled through OnAnimation into OnAnimationState, and every team manager
 * subscribes to it. The class also turns raw 2D stick input into a world velocity snapped to eight
 * directions.
 */
using UnityEngine;
using System.Collections.Generic;
using Galretix.Framework.Util ;

public class CharacterManager : MonoBehaviour
{
	/// <summary>
	/// Paths are relative to the character prefab root and are resolved in AssignCharacterData to
	/// set materials, so they must match the prefab hierarchy.
	/// </summary>
	private const string JerseyPath = "geo_G/mesh_G/body_G/costumes_G/jersey";
	private const string PantPath = "geo_G/mesh_G/body_G/costumes_G/pant";
	private const string LeftSockPath = "geo_G/mesh_G/body_G/costumes_G/sock_G/L_sock";
	private const string RightSockPath = "geo_G/mesh_G/body_G/costumes_G/sock_G/R_sock";
	private const string LeftShoePath = "geo_G/mesh_G/body_G/costumes_G/shoe_G/L_shoe";
	private const string RightShoePath = "geo_G/mesh_G/body_G/costumes_G/shoe_G/R_shoe";
	private const string LeftHandPath = "geo_G/mesh_G/body_G/hand_G/L_hand";
	private const string RightHandPath = "geo_G/mesh_G/body_G/hand_G/R_hand";
	private const string LeftLegPath = "geo_G/mesh_G/body_G/leg_G/L_leg";
	private const string RightLegPath = "geo_G/mesh_G/body_G/leg_G/R_leg";
	/// <summary>
	/// Parent nodes holding every hair or head variant as children; AssignCharacterData keeps the
	/// variant named in CharacterData and destroys the rest.
	/// </summary>
	private const string HairPath = "geo_G/mesh_G/hair_G";
	private const string HeadPath = "geo_G/mesh_G/head_G";
	/// <summary>
	/// Name of the renderer child inside the chosen head variant that receives HeadMaterial.
	/// </summary>
	private const string HeadMesh = "head_mesh";

	#region Public

	/// <summary>
	/// Team prefab cloned once per side by CreateTeam; it must carry a TeamManager on itself or a
	/// child.
	/// </summary>
	public GameObject Team;
	public GameObject ball;
	/// <summary>
	/// Optional indicator object that is given only to the PLAYER_1 team.
	/// </summary>
	public GameObject playerIndiecator;
	/// <summary>
	/// Handed to each TeamManager; if it is left unassigned, Initialization looks for one on this
	/// same GameObject.
	/// </summary>
	public InputManager Input_Manager;

	#endregion

	/// <summary>
	/// CreateTeam appends to teamList and teamManagerList together, so the same index refers to a
	/// team object and its manager.
	/// </summary>
	private List<GameObject> teamList;
	private List<TeamManager> teamManagerList;
	/// <summary>
	/// Every character spawned by CreateCharacter, including ones from ManualCreateCharacter, in
	/// creation order.
	/// </summary>
	private List<GameObject> characterList;
	private List<CharacterController> characterControllerList;

	#region Delegates&Events

	public delegate void AnimationStateDelegate(AnimationStateType animationStateType, CharacterController characterController, PlayerSlot playerSlot);

	/// <summary>
	/// Rebroadcasts every character's animation events; each created TeamManager subscribes its
	/// OnAnimation here.
	/// </summary>
	public AnimationStateDelegate OnAnimationState;

	public Transform CenterPoint;

	/// <summary>
	/// Invoked once from LateUpdate after Start has built the lists.
	/// </summary>
	public System.Action onDoneInitialization;

	#endregion


	/// <summary>
	/// Start sets this and LateUpdate clears it once the callback fires; while no callback is
	/// assigned the flag stays set, so a callback assigned later still fires on the next
	/// LateUpdate.
	/// </summary>
	private bool DoneInitialization = false;

	/// <summary>
	/// When true, CreateCharacter does not add an animationController to prefabs that lack one.
	/// </summary>
	public bool doNotAddAnimationController = false;


	#region Getter&Setter

	/// <summary>
	/// Returns the live list rather than a copy, so caller changes affect this manager; it is null
	/// until Start has run.
	/// </summary>
	public List<GameObject> getTeamList
	{
		get
		{
			return teamList;
		}
	}

	public List<TeamManager> getTeamManagerList
	{
		get
		{
			return teamManagerList;
		}
	}

	public List<GameObject> getCharacterList
	{
		get
		{
			return characterList;
		}
	}

	public List<CharacterController> getCharacterControllerList
	{
		get
		{
			return characterControllerList;
		}
	}

	#endregion

	void Start()
	{
		// The lists are created here rather than at declaration, so CreateGame or a getter used
		// before Start finds them null.
		Initialization();
		DoneInitialization = true;
	}

	void LateUpdate()
	{
		if ( onDoneInitialization != null && DoneInitialization )
		{
			onDoneInitialization();
			DoneInitialization = false;
		}

	}

	private void Initialization()
	{

		characterControllerList = new List<CharacterController>();
		teamManagerList = new List<TeamManager>();
		teamList = new List<GameObject>();
		characterList = new List<GameObject>();

		if ( Input_Manager == null )
		{
			Input_Manager = gameObject.GetComponent<InputManager>();
		}

		if ( ball == null )
		{
			// Falls back to a scene object found by name when no ball is assigned in the
			// inspector.
			ball = GameObject.Find("pro_takraw_01");
		}


	}

	/// <summary>
	/// Expects Start to have run and the team lists to be empty, because CreateTeam picks a side
	/// from how many managers exist. Both teams get the same half-court bounds, and the sign passed
	/// to AssignBoundry picks the side.
	/// </summary>
	public void CreateGame( Grid _grid, GameObject _ball, TeamData Team1Data, TeamData Team2Data )
	{
		var l_a = _grid.InnerHalfCourtBounds;
		var l_b = _grid.HalfCourtBounds;
		var l_fieldPos = _grid.transform.position;

		for ( int i = 0; i < 2; i++ )
		{
			CreateTeam( l_a, l_b, l_fieldPos, _ball.transform );
		}
		AssignTeamData( Team1Data, Team2Data );
	}

	private void CreateTeam( Bounds _haftInnerCourt, Bounds _haftOuterCourt, Vector3 _fieldPos, Transform ball )
	{
		// The team is spawned at the origin and then moved to CenterPoint, so CenterPoint must be
		// assigned.
		var l_objClone = Instantiate(Team, Vector3.zero, Quaternion.identity) as GameObject;
		teamList.Add(l_objClone);

		l_objClone.transform.position = CenterPoint.position;

		var l_teamManager = l_objClone.GetComponentInChildren<TeamManager>();
		teamManagerList.Add(l_teamManager);

		// Each team stands half the inner half-court depth from the centre. With an inner size.z
		// of 6, halfZ is 3, which puts team 1 at centre z minus 3 and team 2 at centre z plus 3.
		float halfZ = _haftInnerCourt.size.z * 0.5f;

		// The count after adding this manager selects the side: the first team serves from the
		// negative-z half as PLAYER_1.
		if ( teamManagerList.Count == 1 )
		{
			l_objClone.transform.position -= new Vector3( 0 , 0 , halfZ);
			l_objClone.name = "Team " + teamManagerList.Count;
			l_teamManager.SetState(FormationState.SERVE);

			if ( playerIndiecator != null )
			{
				l_teamManager.MainCharacterIndicator = playerIndiecator;
			}

			l_teamManager.AssignBoundry(_haftInnerCourt, _haftOuterCourt, -1);
			l_teamManager.Ball = ball;

			l_teamManager.PlayerSlot = PlayerSlot.PLAYER_1;
		}
		else if ( teamManagerList.Count == 2 )
		{
			// The second team sits on the positive-z half, turned 180 degrees to face the first,
			// and starts in DEFENCE_SERVE.
			l_objClone.transform.position += new Vector3( 0 , 0 , halfZ);
			l_objClone.transform.eulerAngles = new Vector3(0, 180, 0);
			l_objClone.name = "Team " + teamManagerList.Count;
			l_teamManager.SetState(FormationState.DEFENCE_SERVE);
			l_teamManager.AssignBoundry(_haftInnerCourt, _haftOuterCourt, 1);
			l_teamManager.Ball = ball;

			l_teamManager.PlayerSlot = PlayerSlot.PLAYER_2;
		}

		l_teamManager.Input_Manager = Input_Manager;

		// Because every team subscribes, each team's handler receives animation events from
		// characters on both sides.
		OnAnimationState += l_teamManager.OnAnimation;
	}

	/// <summary>
	/// Maps 0, 1 and 2 to Tekong, Striker and Feeder; any other number leaves the role unchanged.
	/// As in AssignCharacterData, only the Tekong is switched to manual movement.
	/// </summary>
	private void AssignRole( CharacterController _char, int _role )
	{
		switch ( _role )
		{
			case ( 0 ):
				{
					_char.Role = CharacterRole.TEKONG;
					_char.CharacterManualMove = true;
					break;
				}
			case ( 1 ):
				{
					_char.Role = CharacterRole.STRIKER;
					break;
				}
			case ( 2 ):
				{
					_char.Role = CharacterRole.FEEDER;
					break;
				}
		}
	}

	public void AssignTeamData( TeamData _playerSlot1, TeamData _playerSlot2)
	{
		//called after generate game and get game data
		//create playerSlot1 character and drag it into the team
		//create playerSlot2 character and drag it into the team
		for ( int i = 0 ; i < teamManagerList.Count ; ++i )
		{

			// Matches on each manager's slot rather than list order, and uses the same index into
			// teamList to get the team object that will parent the characters.
			if ( teamManagerList[ i ].PlayerSlot == PlayerSlot.PLAYER_1 )
			{
				CheckCharacterRole( _playerSlot1 , teamManagerList[ i ] , teamList[ i ] );
			}

			if ( teamManagerList[ i ].PlayerSlot == PlayerSlot.PLAYER_2 )
			{
				CheckCharacterRole( _playerSlot2 , teamManagerList[ i ] , teamList[ i ] );
			}
		}
	}

	private void CheckCharacterRole( TeamData _teamData , TeamManager _teamManager , GameObject Team )
	{
		// Characters are created in Tekong, Feeder, Striker order and given to the team manager in
		// that order.
		var list = new List<CharacterController>
		{
			AssignCharacterData(_teamData.Tekong, CharacterRole.TEKONG),
			AssignCharacterData(_teamData.Feeder, CharacterRole.FEEDER),
			AssignCharacterData(_teamData.Striker, CharacterRole.STRIKER)
		};

		for ( int i = 0; i < list.Count; i++ )
		{
			// SetParent keeps world position, so characters stay at the origin where
			// CreateCharacter spawned them; only the hierarchy changes.
			list[ i ].transform.SetParent( Team.transform );
		}



		_teamManager.SetCharacterList( list );
	}

	/// <summary>
	/// Creates and dresses a character without parenting it to a team or giving it to a
	/// TeamManager; it is still added to the character lists and the animation relay.
	/// </summary>
	public CharacterController ManualCreateCharacter( CharacterData _characterData , CharacterRole _role )
	{
		return AssignCharacterData( _characterData , _role );
	}

	/// <summary>
	/// Builds one dressed character in this order: spawn it, set role and name, apply jersey, shoe
	/// and body materials, pick hair and head variants, then set attributes. A null material only
	/// logs an error and leaves the prefab's own material in place.
	/// </summary>
	private CharacterController AssignCharacterData( CharacterData _characterData , CharacterRole _role )
	{

		var character = CreateCharacter( _characterData.CharacterBodyPrefab, _role );

		//get the character role by extra input
		character.Role = _role;
		if ( _role == CharacterRole.TEKONG )
		{
			character.CharacterManualMove = true;
		}
		// For example, role TEKONG with CharacterName X and CharacterID 7 gives the object name
		// "[TEKONG] X (7)".
		character.name = "[" + character.Role + "] " + _characterData.CharacterName + " (" + _characterData.CharacterID + ")";

		//character data configurations
		//set jersey materials
		var l_jerseyMat = _characterData.JerseyMaterial;
		if ( l_jerseyMat != null)
		{
			// One jersey material colours the jersey, the pants and both socks.
			character.transform.FindChild (JerseyPath).GetComponent <Renderer>().material =	l_jerseyMat;
			character.transform.FindChild (PantPath).GetComponent<Renderer>().material = l_jerseyMat;
			character.transform.FindChild (LeftSockPath).GetComponent<Renderer>().material = l_jerseyMat;
			character.transform.FindChild (RightSockPath).GetComponent<Renderer>().material = l_jerseyMat;
		}
		else
		{
			Debug.LogError("[CharacterManager] Jersey material is null");
		}

		//set shoe materials
		var l_shoeMat = _characterData.ShoeMaterial;
		if ( l_shoeMat != null)
		{
			character.transform.FindChild (LeftShoePath).GetComponent<Renderer>().material = l_shoeMat;
			character.transform.FindChild (RightShoePath).GetComponent<Renderer>().material = l_shoeMat;
		}
		else
		{
			Debug.LogError("[CharacterManager] Shoe material is null");
		}

		//set body materials
		var l_BodyMat = _characterData.BodyMaterial;
		if ( l_BodyMat != null )
		{
			character.transform.FindChild (LeftHandPath).GetComponent<Renderer>().material = l_BodyMat;
			character.transform.FindChild (RightHandPath).GetComponent<Renderer>().material = l_BodyMat;
			character.transform.FindChild (LeftLegPath).GetComponent<Renderer>().material = l_BodyMat;
			character.transform.FindChild (RightLegPath).GetComponent<Renderer>().material = l_BodyMat;
		}
        else
        {
			Debug.LogError("[CharacterManager] Body material is null");
        }

		//set hair materials
		if ( character.transform.Find("geo_G/mesh_G/hair_G/" + _characterData.CharacterHairType) != null)
		{
			// The existence check above ensures the chosen variant survives; every other hair
			// variant under hair_G is destroyed.
			DestoryOthers (character.transform.Find (HairPath), _characterData.CharacterHairType);

			if ( _characterData.HairMaterial != null )
			{
				character.transform.Find("geo_G/mesh_G/hair_G/" + _characterData.CharacterHairType).GetComponent<Renderer>().material = _characterData.HairMaterial;
			}
			else
			{
				Debug.LogError("[CharacterManager] Hair material is null");
			}
		}
		else
		{
			Debug.LogError("[CharacterManager] Unable to locate hair type: " + _characterData.CharacterHairType);

		}

		//set head materials
		if ( character.transform.Find ("geo_G/mesh_G/head_G/" + _characterData.CharacterHeadType) != null )
        {
			DestoryOthers( character.transform.Find( HeadPath ) , _characterData.CharacterHeadType );

			if ( _characterData.HeadMaterial != null)
			{
				// The material goes on the head_mesh child of the chosen variant, not on the
				// variant node itself.
				character.transform.Find ("geo_G/mesh_G/head_G/" + _characterData.CharacterHeadType + "/" + HeadMesh).GetComponent<Renderer>().material = _characterData.HeadMaterial;
			}
			else
			{
				Debug.LogError("[CharacterManager] Head material is null");
			}
		}
		else
		{
			Debug.LogError("[CharacterManager] Unable to locate head type: " + _characterData.CharacterHeadType);
		}

		//set attribute
		character.SetAttribute ( _characterData.Strength , _characterData.Agility , _characterData.Intelligent );

		return character;
	}

	/// <summary>
	/// Destroys every child of container whose name differs from objectName, and keeps all children
	/// with that name. Unity defers Destroy to frame end, so the loop's indices stay valid and the
	/// kept child can still be found right afterwards.
	/// </summary>
	private void DestoryOthers( Transform container , string objectName )
	{
		var childList = new List<GameObject>();
		for ( int i = 0 ; i < container.childCount ; i++ )
		{
			if ( container.GetChild( i ).name != objectName )
			{
				childList.Add( container.GetChild( i ).gameObject );
			}
		}

		foreach ( var x in childList )
		{
			Destroy( x );
		}
	}

	private CharacterController CreateCharacter( GameObject _character , CharacterRole _role )
	{
		//Object Instantiate
		var l_objClone = Instantiate(_character, Vector3.zero, Quaternion.identity) as GameObject;
		characterList.Add(l_objClone);

		var l_charController = l_objClone.GetComponent<CharacterController>();
		// Prefabs may already carry a CharacterController; one is added only when it is missing.
		if ( l_charController == null ) l_charController = l_objClone.AddComponent<CharacterController>();

		if ( l_objClone.GetComponent<animationController>() == null && !doNotAddAnimationController )
		{
			l_objClone.AddComponent<animationController>();
		}

		characterControllerList.Add(l_charController);
		// Hooks the character's animation events into the relay so that the team managers receive
		// them.
		SetAnimationDelegate( l_charController );

		return l_charController;
	}

	/// <summary>
	/// This function will set a scripts to do the event while the animation triggered
	/// </summary>
	/// <param name="_characterController"></param>
	public void SetAnimationDelegate( CharacterController _characterController )
	{
		_characterController.OnAnimationState += OnAnimation;
	}

	/// <summary>
	/// Forwards the event to all OnAnimationState subscribers; nothing happens when none are
	/// attached.
	/// </summary>
	public void OnAnimation( AnimationStateType animationStateType, CharacterController characterController, PlayerSlot _playerSlot )
	{
		if ( OnAnimationState != null )
		{
			OnAnimationState( animationStateType, characterController , _playerSlot );
		}
	}


	//When Ball Spawn Out , this is set function for all players to know where ball will fall , fix the problem of players not sutable behavior
	public void DefencesCounterBallTracking( Vector3 _ballLandingPos, PlayerSlot _playerSlot )
	{
		// This and the slot-based methods below index teamManagerList with the slot value minus
		// one. They rely on PLAYER_1 converting to 1 and PLAYER_2 to 2, which matches CreateTeam
		// giving PLAYER_1 to the first team created.
		teamManagerList[(int)_playerSlot - 1].Formation_Def_Counter.BallPosition = _ballLandingPos;
	}
	public CharacterController getCharacterController( CharacterRole _role, PlayerSlot _playerSlot )
	{
		return teamManagerList[(int)_playerSlot - 1].GetCharacter(_role);
	}

	public void SetMovementLock( bool _statement , PlayerSlot _playerSlot )
	{
		teamManagerList[(int)_playerSlot - 1].LockMovement(_statement);
	}

	public FormationState GetTeamFormationState( PlayerSlot _playerSlot )
	{
		return teamManagerList[(int)_playerSlot - 1].GetState;
	}

	public void SetTeamFormationState( FormationState _state , PlayerSlot _playerSlot )
	{
		teamManagerList[(int)_playerSlot - 1].SetState(_state);
	}

	public CharacterController GetCharacterCloserToTheBall( Vector3 _landPos , PlayerSlot _playerSlot )
	{
		return teamManagerList[(int)_playerSlot - 1].DetectBall(_landPos);
	}

	public bool CheckPlayerAtBallLandPos( float _range , PlayerSlot _playerSlot )
	{
		return teamManagerList[(int)_playerSlot - 1].PlayerAtTheBallLandPos(_range);
	}

	public void SetMainCharacter( CharacterController _cc , PlayerSlot _playerSlot )
	{
		teamManagerList[(int)_playerSlot - 1].ChangeMainCharacter(_cc);
	}

	public CharacterController GetMainCharacter( PlayerSlot _playerSlot )
	{
		return teamManagerList[(int)_playerSlot - 1].GetMainCharacter;
	}

	public void SetMainCharacterUnderAiCountrol( bool _statement , PlayerSlot _playerSlot)
	{
		teamManagerList[(int)_playerSlot - 1].GetMainCharacter.TemporyTurnOffPlayerControl(_statement);
	}

	public void SetMainCharacterSteady( bool _statement , PlayerSlot _playerSlot)
	{
		teamManagerList[(int)_playerSlot - 1].GetMainCharacter.TemporyTurnOffPlayerControl(_statement);
	}

//player controller test
	public void SetCharacterVelocity(CharacterController _characterController , Vector2 _velocity , bool isSteadyMovement = false )
	{
		//find the closest angle
		float l_angle = FindDirection( Vector2.zero , _velocity );

		// FindDirection measures the stick direction clockwise from its up axis, and the result is
		// snapped to one of eight 45-degree steps. For example, a stick at (0.9, 0.1) gives about
		// 84 degrees, which snaps to 90.
		l_angle = AngleSnap(l_angle , 8);

		// The velocity is the snapped direction at the stick's magnitude, multiplied by deltaTime,
		// MovementSpeed and the character's Acceration factor for that angle.
		_characterController.Velocity = MovementProcessing(_velocity , l_angle) * _characterController.MovementSpeed * _characterController.Acceration(l_angle , isSteadyMovement);

	}

	public AnimationStateType GetCharacterAnimationState( PlayerSlot _playerSlot)
	{
		return teamManagerList[(int)_playerSlot - 1].GetMainCharacter.GetAnimationState();
	}

	public float GetTravelDuration( AnimationsType _animationType , CharacterController _characterController, Vector3 _ballHitPosition ,  Vector3 _ballLandPos , StandPositionType _StandPosType , PlayerSlot _playerSlot )
	{
		return teamManagerList[(int)_playerSlot - 1].TimeToReach(_animationType , _characterController , _ballHitPosition , _ballLandPos , _StandPosType);
	}

	// set position for behaviour to have a testing colision after setting up animation
	public void SetPlayerActionPosition( AnimationsType _animationType , CharacterController _characterController, Vector3 _ballHitPosition ,  Vector3 _ballLandPosition , StandPositionType _StandPosType , bool _smoothMovement , float _travelTime , float _rotationTime , float _animationSpeed , PlayerSlot _playerSlot )
	{
		teamManagerList[(int)_playerSlot - 1].SetPlayerActionPosition(_animationType , _characterController , _ballHitPosition , _ballLandPosition , _StandPosType , _smoothMovement , _travelTime , _rotationTime , _animationSpeed );
	}

	/// <summary>
	/// Unlike the slot-based overload, this goes straight to the character without involving its
	/// team manager.
	/// </summary>
	public void SetPlayerActionPosition( CharacterController _characterController , Vector3 _goTo , Vector3 _lookAt , bool _smoothMovement , float _travelTime , float _rotationTime )
	{
		_characterController.SetActionPosition( _goTo , _lookAt , _smoothMovement , _travelTime , _rotationTime);
	}

	public void SetPlayerSmoothMovement( CharacterController _characterController , float _timeToDelay , bool _includeBlendingTime , PlayerSlot _playerSlot )
	{
		teamManagerList[(int)_playerSlot - 1].SmoothMovementSpeed(_characterController , _timeToDelay , _includeBlendingTime);
	}

	public void SetPlayerActionAnimation( AnimationsType _animationsType , CharacterController _characterController , float _delay , float _speed , PlayerSlot _playerSlot )
	{
		teamManagerList[(int)_playerSlot - 1].PlayCharacterAnimation(_animationsType, _characterController , _delay , _speed);
	}

	public float GetTravelDistance( CharacterController _characterController, float _time, PlayerSlot _playerSlot )
	{
		return teamManagerList[(int)_playerSlot - 1].CaculateTravelDistance( _characterController , _time);
	}

	public void BallOnMySide( bool _ballOnMySide , PlayerSlot _playerSlot )
	{
		teamManagerList[(int)_playerSlot - 1].BallOnMySide(_ballOnMySide);
	}

	private Vector3 MovementProcessing( Vector2 _velocity , float _angle)
	{
		// The Vector2 argument is widened to Vector3 here, so this is the stick magnitude.
		float l_vel = Vector3.Distance(Vector3.zero , _velocity);

		var l_PosToSet = CaculatorSetPos( _angle , l_vel , Vector2.zero);

		l_vel = Vector3.Distance(Vector3.zero , l_PosToSet);

		// Stick y becomes world z, so pushing up moves along +z; the result is already a per-frame
		// displacement.
		return new Vector3(l_PosToSet.x * Time.deltaTime , 0 , l_PosToSet.y * Time.deltaTime);

	}

	/// <summary>
	/// _direction is the number of sectors, each 360/_direction degrees wide (integer division) and
	/// centred on multiples of that step.
	/// </summary>
	private float AngleSnap( float _angle , int _direction)
	{
		//snap to closest direction
		//1,2,3,4,5,6,7,8 x 45 degree
		var l_snap = 360 / _direction;

		var l_downRange = l_snap * 0.5f;

		//increasing according loop
		float l_addAngle = 0;
		float l_minAngle = 0;
		float l_maxAngle = 0;

		for ( int i = 0; i <= _direction - 1; i++ )
		{
			l_addAngle = l_snap * i;

			l_minAngle = l_addAngle - l_downRange;

			l_maxAngle = l_addAngle + l_downRange;

			// Sector 0 straddles 0 and 360. Angles below 22.5 or from 337.5 upward pass no check
			// in the loop and reach the final return of 0, which gives the same result.
			if ( i == 0 )
			{
				if ( _angle - 360f >= l_minAngle && _angle < l_maxAngle )
				{
					return l_addAngle;
				}
			}
			else
			{
				// With 8 directions, an input of 100 degrees falls in sector 2 (67.5 to 112.5) and
				// snaps to 90.
				if ( _angle >= l_minAngle && _angle < l_maxAngle )
				{
					return l_addAngle;
				}
			}
		}

		return 0;
	}

	private Vector2 CaculatorSetPos( float _angle , float _range , Vector2 _origin)
	{
		// For an input a between 0 and 360, |a − 450| equals 450 − a, so the cosine and sine below
		// equal sin a and cos a. An input of 0 degrees gives (0, range) and 90 gives (range, 0),
		// turning the clockwise-from-up angle back into x and y.
		_angle -= 450;
		_angle = Mathf.Abs(_angle);
		Vector2 _location;
		float _degree = Mathf.Deg2Rad * _angle;

		_location.x = _origin.x + Mathf.Cos(_degree) * _range;
		_location.y = _origin.y + Mathf.Sin(_degree) * _range;

		return _location;
	}

	private float FindDirection(  Vector2 _origin , Vector2 _target )
	{
		Vector2 _dirVec = _target - _origin;

		//get angle value
		float _angle = Mathf.Atan2(_dirVec.x , _dirVec.y) * Mathf.Rad2Deg;

		//convert Vector2 to Angle Value
		if ( _angle < 0 )
		{
			_angle += 360;
		}

		return _angle;
	}

	/// <summary>
	/// Wraps by a single step of 360, so only inputs between −360 and 720 end in range; exactly 360
	/// is returned unchanged.
	/// </summary>
	private float SetAngle360( float _angle )
	{
		if ( _angle > 360f )
		{
			_angle -= 360f;
		}
		else if ( _angle < 0 )
		{
			_angle += 360f;
		}

		return _angle;
	}

	public void CharacterIndicator( bool TurnOn )
	{
		// Only the first team, PLAYER_1, has its indicator switched.
		teamManagerList[ 0 ].IndicatorSwitch( TurnOn );
	}

	public void Pause( bool _pause )
	{
		// Both indices are used directly, so these calls need both teams to have been created.
		teamManagerList[ 0 ].Pause( _pause );
		teamManagerList[ 1 ].Pause( _pause );
	}

	public void ResetRound()
	{
		// Re-runs each team manager's own Initialization; teams and characters are not recreated.
		teamManagerList[ 0 ].Initialization();
		teamManagerList[ 1 ].Initialization();
	}
}
