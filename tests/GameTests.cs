/*
 * Drives the example host the way a player would. Each test loads the level through Program.Start
 * and a Start click, feeds input lines to Program.Run, then asserts on Program's static fields, on
 * objects found by name, and on Selectable and Application state. Program and the engine keep all
 * of this in static fields, so the assembly turns off parallel test runs. Timings are given as
 * frame counts, not seconds.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
	static void Play(params string[] lines) => Array.ForEach(lines, Program.Run);

	static void Level(params string[] flags)
	{
		Program.Start(flags);
		// The extra frame gives the behaviours added by the level load their Awake and Start calls
		// before the test's own input.
		Play("click Start", "1");
	}

	static Vector3 Position => Program.mouse.transform.position;
	/// <summary>
	/// Find sees only objects active in the hierarchy, so this doubles as an is-shown check.
	/// </summary>
	static bool On(string name) => GameObject.Find(name) != null;

	static float Peak()
	{
		// Tracks the highest body position over 80 idle frames. The body's centre rests at 0.5, so
		// a peak under 0.6 means it barely left the floor.
		float top = 0;
		for (int i = 0; i < 80; i++)
		{
			Play("1");
			top = Math.Max(top, Position.y);
		}
		return top;
	}

	static void Scan(string turn)
	{
		// Turns, waits 60 idle frames, enters aim for one frame, then holds aim and scan for 150
		// frames.
		Play(turn, "60", "1 Aim=1", "150 Aim=1 Scan=1");
	}

	[Fact]
	public void TitleMenuStartsTheLevelAndQuits()
	{
		Program.Start();
		// The empty line runs no frame, and the single frame lets SelectDefault pick Start.
		Play("1", "");
		Assert.Equal("Start", Selectable.selected.gameObject.name);
		Play("click Quit");
		Assert.True(Application.quitRequested);
		// quitRequested is static and stops Main's loop, so it is reset by hand before going on.
		Application.quitRequested = false;
		Play("click Start");
		Assert.Equal(1, Program.scene);
	}

	[Fact]
	public void WalkingTurningAndSprinting()
	{
		Level();
		Play("50 Vertical=1");
		Assert.InRange(Position.z, 2.5f, 3.5f);
		Play("25 Horizontal=1");
		Assert.InRange(Program.mouse.lastLook.x, 0.65f, 0.75f);
		Play("120 Vertical=1 Jump=1");
		Assert.Equal("100%", Program.speed.text);
		Assert.Equal(Color.green, Program.speed.color);
	}

	[Fact]
	public void SprintToggleThrottleAndBackpedal()
	{
		Level("--toggle-run");
		// With --toggle-run, one frame of Jump starts the sprint, and it keeps building through 60
		// frames without it.
		Play("1 Vertical=1 Jump=1", "60 Vertical=1");
		Assert.True(Program.mouse.speedBuildup > 0.5f);
		Level();
		Play("1 Throttle=1", "50");
		Assert.InRange(Position.z, 2.5f, 3.5f);
		float z = Position.z;
		Play("1 Throttle=1", "50");
		Assert.InRange(Position.z, z, z + 0.1f);
		// Backing up with Jump held moves only 0.2 to 0.3 and leaves no speed buildup.
		Play("50 Vertical=-1 Jump=1");
		Assert.InRange(Position.z, z - 0.3f, z - 0.2f);
		Assert.Equal(0, Program.mouse.speedBuildup);
	}

	[Fact]
	public void JumpsWhenMovingHigherAtFullSprintAndLands()
	{
		Level();
		Play("5 Jump=1");
		Assert.True(Peak() < 0.6f);
		Play("5 Vertical=1 Jump=1");
		float jump = Peak();
		Play("120 Vertical=1 Jump=1");
		Assert.InRange(jump, 1.2f, Peak() - 0.5f);
		Play("100");
		Assert.InRange(Position.y, 0.45f, 0.55f);
	}

	[Fact]
	public void WalksOntoTheWallAndClimbs()
	{
		Level();
		Play("100 Horizontal=1", "60", "100 Vertical=1");
		Assert.True(Position.y > 2);
		Assert.Equal(1, Program.mouse.lastNormal.z, 3);
	}

	[Fact]
	public void ResetReturnsToTheLastSolidGround()
	{
		Level();
		Play("80 Vertical=1");
		float z = Position.z;
		Play("1 Reset=1", "1");
		Assert.Equal(Program.mouse.lastSolidGround.position, Position);
		Assert.InRange(Position.z, 2, z - 1);
	}

	[Fact]
	public void FloatsOverThePlanetPulledByItsWell()
	{
		Level();
		Play("25 Horizontal=-1", "150 Vertical=1");
		Assert.Contains(Program.well, Program.mouse.gravityWells);
		float height = Position.y;
		Play("50");
		Assert.True(Program.mouse.freeFall > 0.5f);
		Assert.True(Program.mouse.gravityForce.y < 0 && Position.y < height - 2);
		Play("1 Reset=1", "2");
		Assert.Empty(Program.mouse.gravityWells);
	}

	[Fact]
	public void CameraFollowsAndKeepsOutOfWalls()
	{
		Level();
		// At the start the camera's spot is inside the wall behind, so the camera is drawn closer
		// than its 4.27 offset.
		Assert.True(Program.followCamera.transform.localPosition.magnitude < 3.5f);
		Assert.Null(Camera.main.targetTexture);
		Level("--resolution", "320x240");
		Play("50 Vertical=1");
		Assert.True(Vector3.Distance(Position, Program.pivot.transform.position) < 0.1f);
		// Clear of the wall, the camera sits at its full offset of sqrt(1.5² + 4²) ≈ 4.27.
		Assert.Equal(4.27f, Program.followCamera.transform.localPosition.magnitude, 2);
		Assert.Same(Configuration.rtex, Camera.main.targetTexture);
		Assert.Same(Configuration.rtex, Program.screen.texture);
	}

	[Fact]
	public void ScanModeLocksOnAndScansOnlyWhenHeldLongEnough()
	{
		Level();
		Play("50 Horizontal=1", "60", "1 Aim=1", "100 Aim=1 Scan=1");
		Assert.True(Program.pivot.GetComponent<Scanner>().targetAnimator.GetBool("lockon"));
		Play("50 Aim=1 Horizontal=1");
		Assert.False(Program.pivot.GetComponent<Scanner>().targetAnimator.GetBool("lockon"));
		Play("20 Aim=1 Vertical=1");
		Assert.True(Program.mouse.locked);
		Assert.False(On("InfoText"));
		Assert.InRange(Position.z, -0.01f, 0.01f);
		Level("--auto-scan");
		Play("50 Horizontal=1", "60", "1 Aim=1", "5 Aim=1 Scan=1");
		Assert.True(On("InfoText"));
	}

	[Fact]
	public void ScannedSignShowsItsText()
	{
		Level();
		Scan("50 Horizontal=1");
		Assert.Contains("Walls", Program.scanCanvas.infoText.text);
		Assert.True(On("InfoText"));
		Level();
		// The door, moved to x 1.5, stands between the start and the sign at x 3, so the scan
		// shows no info.
		Program.door.transform.localPosition = new Vector3(1.5f, 1, 0);
		Scan("50 Horizontal=1");
		Assert.False(On("InfoText"));
	}

	[Fact]
	public void KeypadRefusesAWrongCodeAndOpensTheDoorOnTheRightOne()
	{
		StringWriter log = new StringWriter();
		// Console output is captured so that the played sound can be checked in the log.
		Console.SetOut(log);
		Level();
		Scan("50 Horizontal=-1");
		Play("click 1", "click 2", "click 3");
		Assert.Equal("***", GameObject.Find("Stars").GetComponent<Text>().text);
		// A wrong fourth digit clears the stars and shows Incorrect, with the door still there.
		Play("click 5");
		Assert.Equal("", GameObject.Find("Stars").GetComponent<Text>().text);
		Assert.True(On("Incorrect") && On("Door"));
		Play("click 1", "click 2", "click 3", "click 4");
		Assert.False(On("Door") || On("Stars"));
		Assert.Contains("Keypad plays success", log.ToString());
	}

	[Fact]
	public void PadTeleportsAndLampsComeOnOneAfterTheOther()
	{
		Level();
		Play("52");
		Assert.True(On("Lamp1") && !On("Lamp2"));
		Play("50");
		Assert.True(On("Lamp2"));
		Level();
		Play("52");
		// Deactivating the group after Lamp1 has come on leaves neither lamp on 50 frames later.
		GameObject.Find("Lamps").GetComponent<MultiActivable>().Deactivate();
		Play("50");
		Assert.False(On("Lamp1") || On("Lamp2"));
		// Turning left and then walking forward reaches the pad, which sends the body over the
		// planet at x 60.
		Play("25 Horizontal=-1", "150 Vertical=1");
		Assert.True(Position.x > 50);
	}

	[Theory]
	[InlineData(false, true, false, true, false)]
	[InlineData(true, false, false, false, true)]
	[InlineData(true, true, true, false, true)]
	public void ProximityInteractorActivatesAndDeactivatesOnEnterAndExit(bool flipped, bool deactivate, bool before, bool onPad, bool afterPad)
	{
		Level();
		MultiActivable lamps = GameObject.Find("Lamps").GetComponent<MultiActivable>();
		// When flipped and deactivate are both set, the pad targets the whole group; otherwise it
		// targets only Lamp1's enabler.
		Program.pad.activable = flipped && deactivate ? lamps : lamps.activables[0].activable;
		Program.pad.flipped = flipped;
		Program.pad.deactivate = deactivate;
		Play("150");
		if (!before)
		{
			lamps.Deactivate();
		}
		// The turn and walk end on the pad, and the next 120 forward frames carry the body off it.
		Play("25 Horizontal=-1", "125 Vertical=1");
		Assert.Equal(onPad, On("Lamp1"));
		Play("120 Vertical=1");
		Assert.Equal(afterPad, On("Lamp1"));
		Assert.False(On("Lamp2"));
	}

	[Fact]
	public void MusicFadesToTheCornerSongAndBack()
	{
		Level();
		Play("60");
		Assert.Equal("hall", Program.music.rDeck.clip.name);
		Play("25 Horizontal=1", "150 Vertical=1", "50");
		Assert.Equal("corner", Program.music.lDeck.clip.name);
		// The corner song plays on the left deck at full volume with the right deck silent, and
		// leaving the corner swaps the volumes back.
		Assert.Equal(new[] { 1f, 0f }, new[] { Program.music.lDeck.volume, Program.music.rDeck.volume });
		Play("120 Vertical=1", "50");
		Assert.Equal(new[] { 0f, 1f }, new[] { Program.music.lDeck.volume, Program.music.rDeck.volume });
	}

	[Fact]
	public void QuitMenuOpensClosesAndGoesToTheTitle()
	{
		Level();
		Play("1 Quit=1");
		Assert.True(Program.menu.activeSelf);
		Assert.Equal("Title", Selectable.selected.gameObject.name);
		Play("1", "1 Quit=1");
		Assert.False(Program.menu.activeSelf);
		Play("1", "1 Quit=1", "click Title");
		Assert.Equal(0, Program.scene);
	}
}
