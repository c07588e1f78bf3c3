/*
 * Drives an achievement banner that slides up into a screen-anchored spot, stays a few seconds,
 * then slides back down and hides. Start turns PositionX/PositionY into a world point through
 * thisCamera, parks the window 5 units below it and sets the slide speed. WindowOpen fills the
 * second text line and starts the rise. Update moves the window by wndDir each frame, and once the
 * window rests open it counts windowTime down and calls WindowClose.
 */
using UnityEngine;

[System.Serializable]
public class AchievementReached : MonoBehaviour
{
    public Camera			thisCamera;
    public float			PositionX;
    public float			PositionY;
    public MenuLabel		textLine2;
    public float			transitionTime;

    float					startPosY;
    float					endPosY;
    GameObject				windowObject;
    float					windowStep;
    float					windowTime;
    bool					isInit;
    float					wndDir;
    bool					opened;

    public AchievementReached()
    {
        transitionTime = 1f;
        windowStep = 1f;
        windowTime = 4f;
    }

    public virtual void Start()
    {
        // Orthographic size is half the view height, so this fixes the visible width at 21.3 world
        // units on any aspect ratio; at 1920x1080 the size is 10.65*1080/1920 ≈ 5.99.
        thisCamera.orthographicSize = (10.65f / Screen.width) * Screen.height;
		
		float tx = Screen.width * thisCamera.rect.x;
		float ty = Screen.height * (1 - (thisCamera.rect.y + thisCamera.rect.height));
		ty = 0;
		float tw = Screen.width * thisCamera.rect.width;
		float th = Screen.height * thisCamera.rect.height;
		// PositionX runs left to right across the camera rect and PositionY runs down from the
		// top: with a full-screen rect at 1920x1080, 0.5 and 0.1 give pixel (960, 972).
		float cx = tx + (tw * PositionX);
		float cy = Screen.height - (ty + (th * PositionY));

        Vector3 tWorld = thisCamera.ScreenToWorldPoint(new Vector3(cx, cy, 0f));
        endPosY = tWorld.y;
        startPosY = tWorld.y - 5f;

        transform.position = new Vector3(tWorld.x, startPosY, transform.position.z);
        windowObject = transform.FindChild("Window").gameObject;

        // Speed is in units per second so the 5-unit rise takes transitionTime seconds, e.g. 5
        // units/s for 1 second; a zero or negative time keeps the default of 1.
        if (transitionTime > 0) windowStep = (endPosY - startPosY) / transitionTime;
        windowObject.SetActive(false);
    }

    public virtual void Update()
    {
        Vector3 tp = new Vector3();

        if (wndDir > 0)
        {
            tp = transform.position;
            tp.y += (wndDir * Time.deltaTime);
            if (tp.y > endPosY)
            {
                tp.y = endPosY;
                wndDir = 0f;
            }
            transform.position = tp;
        }
        else if (wndDir < 0)
        {
            tp = transform.position;
            tp.y += (wndDir * Time.deltaTime);
            if (tp.y < startPosY)
            {
                tp.y = startPosY;
                wndDir = 0f;
                windowObject.SetActive(false);
            }
            transform.position = tp;
        }
        else if ((wndDir == 0) && (opened))
        {
            windowTime -= Time.deltaTime;
            // WindowOpen resets windowTime to 5, so the banner closes itself about 5 seconds after
            // it finishes rising.
            if (windowTime <= 0)
            {
                windowTime = 0f;
                WindowClose();
            }
        }
    }

    public virtual void WindowOpen(string achName)
    {
        // Calls made while the banner is already open are ignored, so a second achievement does
        // not replace the shown text.
        if (!opened)
        {
            Time.timeScale = 1f;
            opened = true;
            windowObject.SetActive(true);
            wndDir = windowStep;
            windowTime = 5f;
            textLine2.setText(achName);
        }
    }

    public virtual void WindowClose()
    {
        Time.timeScale = 1f;
        opened = false;
        // A negative speed makes Update slide the window back down and deactivate it at startPosY.
        wndDir = 0f - windowStep;
    }

    public virtual bool isOpened()
    {
        return opened;
    }

    public virtual void Main() { }
}
