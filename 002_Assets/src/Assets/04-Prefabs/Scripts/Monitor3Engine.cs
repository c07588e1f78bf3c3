/*
 * Builds a list of flight rows on a monitor by cloning the dataField template for each row and
 * filling in the clone's named children. dataAdd instantiates a row and places it below the
 * previous one. It then fills in the flight code, aircraft model, airline icon, on-time/delayed
 * label and a flight-stage label. Every label comes from MainVars.correctString, which is given
 * three language variants. dataClear destroys the rows and their icon sprites and resets the line
 * cursor, so the next batch starts again at the top.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class Monitor3Engine : MonoBehaviour {

	public GameObject dataField;

	/// <summary>
	/// Vertical offset for the next row: it starts at 0.85 and drops by 0.12 per row, so the third
	/// row sits at y = -3000 + 0.61.
	/// </summary>
	float currentLine;
	List<GameObject> dataList;

	public Monitor3Engine () {
		currentLine = 0.85f;
		dataList = new List<GameObject>();
	}

	public virtual void dataClear () {
		for (int i = 0; i < dataList.Count; i++) {
			// The icon sprite was made by Sprite.Create in setCompany and is a separate object
			// from the row, so it is destroyed explicitly before the row itself.
			GameObject.Destroy(((SpriteRenderer)dataList[i].transform.FindChild("Airline").GetComponent("SpriteRenderer")).sprite);
			GameObject.Destroy(dataList[i]);
		}
		dataList.Clear();
		// Resetting here is what makes the first row after a clear land at 0.85 again rather than
		// continuing below the old rows.
		currentLine = 0.85f;
	}

	/// <summary>
	/// fStatus drives the flight-stage label and fTime drives the on-time/delayed label; fApp only
	/// matters when fStatus is 0. The new row is always at index Count-1.
	/// </summary>
	public virtual void dataAdd (string fCode, string fModel, Texture2D fIcon, int fStatus, bool fApp, string fText, bool fTime) {
		dataList.Add((GameObject)Instantiate(dataField));
		// Rows are placed at a fixed world position far from the origin, with only the y offset
		// changing per row.
		dataList[dataList.Count-1].transform.position = new Vector3(-3200, -3000 + currentLine, 0);
		dataList[dataList.Count-1].SetActive(true);
		currentLine -= 0.12f;
		setName(dataList.Count-1, fCode);
		setModel(dataList.Count-1, fModel);
		setCompany(dataList.Count-1, fIcon);
		setFlightStatus(dataList.Count-1, fTime);
		setFlightFlag(dataList.Count-1, fStatus, fApp, fText);
	}

	void setName(int index, string Name) {
		TextMesh tNumber = ((TextMesh)dataList[index].transform.FindChild("Flight").GetComponent("TextMesh"));
		tNumber.text = Name;
	}

	public virtual void setModel(int index, string Model) {
		TextMesh tModel = ((TextMesh)dataList[index].transform.FindChild("Model").GetComponent("TextMesh"));
		tModel.text = Model;
	}

	void setCompany(int index, Texture2D tIcon) {
		SpriteRenderer tCompany = ((SpriteRenderer)dataList[index].transform.FindChild("Airline").GetComponent("SpriteRenderer"));
		// The sprite covers the whole texture and has a centred pivot.
		Sprite spriteImg = Sprite.Create(tIcon, new Rect(0, 0, tIcon.width, tIcon.height), new Vector2(0.5f, 0.5f));
		tCompany.sprite = spriteImg;
	}

	void setFlightStatus(int index, bool tStatus) {
		TextMesh tFStatus = ((TextMesh)dataList[index].transform.FindChild("FlightStatus").transform.FindChild("Text").GetComponent("TextMesh"));
		GameObject iGreen = dataList[index].transform.FindChild("FlightStatus").transform.FindChild("GreenBkg").gameObject;
		GameObject iYellow = dataList[index].transform.FindChild("FlightStatus").transform.FindChild("YellowBkg").gameObject;
		// true shows the yellow background with DELAYED; false shows the green one with ON TIME.
		// Exactly one background is active afterwards.
		if (tStatus) {
			iGreen.SetActive(false);
			iYellow.SetActive(true);
			tFStatus.text = MainVars.correctString("DELAYED", "ATRASADO", "ATRASADO");
		} else {
			iGreen.SetActive(true);
			iYellow.SetActive(false);
			tFStatus.text = MainVars.correctString("ON TIME", "PREVISTO", "PREVISTO");
		}
	}

	void setFlightFlag(int index, int tFlag, bool app, string tText) {
		TextMesh tFInfo = ((TextMesh)dataList[index].transform.FindChild("FlightFlag").transform.FindChild("Text").GetComponent("TextMesh"));
		// Codes 0 to 15 map to stage labels, and several codes share a label (2 and 9, 11 to 13,
		// 14 and 15). Codes 5 and 6 show the caller's own text. Any other code leaves the
		// template's text unchanged.
		switch (tFlag) {
			case 0 : if (app) tFInfo.text = MainVars.correctString("LANDING", "POUSANDO", "ATERRIZANDO"); else tFInfo.text = MainVars.correctString("APPROACH", "APROXIMAÇÃO", "APROXIMACIÓN"); break;
			case 1 : tFInfo.text = MainVars.correctString("MISSED", "PERDIDA", "PERDIDA"); break; // MISSED 1
			case 2 : tFInfo.text = MainVars.correctString("TAXI", "TAXI", "TAXI"); break; // TAXIING 2
			case 3 : tFInfo.text = MainVars.correctString("CROSS", "CRUZAMENTO", "CRUZAMIENTO"); break; // CROSSING 3
			case 4 : tFInfo.text = MainVars.correctString("WAITING GATE", "ESP PORTÃO", "ESP PARKING"); break; // WAITING OPEN 4
			case 5 : tFInfo.text = tText; break; // WAITING DELAY 5
			case 6 : tFInfo.text = tText; break; // WAITING 6
			case 7 : tFInfo.text = MainVars.correctString("PUSHBACK", "PUSHBACK", "PUSHBACK"); break; // PUSHBACK 7
			case 8 : tFInfo.text = MainVars.correctString("WAITING TAXI", "ESP TAXI", "ESP TAXI"); break; // WAITING TAXI 8
			case 9 : tFInfo.text = MainVars.correctString("TAXI", "TAXI", "TAXI"); break; // TAXIING 9
			case 10 : tFInfo.text = MainVars.correctString("WAITING T.O.", "ESP DEC.", "ESP DESPEGUE"); break; // WAITING T.O. 10
			case 11 : tFInfo.text = MainVars.correctString("TAKEOFF", "DECOLANDO", "DESPEGANDO"); break; // T.O. POINT 11
			case 12 : tFInfo.text = MainVars.correctString("TAKEOFF", "DECOLANDO", "DESPEGANDO"); break; // TAKEOFF 12
			case 13 : tFInfo.text = MainVars.correctString("TAKEOFF", "DECOLANDO", "DESPEGANDO"); break; // CROSSING T.O. 13
			case 14 : tFInfo.text = MainVars.correctString("DEPARTURE", "SAIDA", "SALIDA"); break; // CLIMB 14
			case 15 : tFInfo.text = MainVars.correctString("DEPARTURE", "SAIDA", "SALIDA"); break; // CRUIZE 15
		}
	}
}
