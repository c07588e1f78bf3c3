/*
 * Builds a vertically scrolling list of prefab rows and handles touch or mouse input on it.
 * ListFill destroys the old rows, creates dataCount new ones stacked fieldHeight apart, and calls
 * the fill callback with each row index. It also computes the minCam..maxCam scroll range. Each
 * Update, controlCheck follows the press, drag and release cycle. A short tap reports the row
 * under the press through the process and checked callbacks. A drag moves this object vertically
 * within that range, and a release after a drag starts a decaying fling. The set* methods write
 * text, sprites and flags into named children of a row chosen by index.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

[System.Serializable]
public class VerticalList3D : MonoBehaviour
{
    public float fieldHeight = 1;
    public bool indexPosition = true;
    public bool checkedItems;
    public Camera thisCamera;
    public GameObject dataField;
    public bool manualRenderer;
    public bool refreshing;

    private InputData inputData = new InputData(true, true);
    private Boo.Lang.ICallable processCell;
    private Boo.Lang.ICallable checkedCell;
    private Boo.Lang.ICallable callbackFunction;
    /// <summary>
    /// -1 means no press is being tracked; it is set to 0 while a press that began inside the touch
    /// area is held.
    /// </summary>
    private int touchFinger = -1;
    /// <summary>
    /// Finger height from the previous frame, in screen pixels measured from the top of the screen.
    /// </summary>
    private float touchY;
    private float touchSpeed;
    /// <summary>
    /// Height where the press began; release tells a tap from a drag by the distance from this
    /// point.
    /// </summary>
    private float selectY;
    private int selectedItem = -1;
    private bool checkedItem;
    /// <summary>
    /// Per-frame drag deltas in pixels, averaged on release to get the fling speed.
    /// </summary>
    private List<int> spdList = new List<int>();
    /// <summary>
    /// The touch area in pixels, using a top-origin y, derived from the camera viewport in
    /// ListFill.
    /// </summary>
    private float tchX;
    private float tchY;
    private float tchW;
    private float tchH;
    /// <summary>
    /// Boundary of the left quarter of the touch area; presses left of it also mark the row as
    /// checked.
    /// </summary>
    private float chkX;
    /// <summary>
    /// Limits for this object's y, so the first and last rows cannot scroll past the touch area.
    /// </summary>
    private float minCam;
    private float maxCam;
    private List<GameObject> dataList = new List<GameObject>();
    private bool isActive = true;
    
    // Use this for initialization
    public virtual void Start() 
    {
    }
    
    // Update is called once per frame
    public virtual void Update()
    {
        if (isActive && !refreshing)
            controlCheck();
    }

    public virtual void SetProcess(Boo.Lang.ICallable pFunc , Boo.Lang.ICallable sFunc , Boo.Lang.ICallable cFunc)
    {
        processCell = pFunc;
        callbackFunction = sFunc;
        checkedCell = cFunc;
    }
    
    public virtual void SetActive(bool actv)
    {
        // Pending selection and fling are only dropped when the state actually changes.
        if (actv != isActive)
        {
            selectedItem = -1;
            touchFinger = -1;
            touchSpeed = 0;
        }
        isActive = actv;
    }

    public virtual void Clear()
    {
        // Sets isActive directly, so selection state is kept until SetActive changes it again.
        isActive = false;
        for(int iX=0;iX<dataList.Count;iX++)
            Destroy(dataList[iX]);
        dataList.Clear();
        maxCam = 0;
        minCam = 0;
    }
    
    public virtual void forceRenderer()
    {
        // When manualRenderer is set, ListFill disables the camera object, so the list is only
        // drawn by explicit calls like this one.
        if (manualRenderer && !refreshing)
            thisCamera.Render();
    }
    
    public virtual void ListFill(int dataCount, bool resetPointer)
    {
        // Keeps controlCheck, setPosition and setLinePosition idle while rows are rebuilt.
        refreshing = true;
        if (manualRenderer)
            thisCamera.gameObject.SetActive(false);
        else
            thisCamera.gameObject.SetActive(true);
        thisCamera.orthographicSize = (10.65f/Screen.width)*Screen.height;
	    tchX = Screen.width * thisCamera.rect.xMin;
	    // Converts the viewport top into a pixel y counted from the screen top; for example, rect
	    // y 0.1 and height 0.8 on a 1000 px screen give tchY 100 and tchH 800.
	    tchY = Screen.height * (1-thisCamera.rect.yMax);
	    tchW = Screen.width * thisCamera.rect.width;
	    tchH = Screen.height * thisCamera.rect.height;
	    chkX = tchX + tchW/4;
	    touchSpeed = 0;
	    //Destroy old objects
	    float tPosition = 0;
	    // Whether the list held no rows before this fill; an empty list always starts scrolled to
	    // the top.
	    bool empty = dataList.Count == 0;
	    for (int iX = 0; iX < dataList.Count; iX++)
	    {
	        Destroy(dataList[iX]);
	    }
	    dataList.Clear();
	    maxCam = 0;
	    minCam = 0;
	    //Instance new objects
	    for (int iX = 0; iX < dataCount; iX++)
	    {
            Vector3 tPt1 = new Vector3();
            Vector3 tPt2 = new Vector3();
            Vector3 tDelta = new Vector3();
	        if (iX == 0)
	        {
	            // delta is the world offset between the middle of the touch area and the height
	            // tchY, and it offsets both scroll limits.
	            tPt1 = thisCamera.ScreenToWorldPoint(new Vector3(0, tchY + (tchH/2), 0));
	            tPt2 = thisCamera.ScreenToWorldPoint(new Vector3(0, tchY, 0));
	            tDelta = tPt2 - tPt1;
	            //Top Camera Pos
	            maxCam = (tPosition + tDelta.y) + (fieldHeight / 2);
	        }
	        // Uses the last row's position, -(dataCount-1) * fieldHeight. With 5 rows this gives
	        // minCam = -4 + d + 0.5. With a single row, both blocks run and minCam equals maxCam,
	        // so the list cannot scroll.
	        if (iX == dataCount-1)
	        {
	            tPt1 = thisCamera.ScreenToWorldPoint(new Vector3(0, tchY + (tchH/2), 0));
	            tPt2 = thisCamera.ScreenToWorldPoint(new Vector3(0, tchY, 0));
	            tDelta = tPt2 - tPt1;
	            //Bottom Camera Pos
	            minCam = (tPosition + tDelta.y) + (fieldHeight / 2);
	        }
	        // Row i is placed at y = -i * fieldHeight. It is added to dataList before the callback
	        // runs, so the callback can already fill it through the set* methods by index.
	        dataList.Add(Instantiate(dataField) as GameObject);
	        dataList[dataList.Count-1].transform.position = new Vector3(0,tPosition,3);
	        if (callbackFunction != null)
	            callbackFunction.Call(new object[] { iX });
	        dataList[dataList.Count-1].SetActive(true);
	        tPosition -= fieldHeight;
	    }
	    // Keeps the current scroll unless a reset is asked for or the list was empty before, then
	    // clamps it to the new range. With dataCount 0, both limits are 0.
	    float tCameraPos = transform.position.y;
	    if (resetPointer || empty)
	        tCameraPos = maxCam;
	    if (tCameraPos < minCam)
	        tCameraPos = minCam;
	    if (tCameraPos > maxCam)
	        tCameraPos = maxCam;
	    transform.position = new Vector3(0,tCameraPos,0);

	    refreshing = false;
	    // Resets the gesture state if Clear left the list inactive.
	    SetActive(true);
    }
    
    private void controlCheck()
    {
        // A locked window or a paused game cancels any gesture and fling in progress.
        if (MainVars.WindowLocked || MainVars.GamePaused)
        {
            touchSpeed = 0;
            touchFinger = -1;
            checkedItem = false;
            spdList.Clear();
            return;
        }

        Vector3 inputPosition = inputData.getPosition();
		float tX = inputPosition.x;
		// Flips y so it is measured from the top, matching tchY.
		float tY = Screen.height - inputPosition.y;

		float tDelta = tY - touchY;
		// Compares with the previous frame's height, not this frame's.
		float tSelect = Math.Abs(touchY - selectY);
      
	    if (inputData.getButtonDown())
	    {
	        // Only presses inside the touch area start a gesture.
	        if (tX >= tchX && tX < tchX+tchW && tY >= tchY && tY < tchY+tchH)
	        {
	            touchY = tY;
	            tDelta = 0;
	            // A press during a fling only stops the fling (touchSpeed is zeroed below) and
	            // selects nothing.
	            if (touchSpeed != 0)
	            {
	                selectedItem = -1;
	                checkedItem = false;
	            }
	            else
	            {
	                if (processCell != null)
	                {
	                    // Converts the press height back to bottom-origin and into world y, which
	                    // reflects the current scroll.
	                    Vector3 inputWorld = thisCamera.ScreenToWorldPoint(new Vector3(0, Screen.height - tY, 0));
      
			            selectY = tY;
			            // Row i spans world y from -i*h + h/2 down to -i*h - h/2. For example,
			            // with h 1, y -2.3 gives (0.5 + 2.3) / 1 = 2.8, which truncates to row 2.
			            selectedItem = (int)((0.0f + (fieldHeight / 2) - inputWorld.y) / fieldHeight);
			            if (tX >= tchX && tX < chkX && checkedItems)
			                checkedItem = true;
			            // Presses below the last row or above the first are discarded.
			            if (selectedItem < 0 || selectedItem >= dataList.Count)
			            {
			                selectedItem = -1;
			                checkedItem = false;
			            }
			        }
			    }
			    touchSpeed = 0;
			    touchFinger = 0;
			    spdList.Clear();
	        }
	    }
	    else if (inputData.getButtonUp())
	    {
	        if (touchFinger >= 0)
	        {
	            // A release less than 150 px from the press counts as a tap on the selected row;
	            // otherwise it starts a fling.
	            if (tSelect < 150 && selectedItem >= 0)
	            {
	                if (processCell != null)
	                    processCell.Call(new object[] { selectedItem });
	                if (checkedCell != null && checkedItem)
	                    checkedCell.Call(new object[] { selectedItem });
	                touchSpeed = 0;
	                spdList.Clear();
	            }
	            else
	            {
	                // The fling speed is the mean of the per-frame deltas; for example, 10, 20, 30
	                // plus a final 0 give 15 px per frame.
	                spdList.Add((int)tDelta);
	                touchSpeed = 0;
	                for (int iX = 0; iX < spdList.Count; iX++)
	                    touchSpeed += spdList[iX];
	                touchSpeed = touchSpeed / spdList.Count;
	            }
	            touchFinger = -1;
	            selectedItem = -1;
	            checkedItem = false;
	        }
	    }
		else
		{
			if (touchFinger >= 0)
			{
			    // Moving 150 px or more turns the press into a drag and drops the selection.
			    if (tSelect >= 150)
			    {
			        selectedItem = -1;
			        checkedItem = false;
			    }
				touchY = tY;
				spdList.Add((int)tDelta);
				setLinePosition(tDelta);
			}
		}

		if (touchFinger < 0 && touchSpeed != 0)
		{
			// The per-frame decay factor; at 60 fps it is about 0.933. It is clamped at 0 for very
			// long frames, and the fling stops once its speed is below 1 px.
			float tDec = 0.95f - Time.deltaTime;
			if (tDec < 0) tDec = 0;
		    
			setLinePosition(touchSpeed);
			touchSpeed *= tDec;
			if (Mathf.Abs(touchSpeed) < 1) touchSpeed = 0;
		}
    }
    
    public virtual void setPosition(int newPos)
    {
        if (refreshing)
            return;
	    for (int iX = 0; iX < dataList.Count; iX++)
        {
            // Only row newPos shows its Select marker. With indexPosition off, every row's marker
            // is hidden.
            if (indexPosition)
                dataList[iX].transform.FindChild("Select").gameObject.SetActive(iX == newPos);
            else
                dataList[iX].transform.FindChild("Select").gameObject.SetActive(false);
        }
    }
    
    private void setLinePosition(float tDelta)
    {
        if (refreshing)
            return;
		// Converts a pixel delta into a world delta by comparing two projected points.
		Vector3 pos1 = thisCamera.ScreenToWorldPoint(new Vector3(0, 0, 0));
		Vector3 pos2 = thisCamera.ScreenToWorldPoint(new Vector3(0, tDelta, 0));
		Vector3 delta = pos2 - pos1;
		float camPos = transform.position.y + delta.y;
        if (camPos < minCam)
        {
            camPos = minCam;
            // Reaching either limit also ends any fling.
            touchSpeed = 0;
        }
        if (camPos > maxCam)
        {
            camPos = maxCam;
            touchSpeed = 0;
        }
		transform.position = new Vector3(0,camPos,0);
    }
    
    public virtual void setName(int index , string Name)
    {
        // Each row prefab must contain the named child, and index must lie within the current
        // rows.
        TextMesh tName = (TextMesh)dataList[index].transform.FindChild("Flight").GetComponent("TextMesh");
        tName.text = Name;
    }
    
    public virtual void setModel(int index , string Name)
    {
        TextMesh tName = (TextMesh)dataList[index].transform.FindChild("Model").GetComponent("TextMesh");
        tName.text = Name;
    }
    
    public virtual void setLivery(int index , string Name)
    {
        TextMesh tName = (TextMesh)dataList[index].transform.FindChild("Livery").GetComponent("TextMesh");
        tName.text = Name;
    }
    
    public virtual void setCompany(int index , Texture2D tIcon)
    {
        SpriteRenderer tData = (SpriteRenderer)dataList[index].transform.FindChild("Airline").GetComponent("SpriteRenderer");
        // Makes a new sprite from the whole texture, centred, at 100 pixels per unit, on every
        // call.
        Sprite tSpt = Sprite.Create(tIcon , new Rect(0,0,tIcon.width,tIcon.height) , new Vector2(0.5f,0.5f) , 100);
        tData.sprite = tSpt;
    }
    
    public virtual void setChecked(int index , Texture2D tIcon)
    {
        SpriteRenderer tData = (SpriteRenderer)dataList[index].transform.FindChild("Checked").GetComponent("SpriteRenderer");
        Sprite tSpt = Sprite.Create(tIcon , new Rect(0,0,tIcon.width,tIcon.height) , new Vector2(0.5f,0.5f) , 100);
        // Showing the Checked child here is undone by setNoChecked.
        dataList[index].transform.FindChild("Checked").gameObject.SetActive(true);
        tData.sprite = tSpt;
    }

    public virtual void setNoChecked(int index)
    {
        dataList[index].transform.FindChild("Checked").gameObject.SetActive(false);
    }

    public virtual void setFlightStatus(int index , bool tStatus)
    {
        TextMesh tData = (TextMesh)dataList[index].transform.FindChild("FlightStatus").transform.FindChild("Text").GetComponent("TextMesh");
        GameObject tGreen = dataList[index].transform.FindChild("FlightStatus").transform.FindChild("GreenBkg").gameObject; 
        GameObject tYellow = dataList[index].transform.FindChild("FlightStatus").transform.FindChild("YellowBkg").gameObject;
        // true shows the yellow background and a delayed label. false shows the green background
        // and an on-time label. Each label is chosen by MainVars.correctString from three language
        // variants.
        switch(tStatus)
        {
            case true:
                tGreen.SetActive(false);
                tYellow.SetActive(true);
                tData.text = MainVars.correctString("DELAYED", "ATRASADO", "ATRASADO");
                break;
            default:
                tGreen.SetActive(true);
                tYellow.SetActive(false);
                tData.text = MainVars.correctString("ON TIME", "PREVISTO", "PREVISTO");
                break;
        }
    }
    
    public virtual void setFlightFlag(int index , int tFlag , bool app , string tText)
    {
        TextMesh tData = (TextMesh)dataList[index].transform.FindChild("FlightFlag").transform.FindChild("Text").GetComponent("TextMesh");
        // Codes 5 and 6 show the caller's tText, and code 0 depends on app. Any code outside 0-15
        // leaves the text unchanged.
        switch(tFlag)
        {
            case 0:
                if (app)
                    tData.text = MainVars.correctString("LANDING", "POUSANDO", "ATERRIZANDO");
                else
                    tData.text = MainVars.correctString("APPROACH", "APROXIMAÇÃO", "APROXIMACIÓN");
                break;
            case 1:
                tData.text = MainVars.correctString("MISSED", "PERDIDA", "PERDIDA");
                break;
            case 2:
                tData.text = MainVars.correctString("TAXI", "TAXI", "TAXI");
                break;
            case 3:
                tData.text = MainVars.correctString("CROSS", "CRUZAMENTO", "CRUZAMIENTO");
                break;
            case 4:
                tData.text = MainVars.correctString("WAITING GATE", "ESP PORTÃO", "ESP PARKING");
                break;
            case 5:
                tData.text = tText;
                break;
            case 6:
                tData.text = tText;
                break;
            case 7:
                tData.text = MainVars.correctString("PUSHBACK", "PUSHBACK", "PUSHBACK");
                break;
            case 8:
                tData.text = MainVars.correctString("WAITING TAXI", "ESP TAXI", "ESP TAXI");
                break;
            case 9:
                tData.text = MainVars.correctString("TAXI", "TAXI", "TAXI");
                break;
            case 10:
                tData.text = MainVars.correctString("WAITING T.O.", "ESP DEC.", "ESP DESPEGUE");
                break;
            case 11:
                tData.text = MainVars.correctString("TAKEOFF", "DECOLANDO", "DESPEGANDO");
                break;
            case 12:
                tData.text = MainVars.correctString("TAKEOFF", "DECOLANDO", "DESPEGANDO");
                break;
            case 13:
                tData.text = MainVars.correctString("TAKEOFF", "DECOLANDO", "DESPEGANDO");
                break;
            case 14:
                tData.text = MainVars.correctString("DEPARTURE", "SAIDA", "SALIDA");
                break;
            case 15:
                tData.text = MainVars.correctString("DEPARTURE", "SAIDA", "SALIDA");
                break;
        }
    }

    public virtual void setAlert(int index , bool isAlert)
    {
        dataList[index].transform.FindChild("Lamps").gameObject.SetActive(isAlert);
    }
    
    public virtual void setIndex(int index , bool isPos)
    {
        if (indexPosition)
            dataList[index].transform.FindChild("Select").gameObject.SetActive(isPos);
        else
            dataList[index].transform.FindChild("Select").gameObject.SetActive(false);
    }
    
    public virtual void setUserName(int index , string Name)
    {
        TextMesh tName = (TextMesh)dataList[index].transform.FindChild("UserName").GetComponent("TextMesh");
        TextMesh tPosition = (TextMesh)dataList[index].transform.FindChild("UserPosition").GetComponent("TextMesh");
        // The position label is 1-based with two digits: index 0 shows "01." and index 11 shows
        // "12.".
        int iN = index + 1;
        tName.text = Name;
        tPosition.text = iN.ToString("00")+".";
    }
    
    public virtual void setUserScore(int index , string Name)
    {
        TextMesh tName = (TextMesh)dataList[index].transform.FindChild("UserScore").GetComponent("TextMesh");
        tName.text = Name;
    }
    
    public virtual void setUserPicture(int index , Texture2D tIcon)
    {
        SpriteRenderer tData = (SpriteRenderer)dataList[index].transform.FindChild("UserPicture").GetComponent("SpriteRenderer");
        Sprite tSpt = Sprite.Create(tIcon , new Rect(0,0,tIcon.width,tIcon.height) , new Vector2(0.5f,0.5f) , 100);
        tData.sprite = tSpt;
    }

    public virtual void setTimer(int index , int acfStatus , float gateTime  , float gateMaxTime )
    {
        GameObject tData = dataList[index].transform.FindChild("Timer").gameObject;
        // The timer bar is only visible for status 5; other statuses hide it.
        if (acfStatus != 5)
        {
            if (tData.activeSelf)
                tData.SetActive(false);
            return;
        }
        if (!tData.activeSelf)
            tData.SetActive(true);
        // A non-positive maximum leaves the bar visible but unscaled, so the division below never
        // runs with zero.
        if (gateMaxTime <= 0)
            return;


        GameObject tContent = tData.transform.FindChild("levelbar_min").gameObject;


        Vector3 tLocal = tContent.transform.localScale;
        float tWidth = 15.8f;
        // The bar's x scale grows in proportion, clamped to 0..15.8; for example, gateTime 30 of
        // 60 gives 7.9.
        float tPos = (gateTime*tWidth)/gateMaxTime;
        if (tPos < 0) tPos = 0;
        if (tPos > tWidth) tPos = tWidth;
        tContent.transform.localScale = new Vector3(tPos, tLocal.y, tLocal.z);
    }
}
