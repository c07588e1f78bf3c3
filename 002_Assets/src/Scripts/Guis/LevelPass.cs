/*
 * Plays a level-passed animation that swaps a shield badge from the previous level's badge to the
 * new level's. Start places the window at PositionX/PositionY on thisCamera's view. On the first
 * Update, startObjects collects the children named LevelN under Window/Shields. startAnimation
 * shows the badge for cLevel - 1 and fires the Start trigger and the sound, and changeShield then
 * switches to cLevel's badge.
 */
using UnityEngine;

[System.Serializable]
public class LevelPass : MonoBehaviour
{
    public Camera				thisCamera;
    public AudioSource			soundEffect;
    public float				PositionX;
    public float				PositionY;
    Animator					thisAnimation;
    /// <summary>
    /// Slots are filled by child name, so an index with no matching LevelN child stays null and
    /// setShield skips it.
    /// </summary>
    GameObject[]				shields = new GameObject[90];
    bool						isInit;
    int							lastLevel;
    int							currentLevel;

    public virtual void Start()
    {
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
        // Children are collected on the first frame, so a startAnimation call before that frame
        // finds no badges to show.
        if (!isInit)
        {
            isInit = true;
            startObjects();
        }
    }

    void startObjects()
    {
        GameObject tObject = null;

        tObject = transform.FindChild("Window").transform.FindChild("Shields").gameObject;
        if (tObject != null)
        {
            for (int i = 0; i < shields.Length; i++)
            {
                Component childT = tObject.transform.FindChild("Level" + i.ToString("0"));
                if (childT != null) shields[i] = childT.gameObject;
            }
        }
    }

    public virtual void startAnimation(int cLevel)
    {
        Time.timeScale = 1f;
        lastLevel = cLevel - 1;
        currentLevel = cLevel;
        setShield(lastLevel);
        if (thisAnimation != null) thisAnimation.SetTrigger("Start");
        if (soundEffect != null) soundEffect.Play();
    }

    /// <summary>
    /// Shows the badge for the level passed to the most recent startAnimation call.
    /// </summary>
    public virtual void changeShield()
    {
        setShield(currentLevel);
    }

    void setShield(int tIndex)
    {
        // The badge index is the tens digit of the level: 14 formats as "14" and gives shield 1.
        // startAnimation(20) shows shield 1 for level 19, and changeShield then shows shield 2.
        string infoData = tIndex.ToString("00");
        int levelIndex = int.Parse(infoData.Substring(0, 1));
        
        if (levelIndex > shields.Length - 1) levelIndex = shields.Length - 1;

        for (int i = 0; i < shields.Length; i++)
        {
            if (shields[i] != null) shields[i].SetActive(i == levelIndex);
        }
    }

    public virtual void Main() { }
}
