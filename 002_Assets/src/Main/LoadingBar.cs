/*
 * Shows scene-loading progress. Open prepares the lighting and fires the animator's Start trigger.
 * setValue prints a 0–1 fraction as a whole percent. Refresh runs a stored callback, which
 * MainMenu sets to dataLoad so that it feeds load progress back into setValue.
 */
using System;


[System.Serializable]
public class LoadingBar : UnityEngine.MonoBehaviour
{
	public MenuLabel loadingText;
	public UnityEngine.GameObject dayControl;
	private UnityEngine.Animator ldgControl;
	private Boo.Lang.ICallable ldgFunction;
		public virtual void  Start()
	{
		// Open uses ldgControl, so Start must run before the first Open.
		ldgControl = (UnityEngine.Animator)gameObject.GetComponent("Animator");
	}
	
	
	public virtual void  Update()
	{
	}
	
	public virtual void  Open()
	{
		// When a day-control object is assigned, it is hidden and the ambient light is forced to
		// opaque white.
		if (dayControl != null)
		{
			dayControl.SetActive(false);
			UnityEngine.Color ambientColor = UnityEngine.RenderSettings.ambientLight;
			ambientColor.a = 1;
			ambientColor.r = 1;
			ambientColor.g = 1;
			ambientColor.b = 1;
			UnityEngine.RenderSettings.ambientLight = ambientColor;
		}
		ldgControl.SetTrigger("Start");
	}
	
	public virtual void  setFunction( Boo.Lang.ICallable  newFunction)
	{
		ldgFunction = newFunction;
	}
	
	public virtual void  setValue( float  newVal)
	{
		// The fraction is scaled and rounded by the "0" format. For example, 0.456 becomes 45.6
		// and is shown as "46%".
		float val = newVal * 100;
		loadingText.setText(val.ToString("0") + "%");
	}
	
	public virtual void  Refresh()
	{
		// Does nothing until setFunction has stored a callable. The callable is invoked with an
		// empty argument array.
		if (ldgFunction != null)
		{
			ldgFunction.Call(new object[] {});
		}
	}
}
