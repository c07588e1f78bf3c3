/*
 * Keeps a rain object 10 units above an assigned camera every frame. It also wraps play and stop
 * for the rain and thunder AudioSources, and each wrapper does nothing when its source is
 * unassigned.
 */
using UnityEngine;

[System.Serializable]
public class RainVars : MonoBehaviour
{
    public GameObject		thisCamera;
    public bool				isRaining;
    public bool				isDanger;
    public AudioSource		audioRain;
    public AudioSource		audioThunder;

    public virtual void Update()
    {
        Vector3 pos = thisCamera.transform.position;
        transform.position = new Vector3(pos.x, pos.y + 10, pos.z);
    }

    public virtual void rainPlay()
    {
        if(audioRain != null) audioRain.Play();
    }

    public virtual void rainStop()
    {
        if(audioRain != null) audioRain.Stop();
    }

    public virtual void thunderPlay()
    {
        if(audioThunder != null) audioThunder.Play();
    }

    public virtual void Main() { }
}
