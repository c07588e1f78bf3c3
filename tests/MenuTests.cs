using System.Linq;
using Example;
using UnityEngine;
using Xunit;

public class MenuTests
{
	[Fact]
	public void StartShowsTheMessageThenTheMenu()
	{
		Play.Start(false);
		Assert.Contains("YOU ARE THE TOWER. TAP TO START", Host.Look());
		Host.Wait(2);
		Play.Tap("YOU ARE THE TOWER. TAP TO START");
		Host.Wait(1.2f);
		Assert.Equal("intro_message", Engine.sceneName);
		Assert.Matches("^[1-9][0-9]?%$", Host.Look().Last());
		Host.Wait(3);
		Assert.Equal("main_menu", Engine.sceneName);
		Assert.True(Play.Shows("PLAY"));
	}
}
