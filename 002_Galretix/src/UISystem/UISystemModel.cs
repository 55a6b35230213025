/*
 * Drives the show and hide animations for a UI panel whose settings and cached references live on
 * a sibling UISystemView. SetActive picks an in or out transition from the view's transitionType
 * and starts a LeanTween slide, fade, scale or rotation. Each tween takes its duration from
 * SetSpeed and its easing and delay from the view, and ends in OnComplete, which fires the view's
 * one-shot callback. BackToStartingPosition and GoToOutsidePosition compute the hidden placements
 * those tweens move between, and ActivationOnStart sets the panel's initial state from
 * activationType. Every method reads the view reference taken in Awake, so calls must come after
 * Awake.
 */
namespace UISystem
{
    using System;
    using UnityEngine;

    public class UISystemModel : MonoBehaviour
    {
        private UISystemView uiSystemView;

        private void Awake()
        {
            // Needs a UISystemView on the same GameObject; UISystemView requires this component,
            // so the two are added together.
            this.uiSystemView = base.GetComponent<UISystemView>();
        }

        /// <summary>
        /// Puts the panel in the hidden state an in-transition starts from. For SLIDE this is just
        /// outside the bound on the slide-in side, or customPos when isCustom is set. For POP it is
        /// originPos at the pop-out scale, and for any other type it is plain originPos.
        /// </summary>
        public void BackToStartingPosition()
        {
            if (uiSystemView.transitionType == TransitionType.SLIDE)
            {
                if (uiSystemView.isCustom)
                {
                    uiSystemView.myRectTransform.position = uiSystemView.customPos;
                }
                else
                {
                    switch (uiSystemView.transitionSlideIn)
                    {
                        case SlideInDirection.LEFT:
                            // The centre sits half the panel's canvas-scaled width left of
                            // minBoundX, so the panel's right edge lands on the bound, and the int
                            // cast truncates toward zero. Example: minBoundX -1000, width 400 and
                            // scale 1 give x = -1000 - 200 = -1200.
                            uiSystemView.myRectTransform.position = new Vector3((int)(uiSystemView.minBoundX - (uiSystemView.myRectTransform.rect.width * uiSystemView.myCanvasRectTransform.localScale.x) / 2f), uiSystemView.originPos.y, uiSystemView.originPos.z);
                            break;

                        case SlideInDirection.RIGHT:
                            // Mirror of LEFT: the panel's left edge lands on maxBoundX.
                            uiSystemView.myRectTransform.position = new Vector3((int)(uiSystemView.maxBoundX + ((uiSystemView.myRectTransform.rect.width * uiSystemView.myCanvasRectTransform.localScale.x) / 2f)), uiSystemView.originPos.y, uiSystemView.originPos.z);
                            break;

                        case SlideInDirection.TOP:
                            // Same rule on the y axis with the canvas-scaled height, so the bottom
                            // edge lands on maxBoundY.
                            uiSystemView.myRectTransform.position = new Vector3(uiSystemView.originPos.x, (int)(uiSystemView.maxBoundY + ((uiSystemView.myRectTransform.rect.height * uiSystemView.myCanvasRectTransform.localScale.y) / 2f)), uiSystemView.originPos.z);
                            break;

                        case SlideInDirection.BOTTOM:
                            uiSystemView.myRectTransform.position = new Vector3(uiSystemView.originPos.x, (int)(uiSystemView.minBoundY - ((uiSystemView.myRectTransform.rect.height * uiSystemView.myCanvasRectTransform.localScale.y) / 2f)), uiSystemView.originPos.z);
                            break;
                    }
                }
            }
            else if (uiSystemView.transitionType == TransitionType.POP)
            {
                // Starts from the pop-out scale so that PopIn can grow the panel back to 1.
                uiSystemView.myRectTransform.localScale = this.PopOutValue();
                uiSystemView.myRectTransform.position = uiSystemView.originPos;
            }
            else
            {
                uiSystemView.myRectTransform.position = uiSystemView.originPos;
            }
        }

        /// <summary>
        /// Gives the hidden end point of an out-transition without moving anything; callers assign
        /// it or tween to it. SLIDE uses customPos or the slide-out side, mirroring
        /// BackToStartingPosition.
        /// </summary>
        public Vector2 GoToOutsidePosition()
        {
            Vector2 zero = Vector2.zero;
            if (uiSystemView.transitionType == TransitionType.SLIDE)
            {
                if (uiSystemView.isCustom)
                {
                    zero = uiSystemView.customPos;
                }
                else
                {
                    switch (uiSystemView.transitionSlideOut)
                    {
                        case SlideOutDirection.LEFT:
                            zero = new Vector3((int)(uiSystemView.minBoundX - ((uiSystemView.myRectTransform.rect.width * uiSystemView.myCanvasRectTransform.localScale.x) / 2f)), uiSystemView.originPos.y, uiSystemView.originPos.z);
                            break;

                        case SlideOutDirection.RIGHT:
                            zero = new Vector3((int)(uiSystemView.maxBoundX + ((uiSystemView.myRectTransform.rect.width * uiSystemView.myCanvasRectTransform.localScale.x) / 2f)), uiSystemView.originPos.y, uiSystemView.originPos.z);
                            break;

                        case SlideOutDirection.TOP:
                            zero = new Vector3(uiSystemView.originPos.x, (int)(uiSystemView.maxBoundY + ((uiSystemView.myRectTransform.rect.height * uiSystemView.myCanvasRectTransform.localScale.y) / 2f)), uiSystemView.originPos.z);
                            break;

                        case SlideOutDirection.BOTTOM:
                            zero = new Vector3(uiSystemView.originPos.x, (int)(uiSystemView.minBoundY - ((uiSystemView.myRectTransform.rect.height * uiSystemView.myCanvasRectTransform.localScale.y) / 2f)), uiSystemView.originPos.z);
                            break;
                    }
                }
            }
            else
            {
                // Every type other than SLIDE gets the left-side point. FADE and POP reach this
                // branch from ActivationOnStart's HIDE case, which parks the panel there.
                zero = new Vector3((int)(uiSystemView.minBoundX - ((uiSystemView.myRectTransform.rect.width * uiSystemView.myCanvasRectTransform.localScale.x) / 2f)), uiSystemView.originPos.y, uiSystemView.originPos.z);
            }
            return zero;
        }

        /// <summary>
        /// Gives the scale a popped-out panel ends at. HORIZONTAL keeps the width and flattens the
        /// height to 0, VERTICAL does the reverse, CENTER shrinks to a point and REVERSE grows to
        /// 1.5. Any other value yields zero.
        /// </summary>
        public Vector2 PopOutValue()
        {
            Vector2 vector = Vector2.zero;
            switch (uiSystemView.popDirection)
            {
                case PopDirection.HORIZONTAL:
                    vector = new Vector2(1f, 0f);
                    break;

                case PopDirection.VERTICAL:
                    vector = new Vector2(0f, 1f);
                    break;

                case PopDirection.CENTER:
                    vector = new Vector2(0f, 0f);
                    break;

                case PopDirection.REVERSE:
                    vector = new Vector2(1.5f, 1.5f);
                    break;
            }
            return vector;
        }

        /// <summary>
        /// For NONE, STAY and HIDE this sets the first state with no animation. For ACTIVE it
        /// resets and then animates a show, and for DEACTIVE it resets and then animates a hide. A
        /// transitionType with no case under an activation type, such as FLIP, falls through to
        /// break and does nothing.
        /// </summary>
        public void ActivationOnStart(bool _isActive)
        {
            switch (uiSystemView.activationType)
            {
                case ActivationType.NONE:
                    return;

                case ActivationType.STAY:
                    switch (uiSystemView.transitionType)
                    {
                        case TransitionType.SLIDE:
                            // STAY shows the panel at once: SLIDE snaps to originPos, and POP
                            // changes nothing.
                            uiSystemView.myRectTransform.position = uiSystemView.originPos;
                            return;

                        case TransitionType.FADE:
                            uiSystemView.myGroup.alpha = 1f;
                            return;

                        case TransitionType.POP:
                            return;
                    }
                    break;

                case ActivationType.HIDE:
                    switch (uiSystemView.transitionType)
                    {
                        case TransitionType.SLIDE:
                            this.BackToStartingPosition();
                            return;

                        case TransitionType.FADE:
                            // A faded-out panel is also moved to the left off-screen point, so
                            // besides being transparent it sits outside the bounds.
                            uiSystemView.myRectTransform.position = this.GoToOutsidePosition();
                            uiSystemView.myGroup.alpha = 0f;
                            return;

                        case TransitionType.POP:
                            uiSystemView.myRectTransform.position = this.GoToOutsidePosition();
                            uiSystemView.myRectTransform.localScale = Vector2.zero;
                            return;
                    }
                    break;

                case ActivationType.ACTIVE:
                    switch (uiSystemView.transitionType)
                    {
                        case TransitionType.SLIDE:
                            this.BackToStartingPosition();
                            this.SetActive(true);
                            return;

                        case TransitionType.FADE:
                            this.BackToStartingPosition();
                            // Alpha is zeroed so the panel starts transparent; for FADE,
                            // BackToStartingPosition has already returned it to originPos.
                            uiSystemView.myGroup.alpha = 0f;
                            this.SetActive(true);
                            return;

                        case TransitionType.POP:
                            this.BackToStartingPosition();
                            this.SetActive(true);
                            return;
                    }
                    break;

                case ActivationType.DEACTIVE:
                    switch (uiSystemView.transitionType)
                    {
                        case TransitionType.SLIDE:
                            // No reset here, so the slide-out starts from wherever the panel is
                            // now.
                            this.SetActive(false);
                            return;

                        case TransitionType.FADE:
                            this.BackToStartingPosition();
                            // The panel is made fully visible, matching the 1 that FadeOut starts
                            // from.
                            uiSystemView.myGroup.alpha = 1f;
                            this.SetActive(false);
                            return;

                        case TransitionType.POP:
                            this.BackToStartingPosition();
                            // BackToStartingPosition left the pop-out scale, so the scale is set
                            // back to 1 before PopOut shrinks it.
                            uiSystemView.myRectTransform.localScale = new Vector2(1f, 1f);
                            this.SetActive(false);
                            return;
                    }
                    break;
            }
        }

        /// <summary>
        /// Public entry point for a show or hide request; UISystemView.SetActive forwards here.
        /// </summary>
        public void SetActive(bool _isActive)
        {
            if (_isActive)
            {
                this.TransitionActive();
            }
            else
            {
                this.TransitionDeactive();
            }
        }

        /// <summary>
        /// Only the four listed types animate. Any other value starts no tween, so OnComplete never
        /// fires.
        /// </summary>
        private void TransitionActive()
        {
            switch (uiSystemView.transitionType)
            {
                case TransitionType.SLIDE:
                    this.SlideIn();
                    break;

                case TransitionType.FADE:
                    this.FadeIn();
                    break;

                case TransitionType.POP:
                    this.PopIn();
                    break;

                case TransitionType.FLIP:
                    this.FlipIn();
                    break;
            }
        }

        private void TransitionDeactive()
        {
            switch (uiSystemView.transitionType)
            {
                case TransitionType.SLIDE:
                    this.SlideOut();
                    break;

                case TransitionType.FADE:
                    this.FadeOut();
                    break;

                case TransitionType.POP:
                    this.PopOut();
                    break;

                case TransitionType.FLIP:
                    this.FlipOut();
                    break;
            }
        }

        private void SlideIn()
        {
            // Jumps off-screen first so the move starts from the slide-in side, then tweens to
            // originPos.
            this.BackToStartingPosition();
            LeanTween.move(base.gameObject, uiSystemView.originPos, this.SetSpeed()).setEase(uiSystemView.movementType).setDelay(uiSystemView.delayTime).setOnComplete(() => {
                this.OnComplete();
            });
        }

        private void SlideOut()
        {
            // No reset: the panel moves from its current position to the slide-out point.
            Vector2 vector = this.GoToOutsidePosition();
            LeanTween.move(base.gameObject, vector, this.SetSpeed()).setEase(uiSystemView.movementType).setDelay(uiSystemView.delayTime).setOnComplete(() => {
                this.OnComplete();
            });
        }

        private void FadeIn()
        {
            // For FADE this moves the panel to originPos. Alpha is then driven from 0 to 1 through
            // SetAlpha on each tween update.
            this.BackToStartingPosition();
            LeanTween.value(base.gameObject, new Action<float>(this.SetAlpha), 0f, 1f, this.SetSpeed()).setEase(uiSystemView.movementType).setDelay(uiSystemView.delayTime).setOnComplete(() => {
                this.OnComplete();
            });
        }

        private void FadeOut()
        {
            // Position is left untouched and only alpha goes from 1 to 0, so a faded-out panel
            // stays where it was.
            LeanTween.value(base.gameObject, new Action<float>(this.SetAlpha), 1f, 0f, this.SetSpeed()).setEase(uiSystemView.movementType).setDelay(uiSystemView.delayTime).setOnComplete(() => {
                this.OnComplete();
            });
        }

        private void PopIn()
        {
            // Sets the pop-out scale first, then grows the panel to (1, 1).
            this.BackToStartingPosition();
            LeanTween.scale(base.gameObject, new Vector2(1f, 1f), this.SetSpeed()).setEase(uiSystemView.movementType).setDelay(uiSystemView.delayTime).setOnComplete(() => {
                this.OnComplete();
            });
        }

        private void PopOut()
        {
            // Shrinks the panel toward the pop-out scale (or, for REVERSE, enlarges it) and stops
            // there.
            Vector2 vector = this.PopOutValue();
            LeanTween.scale(base.gameObject, vector, this.SetSpeed()).setEase(uiSystemView.movementType).setDelay(uiSystemView.delayTime).setOnComplete(() => {
                this.OnComplete();
            });
        }

        private void FlipIn()
        {
            // Turns a full 360 degrees around the up axis, ending at the start angle. FlipIn and
            // FlipOut do the same motion, so neither one hides the panel.
            LeanTween.rotateAround(base.gameObject, Vector3.up, 360f, this.SetSpeed()).setEase(uiSystemView.movementType).setDelay(uiSystemView.delayTime).setOnComplete(() => {
                this.OnComplete();
            });
        }

        private void FlipOut()
        {
            LeanTween.rotateAround(base.gameObject, Vector3.up, 360f, this.SetSpeed()).setEase(uiSystemView.movementType).setDelay(uiSystemView.delayTime).setOnComplete(() => {
                this.OnComplete();
            });
        }

        /// <summary>
        /// The callback is single-use: it is cleared as it fires, so a caller must set it again
        /// before each transition; one it sets for the next transition is kept.
        /// </summary>
        private void OnComplete()
        {
            Action onComplete = uiSystemView.OnComplete;
            uiSystemView.OnComplete = null;
            if (onComplete != null)
            {
                onComplete();
            }
        }

        /// <summary>
        /// Maps transitionSpeed s to a duration in seconds as (11 - s) / 10, so a higher speed
        /// means a shorter transition. Example: the default 6 gives 0.5, 1 gives 1.0 and 11 gives
        /// 0. Zero or anything above 11 gives 0, and a negative s passes the check, so -1 gives
        /// 1.2.
        /// </summary>
        private float SetSpeed()
        {
            float num = 0f;
            if ((uiSystemView.transitionSpeed != 0) && (uiSystemView.transitionSpeed <= 11))
            {
                num = (11 - uiSystemView.transitionSpeed) / 10f;
            }
            return num;
        }

        /// <summary>
        /// Update callback for the fade tweens; CanvasGroup alpha applies to the panel and all of
        /// its children.
        /// </summary>
        private void SetAlpha(float _alpha)
        {
            uiSystemView.myGroup.alpha = _alpha;
        }
    }
}
