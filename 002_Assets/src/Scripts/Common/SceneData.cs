/*
 * When the scene starts, collects every ModelListData component on this object's descendants into
 * aircraftData, so other code should read the list only after Start has run.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class SceneData : MonoBehaviour
{
    public List<ModelListData>			aircraftData;

    public SceneData() 
    { 
		aircraftData = new List<ModelListData>();
	}

    public virtual void Start()
    {
        ModelListData tModel = null;
        Component[] component;

        // Clearing first keeps a repeated Start call from doubling the entries.
        aircraftData.Clear();
        component = gameObject.GetComponentsInChildren(typeof(Transform));
		for (int i = 0; i < component.Length; ++i)
		{
			// GetComponentsInChildren also returns this object's own Transform, so it is skipped;
			// active descendants at any depth are included.
			if (component[i] != gameObject.transform) 
			{
                tModel = (ModelListData)component[i].gameObject.GetComponent("ModelListData");
				if (tModel != null) aircraftData.Add(tModel);
			}
		}
    }

    public virtual void Main() { }
}
