/*
 * Plays screen fades by firing "FadeIn" or "FadeOut" triggers on this object's Animator. The start
 * and end handlers set MainVars.InputLocked, and endFadeOut runs the callback stored by
 * setFunction.
 */
using System;

[Serializable]
public class FadeControl : UnityEngine.MonoBehaviour
{
    private Boo.Lang.ICallable endFunction;

    private UnityEngine.Animator fadeControl;

    public FadeControl() { }

    public virtual void Start()
    {
        // Start must run before fadeIn or fadeOut, because fadeControl is null until this lookup.
        fadeControl = (UnityEngine.Animator)this.gameObject.GetComponent("Animator");
    }

    public virtual void Update() { }

    public virtual void setFunction(Boo.Lang.ICallable newFunction)
    {
        endFunction = newFunction;
    }

    public virtual void fadeIn()
    {
        fadeControl.SetTrigger("FadeIn");
    }

    public virtual void fadeOut()
    {
        fadeControl.SetTrigger("FadeOut");
    }

    public virtual void startFadeIn()
    {
        MainVars.InputLocked = true;
    }

    public virtual void endFadeIn()
    {
        MainVars.InputLocked = false;
    }

    public virtual void startFadeOut()
    {
        MainVars.InputLocked = true;
    }

    /// <summary>
    /// Unlike endFadeIn, this does not clear InputLocked. Only the stored callback runs, with an
    /// empty argument array.
    /// </summary>
    public virtual void endFadeOut()
    {
        if (endFunction != null)
        {
            endFunction.Call(new object[0]);
        }
    }

    public virtual void Main() { }
}
