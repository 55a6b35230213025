/*
 * Shows debug figures on three UI Text boxes every frame: frame rate figures, hit and fail counts,
 * and the current shoot method number. Other code reports hits, fails and the shoot number through
 * the public methods, and Update only displays those values.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
public class DisplayDebugInformation : MonoBehaviour 
{
	public Text TextBox_1;
	public Text TextBox_2;
	public Text TextBox_3;

	float frameRate;

	float lowestFrameRate;

	float num;
	List<float> averageFrame = new List<float>();

	float avgLowestFrameRate = 60f;


	/// <summary>
	/// Each FPS sample covers 0.1 s; timeLeft starts at zero, so the first frame closes an interval
	/// at once.
	/// </summary>
	float updateInterval = 0.1f;
	float accum; // FPS accumulated over the interval
	float frames; // Frames drawn over the interval
	float timeLeft; // Left time for current interval

	public bool DisplayFrameRate;
	public bool DisplayHitCount;

	int fail_Count;
	int success_Count;

	int shootNum;
	void Start()
	{
		shootNum = 0;
	}

	void Update()
	{
		FrameRateCheck();
		FailCounter();
		TextBox_3.text = "   " + shootNum;
	}

	private void FailCounter()
	{
		if ( DisplayHitCount )
		{
			TextBox_1.text = "Hit: " + success_Count;
			TextBox_2.text = "Fail: " + fail_Count;
		}
	}

	public void ShootMethodNum( int _num )
	{
		shootNum = _num;
	}

	public void SuccessCounter()
	{
		success_Count ++;
	}

	public void addFailCount()
	{
		fail_Count ++;
	}

	private void FrameRateCheck()
	{
		if ( TextBox_1  != null)
		{
			timeLeft -= Time.deltaTime;
			// timeScale divided by deltaTime is one frame's rate: at deltaTime 0.02 and timeScale
			// 1 it adds 50, and the sample is accum divided by frames.
			accum += Time.timeScale / Time.deltaTime;
			++frames;

			// Interval ended - update GUI text and start new interval
			if ( timeLeft <= 0.0 )
			{
				if ( DisplayFrameRate )
				{
					TextBox_1.text = "" + (accum / frames).ToString ("f2");
				}
				averageFrame.Add( accum / frames);

				timeLeft = updateInterval;
				accum = 0.0F;
				frames = 0;
			}

			// After ten samples, about one second, their mean is shown on TextBox_2 and the
			// samples are cleared.
			if ( averageFrame.Count >= 10 && TextBox_2 != null)
			{

				lowestFrameRate = 60;
				num = 0;

				foreach( var x in averageFrame)
				{
					num += x;
					if(x < lowestFrameRate)
					{

						lowestFrameRate = x;
						avgLowestFrameRate = (avgLowestFrameRate + x) * 0.5f;
					}
				}

				if ( DisplayFrameRate )
				{
					TextBox_2.text = "" + (num/averageFrame.Count).ToString ("f2");
				}

				averageFrame.Clear();
			}
		}
	}
}
