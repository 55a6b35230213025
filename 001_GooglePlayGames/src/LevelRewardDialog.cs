/*
 * Runs the reward screen after a level: the earned stars pop in one after another, then reward
 * lines appear one per step, and each coin reward pushes the coin counter up from the reward
 * system's last known total. Show stores the claim callback and starts DoAnimation, which
 * schedules the star tweens (kept in activeTweens so they can be cancelled) and starts
 * DoRewardLinesAnimation as a coroutine timed to begin after the last star. A claim tap during the
 * animation cancels both, snaps everything to its end state and sets the coin counter to the final
 * total before the claim runs.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using Galretix.Framework.Util;

/// <summary>
/// Type and amount of one reward line.
/// </summary>
public class StoryRewardData
{
    public StoryRewardType type;
    public int amount;
}

public class LevelRewardDialog : DialogBehaviour
{
	private const float INITIAL_DELAY = 0.5f;

	private const float REWARD_APPEARANCE_INTERVAL = 0.4f;

	private const float STAR_APPEARANCE_INTERVAL = 0.2f;

	private const float STAR_ANIMATION_DURATION = 0.2f;

	private const float WINDOW_MIN_HEIGHT = 225f;

	private const float WINDOW_MAX_HEIGHT = 290f;

	private const float WINDOW_DELTA_HEIGHT = 65f;

	private const int MIN_LINES = 3;

	private const int MAX_LINES = 5;

	[SerializeField]
	private RectTransform resizeableWindow;

	[SerializeField]
	private List<GameObject> stars;

	[SerializeField]
	private List<GameObject> glows;

	[SerializeField]
	private List<LevelRewardLine> rewardLines;

	[SerializeField]
	private CanvasGroup sunburst;

	private Action onClaimCallback;

	/// <summary>
	/// The running reward-line coroutine, kept so a claim tap can stop it.
	/// </summary>
	private IEnumerator activeCoroutine;

	/// <summary>
	/// True from DoAnimation until a claim tap, or until the last reward line is shown when that
	/// line is a coin reward.
	/// </summary>
	private bool isAnimationRunning;

    private List<StoryRewardData> rewardData;

    private int current_rating;
    private int previous_rating;

    /// <summary>
    /// Star tweens from DoAnimation, cancelled by InvalidateToFinalState and cleared on each Show.
    /// </summary>
    private List<LTDescr> activeTweens = new List<LTDescr>();

	public void Show(LevelData data, int current_rating, int previous_rating, List<StoryRewardData> rewardData, Action onClaimCallback, Action onDismissCallback)
	{
		this.onClaimCallback -= onClaimCallback;
		this.onClaimCallback += onClaimCallback;
		// OnTapClaimButton is handed to the base Show together with the dismiss callback.
		this.Show(new Action(this.OnTapClaimButton), onDismissCallback);
        this.rewardData = rewardData;
        this.current_rating = current_rating;
        this.previous_rating = previous_rating;
        this.activeTweens.Clear();
        this.DoAnimation(data, current_rating, previous_rating, rewardData);
	}

	public void OnTapClaimButton()
	{
        Debug.Log("OnTapClaimButton");

        // The callback is taken and cleared at once, so a second tap finds null and returns
        // without doing anything.
        Action action = null;
        if (this.onClaimCallback != null)
        {
            action = this.onClaimCallback;
            this.onClaimCallback = null;
        }
        if(action == null)
        {
            return;
        }

        if (this.activeCoroutine != null)
		{
			base.StopCoroutine(this.activeCoroutine);
			this.activeCoroutine = null;
		}
        // While the animation runs, the coin counter has not reached its final value, so it is set
        // to the last known count plus every coin reward, and the claim runs when SetCoinValue
        // invokes it.
        if (this.isAnimationRunning)
		{
            this.InvalidateToFinalState();
            int current = Singleton<RewardSystem>.Instance.LastInvalidatedCoinsCount;
            for (int i = 0; i < rewardData.Count; i++)
            {
                if (rewardData[i].type == StoryRewardType.Coin)
                {
                    current += rewardData[i].amount;
                }
            }
            CoinUISystem.Instance.SetCoinValue(current, action);
		}
        else
        {
            action();
        }
        this.isAnimationRunning = false;
	}

    private void InvalidateToFinalState()
    {
        foreach(LTDescr descr in activeTweens)
        {
            descr.cancel();
        }
        for (int i = 0; i < this.stars.Count; i++)
        {
            GameObject appearing_star = this.stars[i];
            GameObject glow_star = this.glows[i];
            appearing_star.SetActive(i < current_rating);
            glow_star.SetActive(false);
            RectTransform normal = (RectTransform)appearing_star.transform;
            RectTransform glow = (RectTransform)glow_star.transform;
            float flip = 1;
            // The third star is mirrored on x, matching how DoAnimation scales it.
            if (i == 2)
            {
                flip = -1;
            }
            normal.localScale = new Vector3(flip, 1, 1);
            glow.localScale = Vector3.zero;
        }
        for (int j = 0; j < this.rewardLines.Count; j++)
        {
            if (j < this.rewardData.Count)
            {
                this.rewardLines[j].Show(this.rewardData[j].type, this.rewardData[j].amount, true);
            }
            else
            {
                this.rewardLines[j].Hide();
            }
        }
    }

    private void ResizeWindow(int lines)
	{
		// Each line beyond 3 adds half of 65, capped at 5 lines: 3 or fewer lines give 225, 4 give
		// 257.5 and 5 or more give 290, the range set by the WINDOW_ constants.
		int num = Mathf.Max(0, Mathf.Min(5, lines) - 3);
		float num2 = 225f + 65f * (float)num / 2f;
		this.resizeableWindow.sizeDelta = new Vector2(this.resizeableWindow.sizeDelta.x, num2);
	}

    private void DoAnimation(LevelData data, int current_rating, int previous_rating, List<StoryRewardData> rewardData)
	{
		this.isAnimationRunning = true;
        this.ResizeWindow(rewardData.Count);
		this.sunburst.alpha = 0f;
		LeanTween.value(base.gameObject, 0f, 1f, base.TransitionDuration).setOnUpdate(delegate(float val)
		{
			this.sunburst.alpha = val;
		});
		// Adds 0.4s for each earned star, so the reward lines start after the last star pops; with
		// 3 stars they start at 1.2 + 0.5 = 1.7s.
		float target_reveal_time = 0f;
		for (int i = 0; i < this.stars.Count; i++)
		{
			GameObject appearing_star = this.stars[i];
			GameObject glow_star = this.glows[i];
			appearing_star.SetActive(i < current_rating);
            glow_star.SetActive(i < current_rating);
            if (i < current_rating)
			{
				RectTransform normal = (RectTransform)appearing_star.transform;
				RectTransform glow = (RectTransform)glow_star.transform;
				normal.localScale = Vector3.zero;
				glow.localScale = Vector3.zero;
				Image star_img = normal.GetComponent<Image>();
				Image glow_star_img = glow.GetComponent<Image>();
				Color color = star_img.color;
				color.a = 1f;
				star_img.color = color;
				color = glow_star_img.color;
				color.a = 1f;
				glow_star_img.color = color;
                // Each star starts 0.4s after the previous one, on top of the 0.5s initial delay.
                float delay = REWARD_APPEARANCE_INTERVAL * i;
                Vector3 vector = Vector3.one * 1.2f;
                float flip = 1;
                if (i == 2)
                {
                    flip = -1;
                }
                vector.x *= flip;
                // Overshoots to 1.2 over 0.14s and plays the blink sound, then settles to 1 over
                // 0.06s while the glow fades out, so each pop takes 0.2s.
                this.activeTweens.Add(LeanTween.scale(normal, vector, 0.14f).setDelay(delay + 0.5f).setOnComplete(new Action(PlayStarBlinkSFX)));
                this.activeTweens.Add(LeanTween.scale(glow, vector, 0.14f).setDelay(delay + 0.5f));
                delay += 0.14f;
                vector = Vector3.one;
                vector.x *= flip;
                this.activeTweens.Add(LeanTween.scale(normal, vector, 0.060000002f).setDelay(delay + 0.5f));
                this.activeTweens.Add(LeanTween.scale(glow, vector, 0.060000002f).setDelay(delay + 0.5f));
                this.activeTweens.Add(LeanTween.alpha(glow, 0f, 0.060000002f).setDelay(delay + 0.5f));

                target_reveal_time += REWARD_APPEARANCE_INTERVAL;
			}
		}

		this.activeCoroutine = DoRewardLinesAnimation(rewardData, target_reveal_time + 0.5f, null);
		base.StartCoroutine(this.activeCoroutine);
	}

    private IEnumerator DoRewardLinesAnimation(List<StoryRewardData> rewardData, float delay = 0f, Action onCompleteCallback = null)
    {
        foreach (LevelRewardLine line in this.rewardLines)
        {
            line.Hide();
        }
        // Hides all lines first so none shows during the wait for the stars.
        yield return new WaitForSeconds(delay);

        // Starts from the reward system's last invalidated coin count and adds each coin reward in
        // turn, so the counter climbs step by step; from 1000 with rewards of 800 and 2000 it
        // shows 1800, then 3800.
        int lastTotal = Singleton<RewardSystem>.Instance.LastInvalidatedCoinsCount;
		for (int i = 0; i < this.rewardLines.Count; i++)
		{
            float additional_delay = 0;
			if (i < rewardData.Count)
			{
                this.rewardLines[i].Show(rewardData[i].type, rewardData[i].amount);
                if (rewardData[i].type == StoryRewardType.Coin)
                {
                    additional_delay = 0.5f;
                    lastTotal += rewardData[i].amount;
                    CoinUISystem.Instance.SetCoinValue(lastTotal);
                    if (i == rewardData.Count - 1)
                    {
                        isAnimationRunning = false;
                    }
                }
			}
			// Each line waits 0.4s, plus 0.5s after a coin line so the counter can move; lines
			// beyond the data still take 0.4s each.
			yield return new WaitForSeconds(REWARD_APPEARANCE_INTERVAL + additional_delay);
		}

        if (onCompleteCallback != null)
        {
            onCompleteCallback();
        }
        yield break;
    }

    private int ComputeReward(int base_reward, int current_rating, int previous_rating)
    {
        int reward = 0;
        // Sums base_reward, doubled for each star gained above previous_rating: going from 0 to 3
        // stars with a base of 100 gives 100 + 200 + 400 = 700, and no gain returns 0.
        for(int i = previous_rating + 1; i <= current_rating; i++)
        {
            reward += (int)Mathf.Pow(2, i - 1) * base_reward;
        }
        return reward;
    }

    private void PlayStarBlinkSFX()
	{
		GameAudio.Instance.Play(SFX.StarBlink, 0f, "InGame", false);
	}

    private void Update()
    {
        // Pressing S replays the animation with a fixed sample of five rewards.
        if (Input.GetKeyDown(KeyCode.S))
        {
            this.DoAnimation(new LevelData(), 3, 0, new List<StoryRewardData> { new StoryRewardData { }, new StoryRewardData { type = StoryRewardType.Coin, amount = 800}, new StoryRewardData { type = StoryRewardType.Coin, amount = 2000 }, new StoryRewardData { type = StoryRewardType.Coin, amount = 3000 }, new StoryRewardData { type = StoryRewardType.Coin, amount = 8000 } });
        }
    }
}
