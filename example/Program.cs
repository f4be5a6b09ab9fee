// The host: does Unity's part on the engine stand-in. It builds the title (scene 0) and the level (scene 1)
// in code, then runs frames on typed input lines and prints a status line after each.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Holds the objects that Level builds in static fields so that Status and the tests can reach them
/// after a scene loads. Each field is reassigned whenever Level runs again.
/// </summary>
public static class Program
{
	/// <summary>
	/// Run clears every one of these axes before each input line, so an axis not named on a line
	/// reads 0 during that line's frames instead of keeping its last value.
	/// </summary>
	static readonly string[] axes = { "Horizontal", "Vertical", "Jump", "Reset", "Throttle", "Aim", "Scan", "Quit" };
	/// <summary>
	/// Set by the scene builders: 0 after Title and 1 after Level. Status reads the level fields
	/// only when it is 1.
	/// </summary>
	public static int scene;
	public static NiceMouse mouse;
	public static CameraPivot pivot;
	public static SolidCamera followCamera;
	public static RawImage screen;
	public static Text speed;
	public static ScanCanvas scanCanvas;
	public static ProximityInteractor pad;
	public static GravityWell well;
	public static GameObject door, lamp1, lamp2, menu;
	public static MusicManager music;

	public static void Main(string[] args)
	{
		Start(args);
		string line;
		// Stops at the end of input, or once a line's frames or click have requested quit. A
		// status line is printed after every line, even an empty one that ran no frames.
		while (!Application.quitRequested && (line = Console.ReadLine()) != null)
		{
			Run(line);
			Console.WriteLine(Status());
		}
	}

	public static void Start(params string[] args)
	{
		Configuration.toggleRun = args.Contains("--toggle-run");
		Configuration.autoScan = args.Contains("--auto-scan");
		// Takes the word after --resolution as WIDTHxHEIGHT, so 320x240 gives a 320 by 240 render
		// texture with a 24-bit depth buffer. Without the flag rtex stays null. A flag with no
		// following word, or a size with no x, throws IndexOutOfRangeException, and a non-number
		// throws from int.Parse.
		int resolution = Array.IndexOf(args, "--resolution");
		string[] size = resolution < 0 ? null : args[resolution + 1].Split('x');
		Configuration.rtex = size == null ? null : new RenderTexture(int.Parse(size[0]), int.Parse(size[1]), 24);
		// The index in this list is the scene number, so Title is scene 0 and Level is scene 1,
		// and loading 0 starts on the title.
		SceneManager.scenes = new() { Title, Level };
		SceneManager.LoadScene(0);
	}

	public static void Run(string line)
	{
		// A line is either "click NAME" or a frame count followed by AXIS=VALUE pairs. For
		// example, "50 Vertical=1 Jump=1" runs 50 frames with those two axes at 1 and all the
		// others at 0.
		string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0)
		{
			return;
		}
		if (words.Length == 2 && words[0] == "click")
		{
			// Find only sees objects active in the hierarchy, and both null checks make a missing
			// object, or one without a Button, a silent no-op. No frame runs for a click.
			GameObject.Find(words[1])?.GetComponent<Button>()?.onClick.Invoke();
			return;
		}
		foreach (string axis in axes)
		{
			Input.Set(axis, 0);
		}
		// Values parse with the invariant culture, so 0.5 reads the same on any locale. A pair
		// without = throws IndexOutOfRangeException, and a name outside axes is still set but is
		// not cleared by the next line.
		foreach (string[] held in words.Skip(1).Select(w => w.Split('=')))
		{
			Input.Set(held[0], float.Parse(held[1], CultureInfo.InvariantCulture));
		}
		// A count of 0 or less runs no frame, though the axes above have already been changed. A
		// non-numeric count throws FormatException.
		for (int i = int.Parse(words[0]); i > 0; i--)
		{
			Engine.Frame();
		}
	}

	public static string Status()
	{
		string status = $"frame {Time.frameCount} scene {scene}";
		if (scene == 1)
		{
			// Only a keypad shown under the info panel counts. GetComponentsInChildren gives
			// nothing while that panel is inactive, so the keypad part is left out then.
			PasswordInput keypad = scanCanvas.infoParent.GetComponentsInChildren<PasswordInput>().FirstOrDefault();
			status += $" | mouse {mouse.transform.position} speed {speed.text} {speed.color}"
				+ (scanCanvas.infoText.gameObject.activeInHierarchy ? $" | scan \"{scanCanvas.infoText.text}\"" : "")
				+ (keypad == null ? "" : $" | keypad [{keypad.stars.text}]" + (keypad.incorrectPrompt.activeSelf ? " Incorrect" : ""))
				+ " | active: " + string.Join(" ", new[] { door, lamp1, lamp2 }.Where(g => g.activeSelf).Select(g => g.name))
				+ $" | decks {music.lDeck.clip?.name} {music.lDeck.volume:F2}, {music.rDeck.clip?.name} {music.rDeck.volume:F2}"
				+ " | quit menu " + (menu.activeSelf ? "open" : "closed");
		}
		return status + " | selected " + (Selectable.selected == null ? "none" : Selectable.selected.gameObject.name);
	}

	static void Title()
	{
		scene = 0;
		// SelectDefault goes on the Start button, and the title test expects Start to be selected
		// after the first frame.
		Button<SceneControl>("Start", c => c.Go).gameObject.AddComponent<SelectDefault>();
		Button<Quit>("Quit", q => q.DoIt);
	}

	static void Level()
	{
		scene = 1;
		int architecture = LayerMask.NameToLayer("Architecture"), scannable = LayerMask.NameToLayer("Scannable");
		// The floor box is centred 0.5 below the origin with height 1, so its top is at y 0. The
		// wall spans z -4 to -3, behind the start point.
		Box(Make("Floor", 0, -0.5f, 0), 48, 1, 48).gameObject.layer = architecture;
		Box(Make("Wall", 0, 5, -3.5f), 48, 10, 1).gameObject.layer = architecture;

		// The 1-unit body box, centred at y 0.5, rests on the floor top.
		GameObject body = Make("Mouse", 0, 0.5f, 0);
		body.tag = "Player";
		body.AddComponent<Rigidbody>().drag = 1;
		Box(body, 1, 1, 1);
		mouse = body.AddComponent<NiceMouse>();
		mouse.groundRange = 0.4f;
		mouse.rotationFactor = 90;
		// Detector positions are local to the body, so they move and turn with it. At 0.6 forward
		// and 0.6 down they lie just past the box's half-size of 0.5.
		mouse.wallDetector = Make("WallDetector", 0, 0, 0.6f, body.transform).transform;
		mouse.floorDetector = Make("FloorDetector", 0, -0.6f, 0, body.transform).transform;
		mouse.animator = body.AddComponent<Animator>();
		// Left at the world origin with no parent. The reset test compares the body's position
		// with it after a reset.
		mouse.lastSolidGround = Make("LastSolidGround").transform;

		pivot = Make("CameraPivot", 0, 0.5f, 0).AddComponent<CameraPivot>();
		pivot.mouse = mouse;
		pivot.scanCamera = Make("ScanCamera", 0, 0.3f, 0.4f, body.transform).AddComponent<Camera>();
		Scanner scanner = pivot.gameObject.AddComponent<Scanner>();
		scanner.progressBar = Make("ProgressBar").AddComponent<RectTransform>();
		scanner.progressBar.sizeDelta = new Vector2(100, 10);
		scanner.scanningText = Make("Scanning");
		scanner.scanningText.SetActive(false);
		scanner.targetAnimator = Make("Crosshair").AddComponent<Animator>();
		scanner.source = pivot.gameObject.AddComponent<AudioSource>();
		scanner.loopingSource = pivot.gameObject.AddComponent<AudioSource>();
		// One clip object serves both as the looping source's clip and as scanningClip.
		scanner.loopingSource.clip = scanner.scanningClip = new AudioClip { name = "scanning" };
		scanner.scannedClip = new AudioClip { name = "scanned" };
		// An offset of 1.5 up and 4 back from the pivot is sqrt(1.5² + 4²) ≈ 4.27 from it, the
		// distance the camera test expects once the camera is clear of walls. At the start that
		// spot is inside the wall, and the test expects the camera pulled nearer than 3.5.
		GameObject view = Make("FollowCamera", 0, 1.5f, -4, pivot.transform);
		// The MainCamera tag lets Camera.main return this camera, which the tests check for the
		// render texture.
		view.tag = "MainCamera";
		view.AddComponent<Camera>();
		followCamera = view.AddComponent<SolidCamera>();
		followCamera.pivot = pivot;
		view.AddComponent<MultiResolution>();

		SpeedMeter meter = Make("SpeedMeter").AddComponent<SpeedMeter>();
		meter.mouse = mouse;
		// speed is kept so that Status can print the meter's text and colour.
		meter.text = speed = meter.gameObject.AddComponent<Text>();
		meter.goFastColor = Color.green;
		meter.goSlowColor = Color.blue;
		screen = Make("Screen").AddComponent<RawImage>();
		screen.gameObject.AddComponent<MultiResolution>();
		scanCanvas = Make("ScanCanvas").AddComponent<ScanCanvas>();
		scanCanvas.infoParent = Make("Info", parent: scanCanvas.transform).transform;
		scanCanvas.infoText = Make("InfoText", parent: scanCanvas.transform).AddComponent<Text>();
		scanCanvas.infoParent.gameObject.SetActive(false);
		scanCanvas.infoText.gameObject.SetActive(false);

		GameObject sign = Make("Sign", 3, 0.5f, 0);
		sign.layer = scannable;
		Box(sign, 0.2f, 1, 1);
		sign.AddComponent<SimpleInfo>().infotext = "Walls are floors too: walk into the far wall.";

		// The keypad UI is built once as an inactive template for inputPrefab, with digit buttons
		// named by their digit. Find skips inactive objects, so "click 1" reaches only an active
		// copy.
		GameObject prefab = Make("KeypadInput");
		prefab.SetActive(false);
		PasswordInput input = prefab.AddComponent<PasswordInput>();
		foreach (char digit in "1234567890")
		{
			Make(digit.ToString(), parent: prefab.transform).AddComponent<Button>().onClick.AddListener(input.InputChar, digit.ToString());
		}
		input.stars = Make("Stars", parent: prefab.transform).AddComponent<Text>();
		input.incorrectPrompt = Make("Incorrect", parent: prefab.transform);
		input.incorrectPrompt.SetActive(false);
		GameObject keypad = Make("Keypad", -3, 0.5f, 0);
		keypad.layer = scannable;
		Box(keypad, 0.2f, 1, 1);
		PasswordLock padlock = keypad.AddComponent<PasswordLock>();
		// The keypad test enters 1234 to open the door, and sees a wrong fourth digit clear the
		// stars.
		padlock.password = "1234";
		padlock.inputPrefab = prefab;
		padlock.source = keypad.AddComponent<AudioSource>();
		padlock.success = new AudioClip { name = "success" };
		padlock.failure = new AudioClip { name = "failure" };
		door = Make("Door", -6, 1, 0);
		door.layer = architecture;
		Box(door, 0.2f, 2, 2);
		// The enabler sits on the keypad object but controls the door. It is flipped, and the
		// keypad test expects the door to be gone after the right code.
		padlock.activable = Enabler(keypad, door);
		((ObjectEnabler)padlock.activable).flipped = true;

		pad = Make("Pad", -6, 0.1f, 6).AddComponent<ProximityInteractor>();
		Box(pad.gameObject, 1, 0.2f, 1).isTrigger = true;
		pad.othertag = "Player";
		Teleporter teleporter = pad.gameObject.AddComponent<Teleporter>();
		teleporter.other = body.GetComponent<Rigidbody>();
		// The landing point is 12 above the planet's centre at y 10, inside its outerRadius of 15.
		// The well's 30-unit trigger box reaches 15 from the centre on each axis.
		teleporter.target = Make("OverPlanet", 60, 22, 0).transform;
		pad.activable = teleporter;
		well = Make("Planet", 60, 10, 0).AddComponent<GravityWell>();
		Box(well.gameObject, 30, 30, 30).isTrigger = true;
		well.innerRadius = 3;
		well.outerRadius = 15;
		Box(Make("Surface", parent: well.transform), 4, 4, 4).gameObject.layer = architecture;

		lamp1 = Make("Lamp1", -6, 3, 6);
		lamp2 = Make("Lamp2", 6, 3, 6);
		MultiActivable lamps = Make("Lamps").AddComponent<MultiActivable>();
		// Each lamp gets an enabler on the Lamps object with a delay of 1. The pad test sees Lamp1
		// on after 52 frames and Lamp2 only after 50 more.
		lamps.activables = new[] { lamp1, lamp2 }.Select(lamp => new MultiActivable.ActivationEntry { activable = Enabler(lamps.gameObject, lamp), delay = 1 }).ToArray();
		lamp1.SetActive(false);
		lamp2.SetActive(false);
		// Yes is pointed at the group itself, and nothing else in Level activates the lamps.
		lamps.gameObject.AddComponent<Yes>().activable = lamps;

		music = Make("Music").AddComponent<MusicManager>();
		music.lDeck = Make("LeftDeck").AddComponent<AudioSource>();
		music.rDeck = Make("RightDeck").AddComponent<AudioSource>();
		music.lDeck.volume = music.rDeck.volume = 0;
		// Zone passes corner as both x and z. The hall zone is therefore a 48-wide box centred on
		// the origin that covers the floor, and the corner zone is a 4-wide box around (8, 8),
		// spanning 6 to 10 on both axes, with the higher priority 1.
		Zone("HallZone", 0, 48, "hall", 0);
		Zone("CornerZone", 8, 4, "corner", 1);

		menu = Make("Menu");
		// Title sets targetScene to 0 so that it returns to the title, while the Start button
		// keeps SceneControl's default.
		Button<SceneControl>("Title", c => c.Go, menu.transform).targetScene = 0;
		Button<Quit>("Exit", q => q.DoIt, menu.transform);
		menu.SetActive(false);
		// The menu is built hidden and handed to QuitMenu. The quit-menu test shows it opening and
		// closing on the Quit axis.
		Make("QuitMenu").AddComponent<QuitMenu>().menu = menu;
	}

	static GameObject Make(string name, float x = 0, float y = 0, float z = 0, Transform parent = null)
	{
		// Coordinates are local to parent, or world coordinates when parent is null.
		GameObject g = new GameObject(name);
		g.transform.parent = parent;
		g.transform.localPosition = new Vector3(x, y, z);
		return g;
	}

	static BoxCollider Box(GameObject g, float width, float height, float depth)
	{
		BoxCollider box = g.AddComponent<BoxCollider>();
		box.size = new Vector3(width, height, depth);
		return box;
	}

	/// <summary>
	/// click picks which method of the new component the button calls, e.g. c =&gt; c.Go. The
	/// component is returned so that a caller can set its fields, as with targetScene.
	/// </summary>
	static T Button<T>(string name, Func<T, Action> click, Transform parent = null) where T : Component
	{
		GameObject g = Make(name, parent: parent);
		T target = g.AddComponent<T>();
		g.AddComponent<Button>().onClick.AddListener(click(target));
		return target;
	}

	static ObjectEnabler Enabler(GameObject holder, GameObject obj)
	{
		ObjectEnabler enabler = holder.AddComponent<ObjectEnabler>();
		enabler.obj = obj;
		return enabler;
	}

	static void Zone(string name, float corner, float size, string clip, int priority)
	{
		GameObject zone = Make(name, corner, 2, corner);
		Box(zone, size, 4, size).isTrigger = true;
		zone.AddComponent<MusicZone>().song = new Song { clip = new AudioClip { name = clip }, priority = priority, fadein = 1 };
	}
}
