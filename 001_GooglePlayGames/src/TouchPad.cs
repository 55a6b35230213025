/*
 * Turns touches on an on-screen pad into a direction vector. Each frame, Screenfix sizes and
 * places the pad image from the screen size, and every touch is passed to Controller. A touch that
 * begins inside the pad claims it by finger ID. While that finger moves or rests, its offset from
 * the anchor point is sent through onTouchPad, and the pad is released when the finger ends.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TouchPad : MonoBehaviour
{

    public System.Action<string, Vector2> onTouchPad;
    public System.Action onReduceSpeed;
    /// <summary>
    /// True from a Began touch inside the pad until that same finger ends or is cancelled.
    /// </summary>
    bool touchingThePad;
    int padFingerId;
    public Rect TouchPadGUI;
    public Image TouchPadImage;
    float size;
    Vector2 point;
    public bool KeyBoard;
    public bool Mouse;
    Vector2 padPos;
    Vector2 padSize;
    float dummyValue;
    float distance;
    Vector3 newPos;
    Vector2 speedPoint;

    float maxDistance = 50.0f;
    public float Sensetive = 40.0f;

    List<Vector2> touchList = new List<Vector2>();
    float touchNum;
    public Image touchLocation;
    public bool debugMode;




    // Use this for initialization
    void Start()
    {
        if (TouchPadImage == null)
            TouchPadImage = GameObject.Find("TouchPadUI").GetComponent<Image>();

    }

    // Update is called once per frame
    void Update()
    {
        if (TouchPadImage != null)
        {
            TouchPadInput();
            Screenfix();
           
        }
    }
    void Screenfix()
    {
        // Recomputed every frame so the pad bounds follow the screen size; on a 1920x1080 screen
        // the pad is 288 pixels square at (384, 216).
        TouchPadImage.rectTransform.sizeDelta = new Vector2(Screen.width * 0.15f, Screen.width * 0.15f);
        TouchPadImage.rectTransform.anchoredPosition = new Vector2(Screen.width * 0.2f, Screen.height * 0.2f);
        padPos = TouchPadImage.rectTransform.anchoredPosition;
        padSize = TouchPadImage.rectTransform.sizeDelta;

    }
    void TouchPadInput()
    {
        int touchCount = Input.touchCount;

        if (touchCount > 0)
        {
            for (int i = 0; i < touchCount; i++)
            {
                Touch touch = Input.GetTouch(i);
                Controller(touch);
            }
        }
    }

    void Controller(Touch touch)
    {
        // Treats padPos as the pad's centre in screen pixels and accepts touches strictly inside
        // the square.
        if (touch.position.x < padPos.x + padSize.x * 0.5f )
        {
            if (touch.position.x > padPos.x - padSize.x * 0.5f)
            {
                if (touch.position.y < padPos.y + padSize.y * 0.5f)
                {
                    if (touch.position.y > padPos.y - padSize.y * 0.5f)
                    {
                        // Only the first touch to begin claims the pad; others starting inside
                        // while it is held fall through and are ignored.
                        if (touch.phase == TouchPhase.Began && !touchingThePad)
                        {
                            touchingThePad = true;
                            padFingerId = touch.fingerId;
                            point = touch.position;
                            touchList.Add(touch.position);
                            return;
                        }
                    }
                }
            }
        }

        if (touch.phase == TouchPhase.Moved || touch.phase == TouchPhase.Stationary)
        {
            if (touchingThePad && touch.fingerId == padFingerId)
            {
                distance = Vector2.Distance(point, touch.position);
                touchNum++;
                // Past maxDistance, the anchor point resets to the first recorded touch. Outside
                // debugMode, touchList holds only the starting touch, so the anchor stays there.
                if (distance > maxDistance)
                {
                    distance = maxDistance;
                    if (debugMode && touchList.Count > 1)
                        touchList.RemoveAt(0);
                    point = touchList[0];
                }
                int m = touchList.Count - 1;
                float disNum = Vector2.Distance(touchList[m], touch.position);
                if (debugMode)
                if ( touch.phase != TouchPhase.Stationary && disNum > 2.5f )
                    touchList.Add(touch.position);
               
                newPos = touch.position - point;

                // Strength is quantised: under 25 pixels from the anchor the vector is limited to
                // length 0.5, otherwise to 1. A 30-pixel drag to the right gives (1, 0), a
                // 10-pixel drag gives (0.5, 0), and a 0.3-pixel drag gives (0.3, 0).
                if (distance < maxDistance * 0.5f)
                {
                    distance = maxDistance * 0.5f;
                }
                else
                {
                    distance = maxDistance;
                }
                newPos = Vector2.ClampMagnitude(newPos, distance / maxDistance);
                // onTouchPad must be assigned once the pad is held.
                onTouchPad("Direction Pad", newPos);
                return;
            }
        }
        // Only the finger that took the pad releases it when it ends.
        if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
        {
            if (touchingThePad && touch.fingerId == padFingerId)
            {
                touchingThePad = false;
                touchList.Clear();
              
            }
        }


    }
}
