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
		ldgControl = ((UnityEngine.Animator)(object)(this.gameObject.GetComponent("Animator")));
	}
	
	
	public virtual void  Update()
	{
	}
	
	public virtual void  Open()
	{
		if (dayControl != null)
		{
			dayControl.SetActive(false);
			int alpha = 1;
			UnityEngine.Color alphaColor = UnityEngine.RenderSettings.ambientLight;
			alphaColor.a = alpha;
			UnityEngine.RenderSettings.ambientLight = alphaColor;
			int red = 1;
			UnityEngine.Color redColor = UnityEngine.RenderSettings.ambientLight;
			redColor.r = red;
			UnityEngine.RenderSettings.ambientLight = redColor;
			int green = 1;
			UnityEngine.Color greenColor = UnityEngine.RenderSettings.ambientLight;
			greenColor.g = green;
			UnityEngine.RenderSettings.ambientLight = greenColor;
			int blue = 1;
			UnityEngine.Color blueColor = UnityEngine.RenderSettings.ambientLight;
			blueColor.b = blue;
			UnityEngine.RenderSettings.ambientLight = blueColor;
		}
		ldgControl.SetTrigger("Start");
	}
	
	public virtual void  setFunction( Boo.Lang.ICallable  newFunction)
	{
		ldgFunction = newFunction;
	}
	
	public virtual void  setValue( float  newVal)
	{
		float val = newVal * 100;
		loadingText.setText(Boo.Lang.Runtime.RuntimeServices.op_Addition(val.ToString("0"),"%"));
	}
	
	public virtual void  Refresh()
	{
		if (!Boo.Lang.Runtime.RuntimeServices.EqualityOperator(ldgFunction, null))
		{
			ldgFunction.Call(new object[] {});
		}
	}
}
