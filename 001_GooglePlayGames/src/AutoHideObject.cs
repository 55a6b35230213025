/*
 * Hides its GameObject once it has been active for TimeToHide seconds, unless isTimerOff is set,
 * then refills the countdown; Start and Reset reapply the fixed local rotation.
 */
using UnityEngine;

public class AutoHideObject : MonoBehaviour {

	public float TimeToHide = 1;
	public bool isTimerOff;
	float TimeLeft;
	public Vector3 Rotation;

	void Start()
	{
		TimeLeft = TimeToHide;
		gameObject.transform.localEulerAngles = Rotation;
	}

	void Update () {
		if (gameObject.activeSelf == true && !isTimerOff) {
			TimeLeft = TimeLeft - Time.deltaTime;
			if(TimeLeft < 0)
			{
				gameObject.SetActive(false);

				TimeLeft = TimeToHide;
			}
		}
	}

	public void Reset()
	{
		gameObject.transform.localEulerAngles = Rotation;
			
		TimeLeft = TimeToHide;

	}

	public void TurnOff()
	{
		TimeLeft = -1;

		gameObject.SetActive(false);
	}
}
