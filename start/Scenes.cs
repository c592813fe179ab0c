// The six scenes, built in code when the engine stand-in loads them: only the objects and prefabs
// the scripts find by name or hold in fields, with the inspector values they need. Art is blank:
// a sprite is a sized rectangle with numbered animations.
using System;
using System.IO;
using System.Linq;
using UnityEngine;

public static class Scenes
{
	public static void Register()
	{
		// These numbers are the ones Host.Load takes; Program.Boot loads 0.
		Host.Register(0, Splash);
		Host.Register(1, Menu);
		Host.Register(2, Game);
		Host.Register(3, Leaderboard);
		Host.Register(4, Help);
		Host.Register(5, Options);
	}

	static GameObject Obj(string name, float x = 0, float y = 0)
	{
		// A GameObject made this way joins Host.scene at once and gets frames; templates go
		// through Host.Prefab instead.
		GameObject go = new GameObject(name);
		go.transform.position = new Vector3(x, y, 0);
		return go;
	}

	static SpriteAnim Anim(string name, int frames = 1, float fps = 12, bool loop = true)
	{
		// By default an animation has one frame at 12 fps and loops.
		return new SpriteAnim { name = name, frameCount = frames, framerate = fps, loop = loop };
	}

	static PackedSprite Sprite(GameObject go, float w, float h, params SpriteAnim[] anims)
	{
		PackedSprite ps = go.AddComponent<PackedSprite>();
		ps.width = w;
		ps.height = h;
		// The array order is the animation index, for example WHITE is 0 and RED is 1 on the timer
		// bar.
		ps.textureAnimations = anims;
		return ps;
	}

	static PackedSprite OneShot(GameObject go, string name)
	{
		// Eight frames at 24 fps without looping make a 1/3-second effect that plays as soon as
		// the sprite starts.
		PackedSprite ps = Sprite(go, 64, 64, Anim(name, 8, 24, false));
		ps.playAnimOnStart = true;
		return ps;
	}

	static void Box(GameObject go, float w, float h)
	{
		// Host.Mouse raycasts only against BoxColliders, so only objects given a Box receive
		// OnMouseEnter, OnMouseDown and the other mouse messages.
		go.AddComponent<BoxCollider>().size = new Vector3(w, h, 1);
	}

	static TextMesh Text(GameObject go, string text)
	{
		// The Renderer comes first because Program.Show reads go.renderer.material.color on every
		// object that has a TextMesh.
		go.AddComponent<Renderer>();
		TextMesh tm = go.AddComponent<TextMesh>();
		tm.text = text;
		return tm;
	}

	static AudioSource Audio(string name)
	{
		// Each source gets an object of its own with that name, so it can be found by name.
		return Obj(name).AddComponent<AudioSource>();
	}

	static T Button<T>(string name, float x, float y) where T : UIControl
	{
		GameObject go = Obj(name, x, y);
		Sprite(go, 160, 60, Anim(name));
		Box(go, 160, 60);
		// The control is added last because AddComponent sends Awake at once to objects that are
		// not prefabs, and by then the sprite and the 160x60 collider matching it already exist.
		return go.AddComponent<T>();
	}

	static TextAsset Data(string file)
	{
		// The file is read from beside the executable while the scene is being built, so a missing
		// file throws during the load.
		return new TextAsset(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, file)));
	}

	static void Splash()
	{
		Obj("Main").AddComponent<SubMain>().tipsText = Data("Tips.xml");
		GameObject splash = Obj("Splash");
		SplashFade fade = splash.AddComponent<SplashFade>();
		fade.ps = Sprite(splash, 960, 640, Anim("splash"));
		fade.m_SplashAudio = splash.AddComponent<AudioSource>();
	}

	static void Menu()
	{
		Obj("MainMenu").AddComponent<MainMenu>();
		// The four menu buttons are stacked 80 units apart down the centre.
		Button<PlayScript>("Play", 0, 100);
		Button<Lboardbutton>("Leaderboard", 0, 20);
		Button<HelpMenuItem>("Help", 0, -60);
		Button<OptionsButton>("Options", 0, -140);
		VersionScript version = Obj("Version", 380, -300).AddComponent<VersionScript>();
		version.text = Data("Version.xml");
		version.t1 = Text(Obj("VersionText"), string.Empty);
		version.t2 = Text(Obj("VersionShadow"), string.Empty);
		Obj("IPads").AddComponent<Counter>();
		SpriteFountain fountain = Obj("Fountain").AddComponent<SpriteFountain>();
		fountain.m_Active = true;
		fountain.m_IPadLimit = 5;
		// A prefab is in no scene and gets no Awake, so giving it a sprite after assignment
		// changes the template that later instances copy.
		fountain.zombiePrefab = Host.Prefab("IPad");
		Sprite(fountain.zombiePrefab, 40, 50, Anim("pad"));
		GameObject spinner = Obj("Spinner", -380, 220);
		Sprite(spinner, 64, 64, Anim("spinner"));
		spinner.AddComponent<Rotate>().rate = 90;
		GameObject mouseHat = Obj("MouseHat", 0, -260);
		Sprite(mouseHat, 60, 40, Anim("hat"));
		mouseHat.AddComponent<Xmover>().axes = Xmover.RotationAxes.MouseX;
		GameObject score = Obj("FloatingScore", 300, 200);
		Text(score, "10");
		HatScoreText floating = score.AddComponent<HatScoreText>();
		floating.m_Go = score;
		floating.m_YVel = 20;
		GameObject mission = Obj("Mission");
		mission.AddComponent<Mission_GUI>()._camera = Camera.main;
		mission.AddComponent<Mission_AI>();
	}

	static GameObject Hat<T>(string name, int id, GameObject bonus, int looks = 1) where T : HatBase
	{
		GameObject fab = Host.Prefab(name);
		// Each look is a four-frame animation named with its index, so Bubble with five looks has
		// Bubble0 to Bubble4.
		Sprite(fab, 60, 40, Enumerable.Range(0, looks).Select(i => Anim(name + i, 4)).ToArray());
		T hat = fab.AddComponent<T>();
		hat.id = id;
		hat.bonusFab = bonus;
		return fab;
	}

	static GameObject Digits(string name, float w, float h)
	{
		GameObject fab = Host.Prefab(name);
		// The ten animations are named "0" to "9", so a digit's animation name is the digit
		// itself.
		fab.AddComponent<DigiScript>().sb = Sprite(fab, w, h, Enumerable.Range(0, 10).Select(i => Anim(i.ToString())).ToArray());
		return fab;
	}

	static GameObject Sign<T>(string name) where T : MonoBehaviour
	{
		GameObject fab = Host.Prefab(name);
		Sprite(fab, 300, 80, Anim(name));
		fab.AddComponent<T>();
		return fab;
	}

	static void Game()
	{
		GameObject lorveza = Obj("Lorveza", 0, -220);
		Sprite(lorveza, 80, 120, Anim("walk", 8), Anim("idle", 4, 4));
		Box(lorveza, 80, 120);
		LorvezaXmover mover = lorveza.AddComponent<LorvezaXmover>();
		mover.axes = LorvezaXmover.RotationAxes.MouseX;
		// Pointer movement is divided by the screen width, so this makes a pixel of it a unit of
		// travel; a held arrow key is clamped to 0.005 x 960 = 4.8 units a frame.
		mover.sensitivityX = Screen.width;
		mover.keyClamp = 0.005f;
		foreach (string name in new[] { "HatCatchAudio", "BalloonAudio", "Footsteps", "IntroAudio", "TimesUpAudio", "ScoreAudio", "CoinAudio", "ComboAudio" })
			Audio(name);
		Timer timer = Obj("LevelTimer", -200, 290).AddComponent<Timer>();
		// The timer starts full, at 60 of 60.
		timer.curVal = timer.maxVal = 60;
		timer.maxWidth = 400;
		timer.color = Color.white;
		timer.barfab = Host.Prefab("TimerBar");
		Sprite(timer.barfab, 400, 32, Anim("WHITE"), Anim("RED"));
		CloudScript clouds = Obj("CloudSpawner").AddComponent<CloudScript>();
		clouds.startY = 200;
		clouds.cloudFab = Host.Prefab("Cloud");
		Sprite(clouds.cloudFab, 160, 80, Anim("cloud0"), Anim("cloud1"), Anim("cloud2"));
		clouds.cloudFab.AddComponent<CloudBase>();
		// These three objects carry only a name and a position.
		Obj("TimerDigits", 300, 290);
		Obj("ScoreDigits", -380, 290);
		Obj("MultDigits", 380, 230);

		HatSpawner spawner = Obj("HatSpawner").AddComponent<HatSpawner>();
		spawner.AlarmAudio = Audio("AlarmAudio");
		spawner.AddTimeAudio = Audio("AddTimeAudio");
		spawner.BonusMultAudio = Audio("BonusMultAudio");
		spawner.CrowAudio = Audio("CrowAudio");
		// Level_Y and TimeUp_Y both get 50.
		spawner.Level_Y = spawner.TimeUp_Y = 50;
		spawner.startY = 380;
		// The bonus prefabs are built before the hats because each hat copies its bonusFab when it
		// is made; StrawHat at 332 reads spawner.bubblePrefab, so that field must already be set.
		spawner.coinFab = Hat<CoinScript>("Coin", 7, null);
		spawner.bubblePrefab = Hat<BubbleHat>("Bubble", 8, null, 5);
		spawner.scoreFab = Hat<Scorer>("ScoreItem", 9, null);
		spawner.hourGlassFab = Hat<ClockBonusScript>("Hourglass", 10, null);
		spawner.strawHatPrefab = Hat<Strawh>("StrawHat", 1, spawner.bubblePrefab);
		spawner.bCapfab = Hat<BeanieScript>("Beanie", 2, spawner.scoreFab);
		spawner.timefab = Hat<TimeHatScript>("TopHat", 3, spawner.hourGlassFab);
		spawner.zombiePrefab = Hat<Piratehat>("PirateHat", 4, spawner.coinFab);
		spawner.jesterfab = Hat<JesterHatScript>("JesterHat", 777, null);
		spawner.tonWeight = Hat<TonWeight>("TonWeight", 5, null);
		spawner.chickenFab = Hat<BalloonScript>("Balloon", 6, null);
		spawner.flareFab = Host.Prefab("Flare");
		// The flare plays once, follows its target on both axes and carries GOKiller, the same as
		// the explosion below.
		OneShot(spawner.flareFab, "flare");
		Follower follower = spawner.flareFab.AddComponent<Follower>();
		follower.m_Follow_X = follower.m_Follow_Y = true;
		spawner.flareFab.AddComponent<GOKiller>();
		spawner.expFab = Host.Prefab("Explosion");
		OneShot(spawner.expFab, "explosion");
		spawner.expFab.AddComponent<GOKiller>();
		spawner.orangeDigitsFab = Digits("OrangeDigits", 20, 30);
		spawner.levelDigitsFab = Digits("LevelDigits", 30, 44);
		spawner.levelFab = Sign<Levels>("LevelSign");
		spawner.get_ready_Fab = Sign<Levels>("GetReady");
		spawner.timeUpFab = Sign<TimesUp>("TimesUp");
		spawner.tipFab = Host.Prefab("Tip");
		Text(spawner.tipFab, string.Empty);
		spawner.tipFab.AddComponent<TipScript>();
		spawner.destroy_audio = Host.Prefab("DestroyAudio");
		spawner.destroy_audio.AddComponent<AudioSource>();

		GameObject bird = Obj("Bird", 0, 250);
		Sprite(bird, 60, 40, Anim("cruise", 4), Anim("fly", 4), Anim("dive", 2));
		// The bird receives the spawner made above, so the spawner has to exist first.
		bird.AddComponent<BirdScript>().m_Spawner = spawner;
	}

	static void Leaderboard()
	{
		GameObject state = Obj("State", 0, 250);
		Sprite(state, 200, 40, Anim("Local"), Anim("Friends"), Anim("Global"));
		state.AddComponent<StatusScript>();
		LBoardMain board = Obj("LBoard").AddComponent<LBoardMain>();
		board.textFab = Host.Prefab("Text");
		Text(board.textFab, string.Empty);
		board.textFabLeft = Host.Prefab("TextLeft");
		Text(board.textFabLeft, string.Empty);
		board.webFab = Host.Prefab("Web");
		board.webFab.AddComponent<Webroutine>();
		board.waitIcon = Obj("WaitIcon");
		// The wait icon is a scene object rather than a prefab, and it animates from its first
		// frame.
		Sprite(board.waitIcon, 64, 64, Anim("wait", 8)).playAnimOnStart = true;
		board.m_debugText = Text(Obj("DebugText", 0, -300), string.Empty);
		board.display_rows = 10;
		Button<LButton>("Left_Arrow", -180, 250);
		Button<RButton>("Right_Arrow", 180, 250);
		Button<UpButton>("Up", 400, 100);
		Button<DownButton>("Down", 400, -100);
		Button<BackButtonScript>("Back", -380, -280);
	}

	static void Help()
	{
		foreach (string name in new[] { "Jester text", "Balloon Text", "Catch", "Pirate text", "Score text", "Straw text", "Timer text", "Ton Text", "Bird text", "3okind" })
			Text(Obj(name), name);
		// This Lorveza is a separate object that belongs to the Help scene; every load clears the
		// scene and builds it again from scratch.
		GameObject head = Obj("Lorveza", -300, 0);
		Sprite(head, 80, 120, Anim("nod", 24)).playAnimOnStart = true;
		Obj("HelpMain").AddComponent<HelpMain>();
	}

	static void Options()
	{
		GameObject go = Obj("Thumb");
		Sprite(go, 30, 40, Anim("thumb", 4));
		// The collider is what lets Host send the thumb OnMouseDown and OnMouseDrag, and the
		// thumb's range runs from x = -150 to 150.
		Box(go, 30, 40);
		Thumb thumb = go.AddComponent<Thumb>();
		thumb.xMin = -150;
		thumb.xMax = 150;
		OptionsMain options = Obj("OptionsMain").AddComponent<OptionsMain>();
		options.musicThumb = thumb;
		// Minus and Plus are plain UIControl buttons that OptionsMain holds by reference.
		options.musicMinus = Button<UIControl>("Minus", -260, 0);
		options.musicPlus = Button<UIControl>("Plus", 260, 0);
		// Back sits at the same place as on the leaderboard, (-380, -280).
		Button<BackButtonScript>("Back", -380, -280);
	}
}
