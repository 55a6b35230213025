/*
 * Each frame advances Timer and moves the object from its Awake scale toward ScaleSize while
 * fading the image's alpha from 1 to 0; Reset returns both to the start, and DoNotRun pauses
 * everything.
 */
using UnityEngine;
using UnityEngine.UI;

public class AutoTransition : MonoBehaviour {

	public Image image;
	public Vector3 ScaleSize;
	public float TransitionTime;

	public bool onAlpha = true;
	public bool onScale = true;

	float Timer;

	public bool DoNotRun;

	Vector3 orignalSize;
	void Awake()
	{
		orignalSize = gameObject.transform.localScale;
	}

	void Update()
	{
		if (DoNotRun == false) {
			Timer += Time.deltaTime;
			
			if(onScale)
			{
				gameObject.transform.localScale = Vector3.Lerp(orignalSize,ScaleSize,Timer / TransitionTime);
			}
			
			if(onAlpha)
			{
				// Both colors are rebuilt from the current rgb, so only alpha moves: at half of
				// TransitionTime alpha is 0.5, and past it Lerp clamps at 0.
				image.color = Color.Lerp( new Color(image.color.r,image.color.g,image.color.b,1), new Color(image.color.r,image.color.g,image.color.b,0), Timer / TransitionTime);
			}
		}
	}

	public void Reset()
	{
		Timer = 0;
		if(onAlpha)
		{
			image.color = new Color(image.color.r,image.color.g,image.color.b,1);
		}
		if(onScale)
		{
			gameObject.transform.localScale = orignalSize;
		}
	}
}
