// Components that nothing in the game calls: each does its job when its own public calls are made.
using System;
using Example;
using UnityEngine;
using Xunit;
using static Example.Make;

public class ComponentTests
{
	/// <summary>
	/// Builds a camera at z = -10 whose viewport rect (0, 0, 1, 1) covers the whole screen. The
	/// popup, badge and fit tests each give it to their component as thisCamera.
	/// </summary>
	static Camera Ortho() { return Cam("UiCamera", null, new Vector3(0, 0, -10), new Rect(0, 0, 1, 1)); }

	[Fact]
	public void AchievementPopupSlidesInShowsTheNameAndLeaves()
	{
		Play.Start(false);
		AchievementReached popup = Obj("Achievement").Add<AchievementReached>();
		GameObject window = Obj("Window", popup.gameObject);
		popup.thisCamera = Ortho();
		popup.PositionX = 0.5f;
		popup.PositionY = 0.5f;
		popup.textLine2 = Label(window, "Name", 0, 0);
		// The short wait lets the popup place itself before its resting height is read. The later
		// check expects the opened window to sit exactly 5 units above this height.
		Host.Wait(0.1f);
		float low = popup.transform.position.y;
		popup.WindowOpen("FIRST 20 LANDINGS");
		Host.Wait(1.5f);
		Assert.True(window.activeSelf && popup.isOpened());
		Assert.Equal(low + 5, popup.transform.position.y, 2);
		Assert.Contains("FIRST 20 LANDINGS", Host.Look());
		// After 1.5 + 7 s the window is inactive again and isOpened() is false, so the popup
		// closes by itself without any further call.
		Host.Wait(7);
		Assert.False(window.activeSelf || popup.isOpened());
	}

	/// <summary>
	/// Records the index passed as the first argument of Call. It starts at -1, so a click that
	/// never reaches the callback fails the equality check.
	/// </summary>
	class Clicked : Boo.Lang.ICallable
	{
		public int index = -1;
		public object Call(object[] args) { index = (int)args[0]; return null; }
	}

	[Fact]
	public void GuiMenuSlidesInAndAnswersAClickOnAButton()
	{
		Play.Start(false);
		MenuButtons menu = new MenuButtons();
		Clicked clicked = new Clicked();
		menu.setButtons(new GUIStyle(), clicked);
		// Runs 120 frames with a draw call in each so the menu finishes sliding in before the
		// click.
		for (int i = 0; i < 120; i++) { Engine.Frame(); menu.buttonsDraw(); }
		// The expected layout is four rows of 0.1·height with three 10-pixel gaps, centred
		// vertically. At a height of 720 the block is 318 high, so top = (720 − 318) / 2 = 201. x
		// is 5% of the width right of centre.
		float x = Screen.width * 0.5f + Screen.width * 0.05f, top = (Screen.height - (3 * 10 + 4 * Screen.height * 0.1f)) * 0.5f;
		// The point lies 0.15·height + 10 below the top, which is the middle of the second row.
		// Mouse y counts from the bottom, so at 720: 720 − (201 + 108 + 10) = 401. The expected
		// answer is therefore index 1.
		Input.SetMouse(new Vector3(x, Screen.height - (top + Screen.height * 0.15f + 10), 0), false, true);
		menu.buttonsDraw();
		Assert.Equal(1, clicked.index);
	}

	[Fact]
	public void WagonFollowsItsPivotBehindIt()
	{
		Play.Start(false);
		GameObject tractor = Obj("Tractor");
		GameObject joint = Obj("Joint", Obj("Wagon"), 0, 0, 2);
		WagonProcess wagon = joint.transform.parent.gameObject.Add<WagonProcess>();
		wagon.StartCar(0, tractor, joint);
		// StartCar puts the wagon 2 units behind the tractor, matching the joint's z offset of 2.
		Assert.Equal(-2, wagon.transform.position.z, 3);
		tractor.transform.position = new Vector3(10, 0, 0);
		wagon.recalcPos();
		// The wagon turns toward the tractor along the vector (10, 2), which gives atan2(10, 2) ≈
		// 78.69°. It then sits 2 units back along that heading: x ≈ 10 − 1.961 = 8.039 and z ≈
		// −0.392.
		Assert.Equal(Math.Atan2(10, 2) * 180 / Math.PI, wagon.transform.eulerAngles.y, 1);
		Assert.Equal(10 - 2 * Math.Sin(Math.Atan2(10, 2)), wagon.transform.position.x, 3);
		Assert.Equal(-2 * Math.Cos(Math.Atan2(10, 2)), wagon.transform.position.z, 3);
	}

	[Fact]
	public void ScreenPositionPlacesItsObjectOnItsCamera()
	{
		Play.Start(false);
		ScreenPosition s = Obj("Badge", null, 0, 0, 4).Add<ScreenPosition>();
		s.thisCamera = Ortho();
		s.PositionX = 0.25f;
		s.PositionY = 0.5f;
		s.tiltX = 1;
		Host.Wait(0.1f);
		// Taking off 1 on x undoes tiltX. What is left should land at 0.25 × 1280 = 320 and 0.5 ×
		// 720 = 360 on screen.
		Vector3 screen = s.thisCamera.WorldToScreenPoint(s.transform.position - new Vector3(1, 0, 0));
		Assert.Equal(320, screen.x, 1);
		Assert.Equal(360, screen.y, 1);
		// Only x and y are placed; the z of 4 the object was created with is kept.
		Assert.Equal(4, s.transform.position.z);
	}

	[Fact]
	public void NullCameraFitsItsCameraToTheScreen()
	{
		Play.Start(false);
		NullCamera n = Obj("Null").Add<NullCamera>();
		n.thisCamera = Ortho();
		Host.Wait(0.1f);
		// The expected size is 10.65 scaled by height over width: 10.65 / 1280 × 720 ≈ 5.9906.
		Assert.Equal(10.65f / 1280 * 720, n.thisCamera.orthographicSize, 4);
	}
}
