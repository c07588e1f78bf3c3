/*
 * Writes text to several TextMesh objects. When timeWhenChanged is positive, it shows them only
 * for that many seconds after setText receives a new string, and keeps them hidden otherwise.
 */
using UnityEngine;

[System.Serializable]
public class MenuLabel : MonoBehaviour
{
	public string[] labelText;
	public TextMesh[] textMesh;
	public float timeWhenChanged = 0;
	
	private string bufferText = string.Empty;
	private bool showText = true;
	private float textTime = 0;
	private string lblText = string.Empty;
	
	public void Start() {
		if((textMesh != null) && (labelText != null)) {
			for(int c = 0; c < textMesh.Length; c++) {
				textMesh[c].richText = true;
				// Three entries go through MainVars.correctString. Otherwise a text stored by an
				// earlier setText takes priority over labelText[0].
				if(labelText.Length == 3) textMesh[c].text = MainVars.correctString(labelText[0], labelText[1], labelText[2]);
				else if(lblText != string.Empty) textMesh[c].text = lblText;
				else textMesh[c].text = labelText[0];
			}
		}
	}
	
	public void Update() {
		if(timeWhenChanged > 0) {
			textTime -= Time.deltaTime;
			if(textTime < 0) textTime = 0;
			
			if((textTime > 0) && !showText) {
				showText = true;
				for(int c = 0; c < textMesh.Length; c++) textMesh[c].gameObject.SetActive(true);
			} else if((textTime == 0) && showText) {
				showText = false;
				for(int c = 0; c < textMesh.Length; c++) textMesh[c].gameObject.SetActive(false);
			}
		}
	}
	
	public void setText(string sText) {
		if((textMesh != null) && (labelText != null)) {
			// Only a single-entry labelText lets setText overwrite the meshes. The timer restart
			// below applies either way.
			if(labelText.Length == 1) for(int c = 0; c < textMesh.Length; c++) {
				textMesh[c].text = sText;
				lblText = sText;
			}
			if((sText != bufferText) && (timeWhenChanged > 0)) {
				textTime = timeWhenChanged;
				bufferText = sText;
			}
		}
	}
}
