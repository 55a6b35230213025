/*
 * Holds five per-level AI probabilities and returns the one for a level from 1 to 5.
 */
using UnityEngine;

public class AIData {
	float[] aiProbability = new float[5];

	public AIData(float level1, float level2, float level3, float level4, float level5)
	{
		aiProbability[0] = level1;
		aiProbability[1] = level2;
		aiProbability[2] = level3;
		aiProbability[3] = level4;
		aiProbability[4] = level5;
	}
	public float GetProbability (int targetLevel)
	{
		// Levels outside 1 to 5 log an error and yield zero.
		if (targetLevel < 1 || targetLevel > 5) {
			Debug.LogError("AIData: Inserted level doesn't supported");
			return 0.0f;
		} else {
			return aiProbability[(targetLevel - 1)];
		}
	}
}
