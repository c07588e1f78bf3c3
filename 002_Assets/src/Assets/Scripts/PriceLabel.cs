/*
 * Shows a positive value as whole-dollar text, so 4.6 gives "$5". Zero or less clears and hides
 * the label.
 */
using UnityEngine;

[System.Serializable]
public class PriceLabel : MonoBehaviour
{
	public GameObject label;
	public TextMesh textLabel;
	
	public void Start() {
	}
	
	public void Update() {
	}
	
	public void setValue(float newValue) {
		if(newValue > 0) {
			label.SetActive(true);
			textLabel.text = "$" + newValue.ToString("0");
		} else {
			textLabel.text = string.Empty;
			label.SetActive(false);
		}
	}
}
