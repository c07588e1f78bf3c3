/*
 * Scrolls a horizontal row of cells by moving this camera along x, with drag, fling inertia and
 * tap selection. ListFill creates dataField copies fieldWidth apart, calls the fill callback for
 * each index and sets the scroll limits minCam and maxCam. While the list is active, Update runs
 * controlCheck, which turns InputData presses into a tap on a cell, a drag or a decaying fling,
 * all applied through setPosition. SetProcess stores the tap handler first and the fill callback
 * second. setCompany and setMenuItem change an existing cell, so the fill callback can use them on
 * the index it receives.
 */
using System;
using System.Collections.Generic;
using Boo.Lang;
using UnityEngine;

[Serializable]
public class HorizontalList3D : MonoBehaviour
{
	public GameObject dataField;

	public float fieldWidth = 1f;

	/// <summary>
	/// Input is blocked while a window is locked or the game is paused.
	/// </summary>
	private InputData inputData = new InputData(true, true);

	private ICallable processCell;

	private ICallable callbackFunction;

	/// <summary>
	/// -1 means no drag is in progress; 0 means a press inside the list is being tracked.
	/// </summary>
	private int touchFinger = -1;

	private float touchX = 0f;

	/// <summary>
	/// Fling speed in screen pixels per frame; nonzero means the list is coasting.
	/// </summary>
	private float touchSpeed = 0f;

	/// <summary>
	/// Screen x of the press; moving 150 px away from it cancels the tap.
	/// </summary>
	private float selectX = 0f;

	private int selectedItem = -1;

	/// <summary>
	/// Pixel deltas of each frame of the current drag, averaged on release into the fling speed.
	/// </summary>
	private List<int> spdList = new List<int>();

	/// <summary>
	/// tchX, tchY, tchW and tchH are the camera viewport in screen pixels with a top-left origin,
	/// used as the touch area.
	/// </summary>
	private float tchX = 0f;

	private float tchY = 0f;

	private float tchW = 0f;

	private float tchH = 0f;

	private float minCam = 0f;

	private float maxCam = 0f;

	private bool isActive = true;

	private List<GameObject> dataList = new List<GameObject>();

	public virtual void Update()
	{
		if (isActive)
		{
			controlCheck();
		}
	}

	public virtual void SetProcess(ICallable pFunc, ICallable cFunc)
	{
		processCell = pFunc;
		callbackFunction = cFunc;
	}

	public virtual void SetActive(bool actv)
	{
		// State is reset only on a real change, so repeated calls keep an ongoing drag.
		if (actv != isActive)
		{
			selectedItem = -1;
			touchFinger = -1;
			touchSpeed = 0f;
		}
		isActive = actv;
	}

	public virtual void Clear()
	{
		// Input stays off until ListFill turns it back on.
		isActive = false;
		for (int i = 0; i < dataList.Count; i++)
		{
			Destroy(dataList[i]);
		}
		dataList.Clear();
		maxCam = 0f;
		minCam = 0f;
		touchSpeed = 0f;
	}

	public virtual void ListFill(int dataCount, bool resetPointer)
	{
		// For a full-screen viewport, this keeps the visible world width at 21.3 units at any
		// resolution.
		camera.orthographicSize = 10.65f / Screen.width * Screen.height;
		tchX = Screen.width * camera.rect.xMin;
		// rect.yMax is measured from the bottom, so it is flipped to match tY in controlCheck.
		tchY = Screen.height * (1f - camera.rect.yMax);
		tchW = Screen.width * camera.rect.width;
		tchH = Screen.height * camera.rect.height;
		float tPosition = 0f;
		// Captured before Clear so that a first fill always starts at the beginning.
		bool empty = dataList.Count == 0;
		Clear();
		for (int i = 0; i < dataCount; i++)
		{
			if (i == 0)
			{
				// tDelta.x is minus half the viewport width in world units. With a half-width of
				// 10.65 and fieldWidth 2, minCam is 9.65, which puts cell 0's left edge (x = -1)
				// on the viewport's left edge.
				Vector3 tPt1 = camera.ScreenToWorldPoint(new Vector3(tchX + tchW / 2f, 0f, 0f));
				Vector3 tPt2 = camera.ScreenToWorldPoint(new Vector3(tchX, 0f, 0f));
				Vector3 tDelta = tPt2 - tPt1;
				minCam = tPosition - (tDelta.x + fieldWidth / 2f);
			}
			// The same rule for the last cell. With one cell, maxCam equals minCam; with none,
			// both stay 0.
			if (i == dataCount - 1)
			{
				Vector3 tPt1 = camera.ScreenToWorldPoint(new Vector3(tchX + tchW / 2f, 0f, 0f));
				Vector3 tPt2 = camera.ScreenToWorldPoint(new Vector3(tchX, 0f, 0f));
				Vector3 tDelta = tPt2 - tPt1;
				maxCam = tPosition - (tDelta.x + fieldWidth / 2f);
			}
			dataList.Add((GameObject)Instantiate(dataField));
			dataList[dataList.Count - 1].transform.position = new Vector3(tPosition, 0f, 3f);
			if (callbackFunction != null)
			{
				// The cell is already in dataList here, so index i addresses it inside the
				// callback.
				callbackFunction.Call(new object[] { i });
			}
			dataList[dataList.Count - 1].SetActive(true);
			tPosition += fieldWidth;
		}
		float tCameraPos = transform.position.x;
		// The old scroll position survives a refill unless a reset is asked for or the list was
		// empty, and it is clamped to the new limits.
		if (resetPointer || empty)
		{
			tCameraPos = minCam;
		}
		if (tCameraPos < minCam)
		{
			tCameraPos = minCam;
		}
		if (tCameraPos > maxCam)
		{
			tCameraPos = maxCam;
		}
		transform.position = new Vector3(tCameraPos, 0f, 0f);
		isActive = true;
	}

	private void controlCheck()
	{
		if (MainVars.WindowLocked || MainVars.GamePaused)
		{
			touchSpeed = 0f;
			touchFinger = -1;
			spdList.Clear();
			return;
		}
		Vector3 inputPosition = inputData.getPosition();
		float tX = inputPosition.x;
		float tY = Screen.height - inputPosition.y;
		float tDelta = tX - touchX;
		float tSelect = Math.Abs(touchX - selectX);
		if (inputData.getButtonDown())
		{
			if (tX >= tchX && tX < tchX + tchW && tY >= tchY && tY < tchY + tchH)
			{
				touchX = tX;
				tDelta = 0f;
				// A press during a fling only stops it and selects nothing.
				if (touchSpeed != 0f)
				{
					selectedItem = -1;
				}
				else if (processCell != null)
				{
					Vector3 inputWorld = camera.ScreenToWorldPoint(new Vector3(tX, 0f, 0f));
					selectX = tX;
					// With fieldWidth 1, a press at world x 2.4 gives (2.4 + 0.5) / 1 = 2.9, which
					// truncates to cell 2.
					selectedItem = (int)((inputWorld.x + (0f + fieldWidth / 2f)) / fieldWidth);
					if (selectedItem < 0 || selectedItem >= dataList.Count)
					{
						selectedItem = -1;
					}
				}
				touchSpeed = 0f;
				touchFinger = 0;
				spdList.Clear();
			}
		}
		else if (inputData.getButtonUp())
		{
			if (touchFinger >= 0)
			{
				// A tap means the press moved less than 150 px and still has a cell.
				if (tSelect < 150f && selectedItem >= 0)
				{
					if (processCell != null)
					{
						processCell.Call(new object[] { selectedItem });
					}
					touchSpeed = 0f;
					spdList.Clear();
				}
				else
				{
					// Deltas of 10, 20 and 30 px give a fling of 20 px per frame.
					spdList.Add((int)tDelta);
					touchSpeed = 0f;
					for (int i = 0; i < spdList.Count; i++)
					{
						touchSpeed += spdList[i];
					}
					touchSpeed /= spdList.Count;
				}
				touchFinger = -1;
				selectedItem = -1;
			}
		}
		else if (touchFinger >= 0)
		{
			if (tSelect >= 150f)
			{
				selectedItem = -1;
			}
			touchX = tX;
			spdList.Add((int)tDelta);
			setPosition(tDelta);
		}
		if (touchFinger < 0 && touchSpeed != 0f)
		{
			// At 60 fps the speed is multiplied by about 0.933 each frame, and it stops once it
			// falls under 1 px.
			float tDec = 0.95f - Time.deltaTime;
			if (tDec < 0f)
			{
				tDec = 0f;
			}
			setPosition(touchSpeed);
			touchSpeed *= tDec;
			if (Mathf.Abs(touchSpeed) < 1f)
			{
				touchSpeed = 0f;
			}
		}
	}

	private void setPosition(float tDelta)
	{
		// Turns the pixel delta into world units by unprojecting two points. The camera moves the
		// opposite way so the content follows the finger, and hitting a limit ends any fling.
		Vector3 pos1 = camera.ScreenToWorldPoint(new Vector3(0f, 0f, 0f));
		Vector3 pos2 = camera.ScreenToWorldPoint(new Vector3(tDelta, 0f, 0f));
		Vector3 delta = pos2 - pos1;
		float camPos = transform.position.x - delta.x;
		if (camPos < minCam)
		{
			camPos = minCam;
			touchSpeed = 0f;
		}
		if (camPos > maxCam)
		{
			camPos = maxCam;
			touchSpeed = 0f;
		}
		transform.position = new Vector3(camPos, 0f, 0f);
	}

	public virtual void setCompany(int index, Texture2D tIcon, bool coinShow)
	{
		// index must be a valid cell. The sprite uses a 100×100 px region at 100 px per unit, one
		// world unit square.
		SpriteRenderer tData = (SpriteRenderer)dataList[index].transform.FindChild("Airline").GetComponent("SpriteRenderer");
		GameObject tCoin = dataList[index].transform.FindChild("Coin").gameObject;
		Sprite tSpt = Sprite.Create(tIcon, new Rect(0f, 0f, 100f, 100f), new Vector2(0.5f, 0.5f), 100f);
		tCoin.SetActive(coinShow);
		tData.sprite = tSpt;
	}

	public virtual void setMenuItem(int index, Texture2D tIcon, bool coinShow)
	{
		SpriteRenderer tData = (SpriteRenderer)dataList[index].transform.FindChild("Airport").GetComponent("SpriteRenderer");
		GameObject tCoin = dataList[index].transform.FindChild("Coin").gameObject;
		// A 333×512 px region at 100 px per unit makes a 3.33×5.12 unit sprite.
		Sprite tSpt = Sprite.Create(tIcon, new Rect(0f, 0f, 333f, 512f), new Vector2(0.5f, 0.5f), 100f);
		tCoin.SetActive(coinShow);
		tData.sprite = tSpt;
	}
}
