/*
 * Builds a fixed table of per-action limits once, in the constructor: largest angle, curve type,
 * allowed strengths and the game states in which the action may be used. GetActionList filters the
 * table by a requested strength and a game state, while the other lookups answer for one action.
 * Strength and GameState are both tested as bit flags, so one entry can allow several strengths or
 * states.
 */
using System;
using System.Collections.Generic;

public class CharacterActionDataCollection
{
	private Dictionary<ActionType, ActionProperty> dataLookUp;

	/// <summary>
	/// Read-only record for one action; SpecialStateOwners is the set of states the action is
	/// allowed in.
	/// </summary>
	private class ActionProperty {
		public readonly float MaxAngle;
		public readonly CurveType Curve;
		public readonly Strength Strength;
		private readonly GameState SpecialStateOwners;

		public ActionProperty(float maxAngle, CurveType curve, Strength strength, GameState specialStateOwners) {
			this.MaxAngle = maxAngle;
			this.Curve = curve;
			this.Strength = strength;
			this.SpecialStateOwners = specialStateOwners;
		}

		public bool IsUsableInState(GameState state) {
			// Every bit of state must lie inside the allowed set: an entry built with
			// GameState.Serve passes for Serve but fails for Serve combined with another flag, and
			// a state of zero passes for every entry.
			return (this.SpecialStateOwners & state) == state;
		}
	}

	public CharacterActionDataCollection() {
		dataLookUp = new Dictionary<ActionType, ActionProperty>();

		dataLookUp[ActionType.Spike] = new ActionProperty((float)Math.PI,
			CurveType.StrikeFast, Strength.Strong, GameState.All - (int)(GameState.Attacking));
		dataLookUp[ActionType.Sunback] = new ActionProperty((float)Math.PI,
			CurveType.StrikeFast, Strength.Strong, GameState.All - (int)(GameState.Attacking));


		dataLookUp[ActionType.BlockFront] = new ActionProperty((float)Math.PI,
			CurveType.LiftUp, Strength.Strong | Strength.Weak, GameState.All - (int)(GameState.Attacking));
		dataLookUp[ActionType.BlockSideFar] = new ActionProperty((float)Math.PI,
			CurveType.LiftUp, Strength.Strong | Strength.Weak, GameState.All - (int)(GameState.Attacking));
		dataLookUp[ActionType.BlockSideNear] = new ActionProperty((float)Math.PI,
			CurveType.LiftUp, Strength.Strong | Strength.Weak, GameState.All - (int)(GameState.Attacking));
		dataLookUp[ActionType.BlockHead] = new ActionProperty((float)Math.PI, 
			CurveType.LiftUp, Strength.Strong | Strength.Weak, GameState.All - (int)(GameState.Attacking));
		dataLookUp[ActionType.BlockHeadJump] = new ActionProperty((float)Math.PI, 
			CurveType.LiftUp, Strength.Strong | Strength.Weak, GameState.All - (int)(GameState.Attacking));

		dataLookUp[ActionType.ServeToss] = new ActionProperty((float)Math.PI, CurveType.LiftUp, Strength.Weak, GameState.Serve);
		dataLookUp[ActionType.ServeKick] = new ActionProperty((float)Math.PI, CurveType.StrikeSlow, Strength.Strong, GameState.Serve);
	}

	public List<ActionType> GetActionList(bool isStrongAttack, GameState gameState) {
		List<ActionType> usableActions = new List<ActionType>();
		Strength strength = isStrongAttack ? Strength.Strong : Strength.Weak;
		// Results follow the dictionary's enumeration order, and the list is empty when nothing
		// matches.
		foreach(ActionType actionType in dataLookUp.Keys){
			ActionProperty actionProperty = dataLookUp[actionType];
			// Same subset test for strength: blocks, stored as Strong | Weak, pass for both
			// requests, Spike and Sunback only for strong, ServeToss only for weak.
			if(actionProperty.IsUsableInState(gameState) && (actionProperty.Strength & strength) == strength){
				usableActions.Add(actionType);
			}
		}
		return usableActions;
	}

	public bool IsActionExecutableAtAngle(ActionType actionType, float angle) {
		// Indexes directly, so an action missing from the table throws KeyNotFoundException,
		// unlike the two getters below. Every entry uses π, so any angle up to π passes.
		return angle <= dataLookUp[actionType].MaxAngle;
	}

	public CurveType GetCurveType(ActionType actionType) {
		// Actions missing from the table fall back to LiftUp.
		return dataLookUp.ContainsKey(actionType) ? dataLookUp[actionType].Curve : CurveType.LiftUp;
	}

	public Strength GetStrength(ActionType actionType) {
		// A missing action is reported as Strong | Weak, so IsInterchangeableStrength returns true
		// for it.
		return dataLookUp.ContainsKey(actionType) ? dataLookUp[actionType].Strength : Strength.Strong | Strength.Weak;
	}

	public bool IsInterchangeableStrength(ActionType actionType) {
		return GetStrength(actionType) == (Strength.Strong | Strength.Weak);
	}
}
