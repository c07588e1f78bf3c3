using System;
using System.Collections.Generic;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class HorizontalList3D : MonoBehaviour
{
	public GameObject dataField;

	public float fieldWidth = 1f;

	private InputData inputData = new InputData(true, true);

	private ICallable processCell;

	private ICallable callbackFunction;

	private int touchFinger = -1;

	private float touchX = 0f;

	private float touchSpeed = 0f;

	private float selectX = 0f;

	private int selectedItem = -1;

	private List<int> spdList = new List<int>();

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
		HorizontalList3D horizontalList3D = this;
		if (isActive)
		{
			horizontalList3D.controlCheck();
		}
	}

	public virtual void SetProcess(ICallable pFunc, ICallable cFunc)
	{
		processCell = pFunc;
		callbackFunction = cFunc;
	}

	public virtual void SetActive(bool actv)
	{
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
		isActive = false;
		for (int i = 0; i < dataList.Count; i++)
		{
			UnityEngine.Object.Destroy((UnityEngine.Object)dataList[i]);
		}
		dataList.Clear();
		maxCam = 0f;
		minCam = 0f;
		touchSpeed = 0f;
	}

	public virtual void ListFill(int dataCount, bool resetPointer)
	{
		((Component)this).camera.orthographicSize = 10.65f / (float)Screen.width * (float)Screen.height;
		tchX = (float)Screen.width * ((Component)this).camera.rect.xMin;
		tchY = (float)Screen.height * (1f - ((Component)this).camera.rect.yMax);
		tchW = (float)Screen.width * ((Component)this).camera.rect.width;
		tchH = (float)Screen.height * ((Component)this).camera.rect.height;
		float num = 0f;
		bool flag = dataList.Count == 0;
		Clear();
		for (int i = 0; i < dataCount; i++)
		{
			if (i == 0)
			{
				Vector3 val = ((Component)this).camera.ScreenToWorldPoint(new Vector3(tchX + tchW / 2f, 0f, 0f));
				Vector3 val2 = ((Component)this).camera.ScreenToWorldPoint(new Vector3(tchX, 0f, 0f));
				Vector3 val3 = val2 - val;
				minCam = num - (val3.x + fieldWidth / 2f);
			}
			if (i == dataCount - 1)
			{
				Vector3 val4 = ((Component)this).camera.ScreenToWorldPoint(new Vector3(tchX + tchW / 2f, 0f, 0f));
				Vector3 val5 = ((Component)this).camera.ScreenToWorldPoint(new Vector3(tchX, 0f, 0f));
				Vector3 val6 = val5 - val4;
				maxCam = num - (val6.x + fieldWidth / 2f);
			}
			dataList.Add((GameObject)UnityEngine.Object.Instantiate((UnityEngine.Object)dataField));
			dataList[dataList.Count - 1].transform.position = new Vector3(num, 0f, 3f);
			if (!RuntimeServices.EqualityOperator((object)callbackFunction, (object)null))
			{
				callbackFunction.Call(new object[] { i });
			}
			dataList[dataList.Count - 1].SetActive(true);
			num += fieldWidth;
		}
		float num2 = ((Component)this).transform.position.x;
		if (resetPointer || flag)
		{
			num2 = minCam;
		}
		if (!(num2 >= minCam))
		{
			num2 = minCam;
		}
		if (!(num2 <= maxCam))
		{
			num2 = maxCam;
		}
		((Component)this).transform.position = new Vector3(num2, 0f, 0f);
		isActive = true;
	}

	private void controlCheck()
	{
		HorizontalList3D horizontalList3D = this;
		if (MainVars.WindowLocked || MainVars.GamePaused)
		{
			touchSpeed = 0f;
			touchFinger = -1;
			spdList.Clear();
			return;
		}
		Vector3 position = inputData.getPosition();
		float x = position.x;
		float num = (float)Screen.height - position.y;
		float num2 = x - touchX;
		float num3 = Math.Abs(touchX - selectX);
		if (inputData.getButtonDown())
		{
			if (!(x < tchX) && !(x >= tchX + tchW) && !(num < tchY) && !(num >= tchY + tchH))
			{
				touchX = x;
				num2 = 0f;
				if (touchSpeed != 0f)
				{
					selectedItem = -1;
				}
				else if (!RuntimeServices.EqualityOperator((object)processCell, (object)null))
				{
					Vector3 val = ((Component)this).camera.ScreenToWorldPoint(new Vector3(x, 0f, 0f));
					selectX = x;
					selectedItem = (int)((val.x + (0f + fieldWidth / 2f)) / fieldWidth);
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
				if (!(num3 >= 150f) && selectedItem >= 0)
				{
					if (!RuntimeServices.EqualityOperator((object)processCell, (object)null))
					{
						processCell.Call(new object[] { selectedItem });
					}
					touchSpeed = 0f;
					spdList.Clear();
				}
				else
				{
					spdList.Add((int)num2);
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
			if (!(num3 < 150f))
			{
				selectedItem = -1;
			}
			touchX = x;
			spdList.Add((int)num2);
			horizontalList3D.setPosition(num2);
		}
		if (touchFinger < 0 && touchSpeed != 0f)
		{
			float num4 = 0.95f - Time.deltaTime;
			if (!(num4 >= 0f))
			{
				num4 = 0f;
			}
			horizontalList3D.setPosition(touchSpeed);
			touchSpeed *= num4;
			if (!(Mathf.Abs(touchSpeed) >= 1f))
			{
				touchSpeed = 0f;
			}
		}
	}

	private void setPosition(float tDelta)
	{
		Vector3 val = ((Component)this).camera.ScreenToWorldPoint(new Vector3(0f, 0f, 0f));
		Vector3 val2 = ((Component)this).camera.ScreenToWorldPoint(new Vector3(tDelta, 0f, 0f));
		Vector3 val3 = val2 - val;
		float num = ((Component)this).transform.position.x - val3.x;
		if (!(num >= minCam))
		{
			num = minCam;
			touchSpeed = 0f;
		}
		if (!(num <= maxCam))
		{
			num = maxCam;
			touchSpeed = 0f;
		}
		((Component)this).transform.position = new Vector3(num, 0f, 0f);
	}

	public virtual void setCompany(int index, Texture2D tIcon, bool coinShow)
	{
		SpriteRenderer val = (SpriteRenderer)((Component)dataList[index].transform.FindChild("Airline")).GetComponent("SpriteRenderer");
		GameObject val2 = ((Component)dataList[index].transform.FindChild("Coin")).gameObject;
		Sprite val3 = Sprite.Create(tIcon, new Rect(0f, 0f, 100f, 100f), new Vector2(0.5f, 0.5f), 100f);
		val2.SetActive(coinShow);
		val.sprite = val3;
	}

	public virtual void setMenuItem(int index, Texture2D tIcon, bool coinShow)
	{
		SpriteRenderer val = (SpriteRenderer)((Component)dataList[index].transform.FindChild("Airport")).GetComponent("SpriteRenderer");
		GameObject val2 = ((Component)dataList[index].transform.FindChild("Coin")).gameObject;
		Sprite val3 = Sprite.Create(tIcon, new Rect(0f, 0f, 333f, 512f), new Vector2(0.5f, 0.5f), 100f);
		val2.SetActive(coinShow);
		val.sprite = val3;
	}
}
