/*
 * Turns this object off in Start when MainVars.graphicQuality is below minQuality. Otherwise, on
 * its first Update it caches the "Object" child and this object's start position, then gives a
 * child renderer a random wardrobe texture. On later frames it shows that child only while
 * mainCamera is within 120 units of the cached position.
 */
using UnityEngine;

[System.Serializable]
public class ATCControl : MonoBehaviour
{
	public GameObject mainCamera;
	public int minQuality = 2;
	
	public Texture[] wardrobe;
	
	private bool isInit = false;
	private Vector3 myPos;
	
	private GameObject viewObject;
	
	public void Start() {
		if(MainVars.graphicQuality < minQuality) gameObject.SetActive(false);
	}
	
	public void Update() {
		if(!isInit) {
			isInit = true;
			viewObject = transform.FindChild("Object").gameObject;
			myPos = transform.position;
			// Random.Range with ints excludes the upper bound, so aux is always a valid wardrobe
			// index.
			int aux = Random.Range(0, wardrobe.Length);
			var tRender = (Renderer)viewObject.transform.FindChild("H_DDS_CrowdRes").gameObject.GetComponent("Renderer");
			if(tRender != null) tRender.materials[0].SetTexture("_MainTex", wardrobe[aux]);
		} else {
			bool show = (Vector3.Distance(mainCamera.transform.position, myPos) < 120);
			if(show && !viewObject.activeSelf) viewObject.SetActive(true);
			else if(!show && viewObject.activeSelf) viewObject.SetActive(false);
		}
	}
}
