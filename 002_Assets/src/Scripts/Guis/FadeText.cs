/*
 * Shows a timed message overlay placed at PositionX/PositionY on thisCamera's view. msgStart fades
 * the overlay in, showing only the shape child numbered like MainVars.lngCode. For a positive
 * time, Update counts that time down and then fades the overlay out. Both fades are Animator
 * triggers.
 */
using UnityEngine;

[System.Serializable]
public class FadeText : MonoBehaviour
{
    public Camera				thisCamera;
    public float				PositionX;
    public float				PositionY;
    Animator					thisAnimation;
    bool						timeCount;
    float						timeData;

    public virtual void Start()
    {
        // Keeps the visible width at 21.3 world units whatever the aspect ratio.
        thisCamera.orthographicSize = (10.65f / Screen.width)*Screen.height;
		
		float tx = Screen.width * thisCamera.rect.x;
		float ty = Screen.height * (1 - (thisCamera.rect.y + thisCamera.rect.height));
		ty = 0;
		float tw = Screen.width * thisCamera.rect.width;
		float th = Screen.height * thisCamera.rect.height;
		float cx = tx + (tw * PositionX);
		float cy = Screen.height - (ty + (th * PositionY));
		
        Vector3 tWorld = thisCamera.ScreenToWorldPoint(new Vector3(cx, cy, 0f));
        transform.position = new Vector3(tWorld.x, tWorld.y, transform.position.z);
        thisAnimation = (Animator)transform.GetComponent(typeof(Animator));
    }

    public virtual void Update()
    {
        if (timeCount)
        {
            timeData -= Time.deltaTime;
            // Example: after msgStart(2), the fade-out fires on the first frame once more than 2
            // seconds of deltaTime have passed.
            if (timeData < 0f)
            {
                fadeOut();
                timeData = 0f;
                timeCount = false;
            }
        }
    }

    void startObjects()
    {
        GameObject tObject = null;

        tObject = transform.FindChild("Window").transform.FindChild("Shapes").gameObject;
        if (tObject != null)
        {
            for (int i = 0; i < 3; i++)
            {
                Component childT = tObject.transform.FindChild("Shape" + i.ToString("0"));
                // Only the child among Shape0 to Shape2 whose number equals MainVars.lngCode stays
                // active; any other code hides all three.
                if (childT != null) childT.gameObject.SetActive(MainVars.lngCode == i);
            }
        }
    }

    public virtual void msgStart(float msgTime)
    {
        Time.timeScale = 1f;
        // A zero or negative time starts no countdown, so the message stays faded in and nothing
        // in this class triggers FadeOut.
        timeCount = msgTime > 0f;
        timeData = msgTime;
        fadeIn();
    }

    void fadeIn()
    {
        startObjects();
        Time.timeScale = 1f;
        if (thisAnimation != null) thisAnimation.SetTrigger("FadeIn");
    }

    void fadeOut()
    {
        Time.timeScale = 1f;
        if (thisAnimation != null) thisAnimation.SetTrigger("FadeOut");
    }

    public virtual void Main() { }
}
