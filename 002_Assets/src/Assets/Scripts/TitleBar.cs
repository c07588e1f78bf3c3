/*
 * Drives a title bar that shows the current airport's landing count, missed count, coins, level
 * and a level progress bar, and switches on one level shield. Start sizes the camera and collects
 * up to ten shield objects once. After that, each setValues call reads MainVars and refreshes the
 * labels. It only changes the shields when the level differs from the last one shown.
 */
using UnityEngine;

[System.Serializable]
public class TitleBar : MonoBehaviour
{
    public Camera thisCamera;
    public MenuLabel landingText;
    public MenuLabel missedText;
    public MenuLabel coinsText;
    public MenuLabel levelText;
    public PercentBar levelBar;
    
    private GameObject[] shields = new GameObject[10];
    /// <summary>
    /// Starts at a value no real level matches, so the first setValues call always sets the
    /// shields.
    /// </summary>
    private int lastLevel = -9999;
    private bool isInit;
    
    // Use this for initialization
    public virtual void Start() 
    {
        // Fixes the visible width at 21.3 world units (twice 10.65) at any resolution; for
        // example, 1920x1080 gives a half-height of about 5.99.
        thisCamera.orthographicSize = (10.65f/Screen.width)*Screen.height;
	    if (isInit == false)
	    {
	        isInit = true;
	        startObjects();
	    }
    }

    // Update is called once per frame
    public virtual void Update() 
    {

    }
    
    public virtual void setValues()
    {
        string tString = string.Empty;
        int tIndex = 0;
        LevelData zData = MainVars.AirportData[MainVars.CurrentAirport];
        landingText.setText(zData.TotalAircrafts.ToString("0"));
        // The missed count is only shown from level 2 on; before that it shows placeholders.
        if (zData.CurrentLevel > 1)
            missedText.setText(zData.CurrentMissed.ToString("0") + "/" + zData.MaxMissed.ToString("0"));
        else
            missedText.setText("--/--");
	    if (zData.CurrentLevel != lastLevel)
	    {
	        lastLevel = zData.CurrentLevel;
	        tString = lastLevel.ToString("00");
	        // Drops the last digit, so the shield index is the tens digit of the level: level 7
	        // gives "07" and index 0, level 23 gives index 2, and level 150 gives 15, which is
	        // clamped to 9.
	        tIndex = int.Parse(tString.Substring(0, tString.Length - 1));
	        if (tIndex > shields.Length-1)
	            tIndex = shields.Length-1;
	        
	        for (int iX = 0; iX < shields.Length; iX++)
	        {
	            if (shields[iX] != null)
	                shields[iX].SetActive(iX == tIndex);
	        }
	    }
        coinsText.setText(MainVars.getCash().ToString("0"));
        levelText.setText(zData.CurrentLevel.ToString("0"));
        levelBar.setValue(zData.LevelAircrafts + 0, zData.LevelAircrafts + zData.CurrentAircrafts, zData.MaxAircraft);
    }
    
    private void startObjects()
    {
        GameObject tObj = transform.FindChild("Objects").transform.FindChild("Level").transform.FindChild("Shields").gameObject;
        if (tObj != null)
	    {
	        for (int iX = 0; iX < shields.Length; iX++)
	        {
	            int tIndex = iX;
	            // Slots with no child named Level0 to Level9 stay null, and setValues skips them.
	            Component tGObj = tObj.transform.FindChild("Level"+tIndex.ToString("0"));
	            if (tGObj != null)
	                shields[iX] = tGObj.gameObject;
	        }    
	    }
    }
}
