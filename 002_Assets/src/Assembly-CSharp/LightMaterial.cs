/// <summary>
/// Holds a material together with a light map texture; serializable so Unity can store it.
/// </summary>
[System.Serializable]
public class LightMaterial {
	 public UnityEngine.Material matObject;
	 public UnityEngine.Texture lightMap;
}
