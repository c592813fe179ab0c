/*
 * Runs a hat-catching round. It pools every falling-object prefab and chooses what drops, and
 * where, from per-stage odds tables. It tracks the stack of hats caught on the character's head
 * and keeps the score, multiplier, timer digits and sounds up to date each frame. Start fills the
 * pools, finds scene objects and audio, hooks up the level timer, then calls InitLevel, which
 * builds the ready, level and times-up banners and enters ReadySet. ChangeStage advances the
 * static state, enabling spawning and catching in Hats, and in TIMESUP_STATE records the score and
 * loads scene 3. A combo of three matching hats stores a bonus prefab in bonusFab, which the next
 * Update drops with a flare.
 */
using System;
using System.Timers;
using System.Collections.Generic;
using UnityEngine;

public class HatSpawner : MonoBehaviour
{
	/// <summary>
	/// Set by ComboCheck after a three-hat combo and cleared by Update once SpawnFallingObject has
	/// dropped it; while it is non-null, the normal spawn countdowns are paused.
	/// </summary>
	public GameObject bonusFab;
	public GameObject orangeDigitsFab;
	public ScoreRenderer m_ScoreDigitScript;
	private GOCache expCache = new GOCache();
	private GOCache flareCache= new GOCache();
	private GOCache pirateCache = new GOCache();
	private GOCache strawCache = new GOCache();
	private GOCache beanieCache = new GOCache();
	private GOCache topHatCache = new GOCache();
	private GOCache jesterCache = new GOCache();
	private GOCache tonCache = new GOCache();
	private GOCache balloonCache = new GOCache();
	private GOCache scoreCache = new GOCache();
	private GOCache multCache = new GOCache();
	private GOCache coinCache = new GOCache();
	private GOCache timeCache = new GOCache();
	/// <summary>
	/// Declared but never read or filled here; the hat score popups use hsCache instead.
	/// </summary>
	private ScoreCache hatScoreCache = new ScoreCache();
	private GOCache hsCache = new GOCache();
	private GOCache multDigitCache = new GOCache();
	private GOCache scoreDigitCache = new GOCache();
	private GOCache timerDigitCache = new GOCache();
	public GameObject m_Lorveza;
	public GameObject zombiePrefab;
	public GameObject bubblePrefab;
	public GameObject strawHatPrefab;
	public GameObject bCapfab;
	public GameObject tonWeight;
	public GameObject chickenFab;
	public GameObject expFab;
	public GameObject flareFab;
	public GameObject scoreFab;
	public GameObject levelFab;
	public GameObject get_ready_Fab;
	public GameObject timeUpFab;
	public GameObject levelDigitsFab;
	public GameObject timefab;
	public GameObject jesterfab;
	public GameObject tipFab;
	public GameObject coinFab;
	public GameObject hourGlassFab;
	public ScoreRenderer m_TimerDigitScript;
	public GameObject destroy_audio;

	public AudioSource HatCatchAudio;
	public AudioSource StepsAudio;
	public AudioSource IntroAudio;
	public AudioSource TimesUpAudio;
	public AudioSource ScoreAudio;
	public AudioSource CoinAudio;
	public AudioSource ComboAudio;
	public AudioSource CrowAudio;
	public AudioSource BonusMultAudio;
	public AudioSource AlarmAudio;
	public AudioSource AddTimeAudio;
	/// <summary>
	/// Index of the character animation last started, 0 for moving and 1 for idle; Start sets it to
	/// -1 so the first movement or idle check always calls PlayAnim.
	/// </summary>
	public int lastLorvezaAnim;
	private bool m_AlarmIsPlaying;
	private float m_AlarmDelay;

	private const int AUDIO_CACHE_SIZE = 8;
	private const int MULTCASE = 16;
	public int level=1;
	private GameObject tip;
	private GameObject tipShadow;
	private Levels go_script;
	private int m_DestroyAudioIndex;
	public CloudScript clouds;
	private int oddsIndex;
	private bool spawnHats;
	public bool canCatchHats;
	public float timerZoom;

	/// <summary>
	/// Falling hats that have been spawned and not yet removed; TurnOnFaders fades all of them when
	/// the timer runs out.
	/// </summary>
	private List<HatBase> mHatNodes = new List<HatBase>();
	/// <summary>
	/// Floating score popups, advanced and pruned by UpdateHatScores each frame.
	/// </summary>
	private List<ScoreRenderer> mHatScores = new List<ScoreRenderer>();
	
	/// <summary>
	/// Stack of caught hats, with index 0 resting on the head and the last element on top;
	/// GetLastHat, ComboCheck and PositionCaughtHats all rely on this order.
	/// </summary>
	public List<HatBase> mCNodes = new List<HatBase>();
	
	private TimesUp tu;

	public float Level_X;
	public float Level_Y;
	public float TimeUp_X;
	public float TimeUp_Y;

	public enum GameState{Starting, Levels, Hats, TIMESUP_STATE, ReadySet}
	/// <summary>
	/// Static, so it is shared by every spawner and survives scene loads; ChangeStage reads the old
	/// value before overwriting it.
	/// </summary>
	public static GameState state;

	private GameObject timesUpObj;
	private GameObject levelObj;
	private GameObject readyObj;
	private GameObject levelDigitObj;
	private ScoreRenderer levelDigits;
	public TextMesh m_ScoreNumbers;
	public ScoreRenderer m_MultNumbers;
	public float oddsTimer;
	public float prevX;
	public int numFramesMoving;
	public int numFramesStill;
	public float m_LastVel;
	
	/// <summary>
	/// Each pair of L and H arrays is indexed by oddsIndex and holds a half-open roll range [L, H)
	/// for one kind of falling object; InitOdds fills them, and a row where L equals H never picks
	/// that kind.
	/// </summary>
	public int[] multHatOddsL = new int[10];
	public int[] multHatOddsH = new int[10];
	
	public int[] scoreHatOddsL = new int[10];
	public int[] scoreHatOddsH = new int[10];
	
	public int[] timeHatOddsL = new int[10];
	public int[] timeHatOddsH = new int[10];
	
	public int[] coinHatOddsL = new int[10];
	public int[] coinHatOddsH = new int[10];
	
	public int[] jesterHatOddsL = new int[10];
	public int[] jesterHatOddsH = new int[10];
	
	public int[] tonOddsL = new int[10];
	public int[] tonOddsH = new int[10];
	
	public int[] ballonOddsL = new int[10];
	public int[] ballonOddsH = new int[10];
	
	public int m_Score;
	public int m_Multiplier;
	public float comboCheckTimer;
	public bool m_Active = true;
	private float m_LastXSpawnPt;
	public int m_ConHatCount;
	public float m_ScoreTimerDuration;
	public float m_MultTimerDuration;
	private float m_ScoreTimer;
	private float m_MultTimer;
	public Timer levelTimer;
	/// <summary>
	/// Seconds between regular drops for each oddsIndex, falling from 0.8 at index 0 to 0.2 at
	/// index 9.
	/// </summary>
	public float[] spawnFreq = new float[10];
	public int numHats;
	public int startX;
	public int startY;
	public int m_IPadLimit;
	private GameObject mainAudo;
	public SpriteBase m_LorvezaSprite;
	public AudioSource BallonPopAudio;

	
	private void Start()
	{
		// Pool sizes are fixed up front: 15 explosion and flare effects, 10 of each falling
		// object, and 40 digits shared by all score popups.
		expCache.InstaCache(expFab, 15);
		flareCache.InstaCache(flareFab, 15);

		pirateCache.InstaCache(zombiePrefab, 10);
		strawCache.InstaCache(strawHatPrefab, 10);
		beanieCache.InstaCache(bCapfab, 10);
		topHatCache.InstaCache(timefab, 10);
		jesterCache.InstaCache(jesterfab, 10);
		tonCache.InstaCache(tonWeight, 10);
		balloonCache.InstaCache(chickenFab, 10);
		scoreCache.InstaCache(scoreFab, 10);
		multCache.InstaCache(bubblePrefab, 10);
		coinCache.InstaCache(coinFab, 10);
		timeCache.InstaCache(hourGlassFab, 10);
		hsCache.InstaCache(orangeDigitsFab, 40);

		multDigitCache.InstaCache(orangeDigitsFab, 1);
		scoreDigitCache.InstaCache(orangeDigitsFab, 8);
		timerDigitCache.InstaCache(levelDigitsFab, 3);

		// InitOdds must run before InitLevel, because InitLevel reads spawnFreq[0] to seed the
		// first drop interval.
		InitOdds();
		m_Lorveza = GameObject.Find("Lorveza");
		m_LorvezaSprite = m_Lorveza.GetComponent<SpriteBase>();
		prevX = m_Lorveza.transform.position.x;
		lastLorvezaAnim = -1;
		m_TimerDigitScript = ScoreRenderer.Setup("TimerDigits", 
												 levelDigitsFab, 
												 timerDigitCache);
		m_ScoreDigitScript = ScoreRenderer.Setup("ScoreDigits", 
												 orangeDigitsFab, 
												 scoreDigitCache);
		// The multiplier digits must exist before InitLevel, since InitLevel calls IncMultiplier,
		// which writes to m_MultNumbers.
		m_MultNumbers = ScoreRenderer.Setup("MultDigits",
												 orangeDigitsFab,
												 multDigitCache);
		
		// Audio must be found before InitLevel, which plays IntroAudio.
		InitAudio();
		GameObject tempObj;
		LorvezaXmover mover = m_Lorveza.GetComponent<LorvezaXmover>();
		mover.m_Spawner = this;
		tempObj = GameObject.Find("LevelTimer");
		levelTimer = tempObj.GetComponent<Timer>();
		// When the level timer completes it calls LevelTimerDone, which ends catching and shows
		// the times-up banner.
		levelTimer.tCompleteDelegate = new Timer.TimerCompleteDelegate(LevelTimerDone);
		
		// Called last, once the pools, odds, digit renderers, audio and timer are all ready.
		InitLevel();
	}
	
	private void InitAudio()
	{
		GameObject tempObj;
		tempObj = GameObject.Find("CloudSpawner");
		clouds = tempObj.GetComponent<CloudScript>();
		mainAudo = GameObject.Find("HatCatchAudio");
		HatCatchAudio = mainAudo.GetComponent<AudioSource>();
		tempObj = GameObject.Find("BalloonAudio");
		BallonPopAudio = tempObj.GetComponent<AudioSource>();
		tempObj = GameObject.Find("Footsteps");
		StepsAudio = tempObj.GetComponent<AudioSource>();
		tempObj = GameObject.Find("IntroAudio");
		IntroAudio = tempObj.GetComponent<AudioSource>();		
		tempObj = GameObject.Find("TimesUpAudio");
		TimesUpAudio = tempObj.GetComponent<AudioSource>();
		tempObj = GameObject.Find("ScoreAudio");
		ScoreAudio = tempObj.GetComponent<AudioSource>();
		tempObj = GameObject.Find("CoinAudio");
		CoinAudio = tempObj.GetComponent<AudioSource>();
		tempObj = GameObject.Find("ComboAudio");
		ComboAudio = tempObj.GetComponent<AudioSource>();
		// Builds a pool of AUDIO_CACHE_SIZE sources from destroy_audio, so PlayDestroyAudio can
		// cycle through them.
		for(int i = 0; i< AUDIO_CACHE_SIZE; i++)
		{
			tempObj = (GameObject)Instantiate(destroy_audio,
											  new Vector3(0,0,0),
											  Quaternion.identity);
			DestroyAudio[i] = tempObj.GetComponent<AudioSource>();
		}
		m_DestroyAudioIndex = 0;
	}
	
	/// <summary>
	/// Filled by InitAudio; PlayDestroyAudio cycles through it in round-robin order.
	/// </summary>
	private AudioSource[] DestroyAudio = new AudioSource[AUDIO_CACHE_SIZE];
	public void PlayDestroyAudio()
	{
		// Each call plays the next source and wraps from 7 back to 0, so a sound is only restarted
		// after 8 more have been issued; for example, the ninth call replays source 0.
		DestroyAudio[m_DestroyAudioIndex].Play();
		m_DestroyAudioIndex++;
		if(m_DestroyAudioIndex == AUDIO_CACHE_SIZE)
			m_DestroyAudioIndex = 0;
	}
	
	/// <summary>
	/// Seconds until the next regular drop; InitLevel overwrites the initial 0.8 with
	/// spawnFreq[oddsIndex].
	/// </summary>
	private float timepassed = 0.8f;
	
	/// <summary>
	/// Lorveza counts as moving when his x changed since the last frame. The idle animation starts
	/// only after more than 5 frames without moving, and a step sound plays every 10 moving frames
	/// with pitch switching between 1.0 and 0.5.
	/// </summary>
	private void FootstepAudioCheck()
	{
		if(prevX != m_Lorveza.transform.position.x)
		{
			if(lastLorvezaAnim != 0)
			{
				lastLorvezaAnim = 0;
				m_LorvezaSprite.PlayAnim(0);
			}
			// The character starts facing CCW; moving right flips it to CW and moving left flips
			// it back, and UpdateUVs is only called when the winding actually changes.
			if((prevX < m_Lorveza.transform.position.x)&&
			   (m_LorvezaSprite.winding == 0))
			{
				m_LorvezaSprite.winding = SpriteBase.WINDING_ORDER.CW;
				m_LorvezaSprite.UpdateUVs();
			}else
				if((prevX > m_Lorveza.transform.position.x)&&
				   (m_LorvezaSprite.winding == SpriteBase.WINDING_ORDER.CW))
				{
					m_LorvezaSprite.winding = SpriteBase.WINDING_ORDER.CCW;
					m_LorvezaSprite.UpdateUVs();	
				}
			prevX = m_Lorveza.transform.position.x;
			numFramesMoving++;
			numFramesStill = 0;
		}
		else
		{
			numFramesMoving = 0;
			numFramesStill++;
			if((numFramesStill > 5) &&
			   (lastLorvezaAnim != 1))
			{
				lastLorvezaAnim = 1;
				m_LorvezaSprite.PlayAnim(1);
			}
		}
		if(numFramesMoving == 10)
		{
			StepsAudio.Play();
			numFramesMoving = 0;
			if(StepsAudio.pitch < 1.0f)
				StepsAudio.pitch = 1.0f;
			else
				StepsAudio.pitch = 0.5f;
		}
	}
	
	
	public void LevelTimerDone()
	{
		// Catching and spawning stop together, so no new hats appear while the remaining ones
		// fade.
		canCatchHats = false;
		spawnHats = false;
		TurnOnFaders();
		// The times-up banner was built inactive in InitLevel; its end callback later calls
		// ChangeStage.
		timesUpObj.active = true;
		TimesUpAudio.Play();
	}
	
	private void TurnOnFaders()
	{
		// Fades every hat that is still falling; caught hats are only faded if they are also still
		// in mHatNodes.
		for(int i = 0; i < mHatNodes.Count; i++)
		{
			HatBase hn = mHatNodes[i];
			hn.StartFading();
		}
	}

	public void ChangeStage(GameState i)
	{
		// Compares against the previous state, because state is only assigned at the end of this
		// method; leaving Levels hides the level banner and starts the level timer.
		if(state == GameState.Levels)
		{
			levelObj.active = false;
			levelTimer.m_active = true;
		}
		if(i == GameState.Levels)
		{
			readyObj.active = false;
			levelObj.active = true;
		}
		if(i == GameState.ReadySet)
		{
			readyObj.active = true;
		}
		if(i == GameState.Hats)
		{
			canCatchHats = true;
			spawnHats = true;
			// The tip text and its shadow from SetUpProTip are destroyed as soon as play begins.
			Destroy(tip);
			Destroy(tipShadow);
		}
		if(i == GameState.TIMESUP_STATE)
		{
			Destroy(timesUpObj);
			// Records the final score, then loads scene index 3; the assignment of state below
			// still runs after the load request.
			Main.m_LeaderBoard.AddNewScore(m_Score);
			Application.LoadLevel(3);
		}
		state = i;
	}
	

	public void InitLevel()
	{
		// Resets the countdowns: a forced score drop every 11 seconds, and the multiplier timer at
		// 5.9.
		m_ScoreTimerDuration = 11.0f;
		m_MultTimerDuration = 5.9f;
		m_ScoreTimer = m_ScoreTimerDuration;
		m_MultTimer = m_MultTimerDuration;

		oddsIndex = 0;
		// The first odds stage lasts 9 seconds; every later stage lasts 8, as set in Update.
		oddsTimer = 9f;
		spawnHats = false;
		// Raises the multiplier by one, unless it is already 5 or more.
		IncMultiplier(1);
		levelObj = (GameObject)Instantiate(levelFab,
												 new Vector3(Level_X, Level_Y, 1),
												 Quaternion.identity);
		Levels lScript = levelObj.GetComponent<Levels>();
		// The level banner is given Hats as its target state and ChangeStage as its end callback.
		lScript.m_StateChange = GameState.Hats;
		lScript.sb = levelObj.GetComponent<SpriteBase>();
		lScript.endCallback = new ChangeStageDelagate(ChangeStage);
		lScript.fadeRate = 0.8f;
		
		readyObj = (GameObject)Instantiate(get_ready_Fab,
											new Vector3(Level_X, Level_Y, 1),
											Quaternion.identity);
		Scale scale = readyObj.AddComponent<Scale>();
		scale.rate = 4.0f;
		scale.Init();
		lScript = readyObj.GetComponent<Levels>();
		lScript.sb = readyObj.GetComponent<SpriteBase>();
		lScript.endCallback = new ChangeStageDelagate(ChangeStage);
		// The ready banner is given Levels as its target state, with the same callback.
		lScript.m_StateChange = GameState.Levels;
		scale = levelObj.AddComponent<Scale>();
		scale.rate = 4.0f;
		scale.Init();
		// Both banners start hidden; the ChangeStage(ReadySet) call at the end of this method
		// shows the ready banner.
		readyObj.active = false;
		levelObj.active = false;
	
		timesUpObj = (GameObject)Instantiate(timeUpFab,
												 new Vector3(TimeUp_X, TimeUp_Y, 1),
												 			Quaternion.identity);
		tu = timesUpObj.GetComponent<TimesUp>();
		tu.sb = timesUpObj.GetComponent<SpriteBase>();
		tu.fader.Init(0, 0.3f, true);
		tu.endCallback = new ChangeStageDelagate(ChangeStage);
		timesUpObj.active = false;
		scale = timesUpObj.AddComponent<Scale>();
		scale.rate = 2.0f;
		scale.Init();
		

		
		IntroAudio.Play();
		SetUpProTip();
		timepassed = spawnFreq[oddsIndex];
		// Must come after the banners exist, because ChangeStage activates readyObj.
		ChangeStage(GameState.ReadySet);
	}
	
	void SetUpProTip()
	{
		tip = (GameObject)Instantiate(tipFab, new Vector3(0, 250, 0), Quaternion.identity);
		TextMesh tm = tip.GetComponent<TextMesh>();
		ProTips.ClueNode cn = SubMain.mTips.GetTip();
		tm.text = cn.tipText;
		TipScript ts = tip.GetComponent<TipScript>();
		ts.SetColor(Color.green);
		// A second copy of the tip, one unit right and one down, serves as its drop shadow and
		// shows the same text.
		tipShadow = (GameObject)Instantiate(tipFab, new Vector3(1, 249, 0), Quaternion.identity);
		TextMesh tm2 =	tipShadow.GetComponent<TextMesh>();
		tm2.text = tm.text;
		ts = tipShadow.GetComponent<TipScript>();
		ts.Shadow();
	}

	void Update()
	{
		UpdateHatScores();
		m_MultNumbers.Update();
		m_TimerDigitScript.Update();
		m_ScoreDigitScript.Update ();
		// timerZoom is a countdown set elsewhere; when it reaches zero, the timer digits stop
		// their scale pop and the value is clamped to 0.
		if(timerZoom > 0)
		{
			timerZoom -= Time.deltaTime;
			if(timerZoom <= 0)
			{
				m_TimerDigitScript.m_DoScalePop = false;
				timerZoom = 0;
			}
		}
		m_TimerDigitScript.SetVal((int)levelTimer.curVal);
		m_ScoreDigitScript.SetVal(m_Score);
		m_MultNumbers.SetVal(m_Multiplier);
		FootstepAudioCheck();
		// The odds stage advances on every frame, whatever the state, so it keeps ticking during
		// the banners too. Clamp01 caps each frame's step at one second, so a long stall cannot
		// skip more than one stage at a time.
		oddsTimer -= Mathf.Clamp01(Time.deltaTime);
		if(oddsTimer < 0)
		{
			oddsTimer = 8.0f;
			oddsIndex++;
			// Index 9 is the last row of the odds tables, so the stage stays there for the rest of
			// the round.
			if(oddsIndex > 9)
				oddsIndex = 9;
		}
		// While 0 < timer < 10, the alarm is started once, on the first such frame; when the timer
		// leaves that window, it is stopped.
		if((levelTimer.curVal < 10)&&(levelTimer.curVal > 0))
		{
			m_AlarmDelay -= Mathf.Clamp01(Time.deltaTime);
			if(!m_AlarmIsPlaying)
			{
				AlarmAudio.Play();
				m_AlarmDelay = 3.0f;
			}
			m_AlarmIsPlaying = true;
		}
		else
		if(m_AlarmIsPlaying)
		{	
			m_AlarmDelay -= Mathf.Clamp01(Time.deltaTime);
			AlarmAudio.Stop();
			m_AlarmIsPlaying = false;
		}
		
		if(spawnHats)
		{
			// A pending combo bonus takes priority: it is dropped at once and cleared, and the
			// score, multiplier and regular drop countdowns all pause for that frame.
			if(bonusFab != null)
			{
				SpawnFallingObject(0);
				bonusFab = null;
			}
			else
			{
				m_ScoreTimer -= Mathf.Clamp01(Time.deltaTime);
				if(m_ScoreTimer < 0f)
				{
					// The roll value 1000 lies outside every odds range, so SpawnFallingObject
					// falls through to the score prefab; this forced drop comes on top of the
					// regular ones.
					SpawnFallingObject(1000);
					m_ScoreTimer = m_ScoreTimerDuration;
				}
				
				m_MultTimer -= Mathf.Clamp01(Time.deltaTime);
				
				timepassed -= Mathf.Clamp01(Time.deltaTime);
				if(timepassed <= 0.0f)
				{
					numHats++;
					// The next interval comes from the current odds stage, so drops speed up as
					// oddsIndex grows; for example, 0.8 s at stage 0 and 0.2 s at stage 9.
					timepassed = spawnFreq[oddsIndex];
					SpawnFallingObject(0);
				}
			}
		}
	}

	public void Score(int points)
	{
		// The score digits are refreshed right away, and Update sets them again each frame.
		m_Score += points;

		m_ScoreDigitScript.SetVal(m_Score);
	}

	public void IncMultiplier(int amount)
	{
		// The cap is checked before adding, so the multiplier stops growing once it reaches 5 or
		// more.
		if(m_Multiplier >= 5)
			return;
		
		m_Multiplier += amount;
		
		m_MultNumbers.m_DoScalePop = true;
		m_MultNumbers.scaleMin = 1.0f;
		m_MultNumbers.scaleMax = 2.0f;
		m_MultNumbers.doScaleDown = true;
		m_MultNumbers.SetVal(m_Multiplier);
	}
	
	public void KillItems()
	{
		for(int i = 0 ; i < mHatNodes.Count; i++)
		{
		}
		
		mHatNodes.Clear();
		
		numHats = 0;
	}
	
	public void UpdateHatScores()
	{
		// When an entry is removed, i is stepped back so the element that moved into its slot is
		// still updated in this pass.
		for(int i=0; i < mHatScores.Count; i++)
		{
			mHatScores[i].Update();
			if(mHatScores[i].m_KillMe)
			{
				mHatScores[i].Cleanup();
				mHatScores.RemoveAt(i);
				i--;
			}
		}
	}

	public void SpawnNumbers(HatBase hb, int val)
	{
		ScoreRenderer ns = new ScoreRenderer();
		
		// The popup digits are placed relative to the hat's own object and drawn from the shared
		// 40-digit pool.
		ns.Init(ns, hb.m_go, orangeDigitsFab, hsCache);
		
		ns.mz = 0.0f;
		
		// The popup pops from scale 0 to 1 at rate 3. Its kill timer is 0.75, and UpdateHatScores
		// drops it once m_KillMe becomes true.
		ns.m_DoScalePop = true;
		ns.scaleRate = 3.0f;
		ns.scaleMin = 0.0f;
		ns.scaleMax = 1.0f;
		
		ns.m_KillTimer = 0.75f;
		ns.m_KillMe = false;
		ns.SetVal(val);		
		mHatScores.Add(ns);
	}
	
	public void ScoreTopHat()
	{
		if(!canCatchHats) return;
		
		HatBase hb = GetLastHat();
		
		if(hb != null)
		{	
			
			// The top hat leaves both the caught stack and the falling list, and m_CanBeCaught is
			// cleared so it cannot be caught again.
			RemoveCaughtHat(hb);
			hb.m_CanBeCaught = false;
			RemoveHat(hb);
			FlareAt(hb.transform.position.x, hb.transform.position.y, null);
			// Points are the hat's value times the multiplier; the same figure is shown and added.
			// Example: value 10 at multiplier 3 shows 30 and adds 30.
			int points = hb.m_ScoreValue * m_Multiplier;
			SpawnNumbers(hb, points);
			Score(points);
			ScoreAudio.Play();
			
			hb.m_go.active = false;
		}
	}
	
	public void KnockOffTopHat(float xVel, float yVel)
	{
		if(!canCatchHats) return;
		
		// Knocking off removes the top hat the same way scoring does, but it awards no points and
		// shows an explosion instead of a flare.
		HatBase hb = GetLastHat();

		if(hb != null)
		{
			RemoveCaughtHat(hb);
			hb.m_CanBeCaught = false;
			RemoveHat(hb);
			hb.m_go.active = false;
			ExplodeAt(hb.transform.position.x, hb.transform.position.y);
			PlayDestroyAudio();
		}
	}
	
	public HatBase GetLastHat()
	{
		// The top of the stack is the last element; null means nothing is caught.
		if(mCNodes.Count > 0)
			return mCNodes[mCNodes.Count-1];
		return null;
	}
		
	public void PositionCaughtHats()
	{
		Vector2 headXY;
		Vector2 headHW;
		Vector2 hatHW;
		float buffY = 0.0f;
		// Z runs from Count down to 1, so the bottom hat gets the largest z and each hat above it
		// gets a smaller one.
		float zOrder = mCNodes.Count;
		
		for(int i=0; i < mCNodes.Count; i++)
		{
			HatBase hb = mCNodes[i];
			Vector3 pos = hb.m_go.transform.position;
			
			hatHW = Utils.GetSpriteHW(hb.m_Sprite, hb.m_go.transform);
			pos = hb.m_Head.transform.position;
			headXY = Utils.GetSpriteXY(hb.m_HeadSprite, hb.m_Head.transform);
			headHW = Utils.GetSpriteHW(hb.m_HeadSprite, hb.m_Head.transform);		
			// Each hat is centred on the head's x and rests on the head's y plus the heights of
			// the hats below it.
			pos.x = headXY.x + headHW.x/2.0f;
			pos.y = headXY.y + buffY + hatHW.y/2.0f;
			buffY += (hatHW.y + hb.stackY);
			// The bottom hat sits 7 units lower, and buffY is reduced by the same amount so every
			// hat above moves down with it. Example with stackY 0, head y 100 and hat heights 20
			// and 30: the bottom hat is at 100+0+10-7 = 103, buffY becomes 13, and the next hat is
			// at 100+13+15 = 128.
			if(i == 0)
			{
				pos.y -= 7;
				buffY -= 7;
			}
			pos.x += hb.stackX;
			pos.y += hb.stackY;
			pos.z = zOrder;
			zOrder--;
			hb.transform.position = pos;
			// The stackRot rotation about x is applied on every call, on top of any rotation the
			// hat already has.
			hb.transform.Rotate(hb.stackRot, 0f, 0f);
		}
	}
	
	public void AddCaughtHat(HatBase hb)
	{
		if(hb.m_CanBeCaught)
		{
			hb.m_Sprite.PauseAnim();
			mCNodes.Add(hb);
	        HatCatchAudio.Play();
			// The integer overload of Random.Range excludes the upper bound, so the tilt is a
			// whole number of degrees from -15 to 14.
			float rot = UnityEngine.Random.Range(-15,15);
			hb.m_go.transform.Rotate(0f,0f,rot);
		}
		// The combo check runs even when the hat was not added, in which case it sees the stack
		// unchanged.
		ComboCheck();
	}
	
	public void ComboCheck()
	{
		HatBase hb1 = null;
		int same = 0;
		// A combo needs at least three caught hats.
		if(mCNodes.Count < 3)
			return;
		int i =0;
		HatBase hb2 = null;
		hb1 = mCNodes[mCNodes.Count-1];
		
		i = mCNodes.Count - 2;
		// Walks down from the second-to-top hat to the third from the top, stopping at any hat
		// already used in a combo or that does not match. Id 777 matches anything; when the top
		// hat is 777, hb1 takes the next hat's id for the following comparison.
		for(; i >= mCNodes.Count - 3; i--)
		{
			hb2 = mCNodes[i];
			
			if(!hb2.m_HasComboed)		
				if((hb1.GetId() == hb2.GetId())||
						(hb1.GetId() == 777)||
						(hb2.GetId() == 777))
				{
					if(hb1.GetId() == 777)
						hb1 = hb2;
					same++;
					continue;
				}
			break;
		}
		bool foundItem = false;
		// same is only 2 when both comparisons matched, which leaves i at Count-4, so first is the
		// index of the lowest of the top three hats. Example with ids [3,5,5,777]: 777 matches 5
		// and hb1 becomes that 5, then 5 matches 5; first = 1, so hats 1 to 3 form the combo.
		if(same == 2)
		{
			int first = i + 1;
			i = 2;
			// Scanning from the top down, the bonus comes from the first hat whose id is not 777.
			// In the example, the top hat is 777 and is skipped, so the bonus is taken from index
			// 2.
			for(; i >= 0; i--)

			{
				hb2 = mCNodes[first + i];
				// Marks the hat as used, so it cannot count toward a later combo.
				hb2.m_HasComboed = true;
				if((hb2.GetId() != 777)&&
					(!foundItem))
				{
					bonusFab = hb2.bonusFab;
					foundItem = true;
				}
				Follower foll = FlareAt(hb2.m_Head.transform.position.x, 
									 hb2.m_go.transform.position.y,
									 hb2.m_go);
				// The flare is attached to each combo hat but only follows it horizontally.
				foll.m_Follow_Y = false;
			}
			// If all three hats are 777, hb2 is the lowest of the three after the loop, and the
			// bonus comes from it.
			if(!foundItem)
				bonusFab = hb2.bonusFab;
			ComboAudio.Play();
		}
	}
	
	public void RemoveCaughtHat(HatBase go)
	{
		mCNodes.Remove(go);
	}
	
	public void RemoveHat(HatBase go)
	{
		mHatNodes.Remove(go);
		// The counter drops here for every removal, while Update raises it only for regular timed
		// drops.
		numHats--;
	}
	
	public Follower FlareAt(float x, float y, GameObject parent)
	{
		// Flares sit at z 40. A null parent is passed through for one-off flares, as in
		// ScoreTopHat.
		GameObject go = flareCache.InstaMake(flareFab, new Vector3(x, y, 40.0f), null).go;
		Follower f = go.GetComponent<Follower>();
		f.m_Parent = parent;
		return f;
	}
	
	public void ExplodeAt(float x, float y)
	{
		expCache.InstaMake(expFab, new Vector3(x, y, 1.0f), null);
	}
	
	private float startDepth = 30.1f;
	public void SpawnFallingObject(int r)
	{
		GameObject go = null;
		HatBase hb = null;
		GOCache.CacheNode cn = null;
		// A combo bonus draws from the pool that matches its prefab, and r is set to 5000, a value
		// outside every odds range and special code, so the object chosen here is kept. A bonus
		// prefab other than these four leaves cn null.
		if(bonusFab != null)
		{
			if(bonusFab == coinFab)
				cn = coinCache.InstaMake(bonusFab, new Vector3(startX, startY, startDepth), null);
			if(bonusFab == bubblePrefab)
				cn = multCache.InstaMake(bonusFab, new Vector3(startX, startY, startDepth), null);
			if(bonusFab == scoreFab)
				cn = scoreCache.InstaMake(bonusFab, new Vector3(startX, startY, startDepth), null);
			if(bonusFab == hourGlassFab)
				cn = timeCache.InstaMake(bonusFab, new Vector3(startX, startY, startDepth), null);
			r = 5000;
		}
		// A caller value of 100 or less (0 from Update) is replaced by a roll from 1 to 100.
		// Values above 100, such as 1000 from the score timer, are kept.
		if(r <= 100)
		{
			r = UnityEngine.Random.Range(1, 101);
		}
		
		bool rotateHat = false;
		// Ranges are tested in this fixed order, and the first [L, H) containing r wins. Example
		// at stage 0: r = 25 misses [0,20) and falls in [20,30), so the bCapfab prefab drops. At
		// stage 0 the rows give 19, 10, 0, 60, 5, 0 and 6 chances out of 100.
		if((r >= multHatOddsL[oddsIndex])&&
		   (r < multHatOddsH[oddsIndex]))
		{
			cn = strawCache.InstaMake(strawHatPrefab, new Vector3(startX, startY, startDepth), null);
			// Only the strawHatPrefab drop swings as it falls.
			rotateHat = true;
		}
		else
		if((r >= scoreHatOddsL[oddsIndex])&&
		   (r < scoreHatOddsH[oddsIndex]))
		{
			cn = beanieCache.InstaMake(bCapfab, new Vector3(startX, startY, startDepth), null);
		}
		else
		if((r >= timeHatOddsL[oddsIndex])&&
		   (r < timeHatOddsH[oddsIndex]))
		{
			cn = topHatCache.InstaMake(timefab, new Vector3(startX, startY, startDepth), null);
		}
		else
		if((r >= coinHatOddsL[oddsIndex])&&
		   (r < coinHatOddsH[oddsIndex]))
		{
			cn = pirateCache.InstaMake(zombiePrefab, new Vector3(startX, startY, startDepth), null);
		}
		else
		if((r >= jesterHatOddsL[oddsIndex])&&
		   (r < jesterHatOddsH[oddsIndex]))
		{
			cn = jesterCache.InstaMake(jesterfab, new Vector3(startX, startY, startDepth), null);
		}
		else
		if((r >= tonOddsL[oddsIndex])&&
		   (r < tonOddsH[oddsIndex]))
		{
			cn = tonCache.InstaMake(tonWeight, new Vector3(startX, startY, startDepth), null);
		}
		else
		if((r >= ballonOddsL[oddsIndex])&&
		   (r < ballonOddsH[oddsIndex]))
		{
			cn = balloonCache.InstaMake(chickenFab, new Vector3(startX, startY, startDepth), null);
		}
		else
		if(r == 1000)
		{
			cn = scoreCache.InstaMake(scoreFab, new Vector3(startX, startY, startDepth), null);
		}
		else
		if(r == 1001)
		{

			cn = multCache.InstaMake(bubblePrefab, new Vector3(startX, startY, startDepth), null);
			m_ConHatCount = 0;
		}
		if(cn == null)
		{
			print("r = " + r);
		}
		if(go == null)
			go = cn.go;
		hb = go.GetComponent<HatBase>();
		if(cn != null)
			cn.iDel = new InitDelagate(hb.Init);
		// Each spawn, including a reused pooled one, starts at the hat's base velocities.
		hb.m_YVel = hb.baseYVel;
		hb.m_XVel = hb.baseXVel;
		if(rotateHat)
			hb.StartSwinging(150.0f, -200.0f);
		
		Vector3 pos = go.transform.position;
		float newX = 0.0f;
		float newY = 380f;
		bool checkX = true;
		// Picks an integer x from -470 to 469 and retries until it is more than 30 units from the
		// last spawn. Example: with a last x of 100, any value from 70 to 130 is rejected and 131
		// is accepted.
		while(checkX)
		{
			newX = UnityEngine.Random.Range(-470, 470);
			if(newX < m_LastXSpawnPt-30f || newX > m_LastXSpawnPt + 30.0f)
			{
				checkX = false;
			}
		}
		pos.x = newX;
		pos.y = newY;
		m_LastXSpawnPt = pos.x;
		
		
		go.transform.position = pos; 
		
		// Only combo bonuses get a flare, placed 40 units below the spawn point and following the
		// object.
		if(r == 5000)
			FlareAt(pos.x, pos.y - 40, go);
		
		hb.m_Spawner = this;
		hb.m_go = go;
		
		
		// Each hat is given the character as the head it lands on, which PositionCaughtHats uses
		// to measure the stack.
		hb.m_Head = m_Lorveza;
		hb.m_Sprite = go.GetComponent<PackedSprite>();
		hb.m_HeadSprite = m_Lorveza.GetComponent<PackedSprite>();
		hb.m_HSpawner = this;
		mHatNodes.Add(hb);
	}
	
	public void InitOdds()
	{
		// Each stage row splits 0 to 101 into consecutive ranges for the seven kinds, so every
		// roll from 1 to 100 picks exactly one. The rows change the mix, and spawnFreq shortens
		// the interval between drops.
		for(int i = 0; i < 10; i++)
		{
			switch(i)
			{
				case 0:
					multHatOddsL[i] = 0;
					multHatOddsH[i] = 20;
					
					scoreHatOddsL[i] = 20;
					scoreHatOddsH[i] = 30;
					
					timeHatOddsL[i] = 30;
					timeHatOddsH[i] = 30;
					
					coinHatOddsL[i] = 30;
					coinHatOddsH[i] = 90;
					
					jesterHatOddsL[i] = 90;
					jesterHatOddsH[i] = 95;
					
					tonOddsL[i] = 95;
					tonOddsH[i] = 95;
					
					ballonOddsL[i] = 95;
					ballonOddsH[i] = 101;
					
					spawnFreq[i] = 0.8f;
					break;
				case 1:
					multHatOddsL[i] = 0;
					multHatOddsH[i] = 15;
					
					scoreHatOddsL[i] = 15;
					scoreHatOddsH[i] = 30;
					
					timeHatOddsL[i] = 30;
					timeHatOddsH[i] = 45;
					
					coinHatOddsL[i] = 45;
					coinHatOddsH[i] = 75;
					
					jesterHatOddsL[i] = 75;
					jesterHatOddsH[i] = 80;
					
					tonOddsL[i] = 80;
					tonOddsH[i] = 90;
					
					ballonOddsL[i] = 90;
					ballonOddsH[i] = 101;
					
					spawnFreq[i] = 0.7f;
					break;
				case 2:
					multHatOddsL[i] = 0;
					multHatOddsH[i] = 5;
					
					scoreHatOddsL[i] = 5;
					scoreHatOddsH[i] = 30;
					
					timeHatOddsL[i] = 30;
					timeHatOddsH[i] = 50;
					
					coinHatOddsL[i] = 50;
					coinHatOddsH[i] = 65;
					
					jesterHatOddsL[i] = 65;
					jesterHatOddsH[i] = 70;
					
					tonOddsL[i] = 70;
					tonOddsH[i] = 90;
					
					ballonOddsL[i] = 90;
					ballonOddsH[i] = 101;
					
					spawnFreq[i] = 0.6f;
					break;
				case 3:
					multHatOddsL[i] = 0;
					multHatOddsH[i] = 15;
					
					scoreHatOddsL[i] = 15;
					scoreHatOddsH[i] = 30;
					
					timeHatOddsL[i] = 30;
					timeHatOddsH[i] = 45;
					
					coinHatOddsL[i] = 45;
					coinHatOddsH[i] = 70;
					
					jesterHatOddsL[i] = 70;
					jesterHatOddsH[i] = 75;
					
					tonOddsL[i] = 75;
					tonOddsH[i] = 90;
					
					ballonOddsL[i] = 90;
					ballonOddsH[i] = 101;
					
					spawnFreq[i] = 0.5f;
					break;
				case 4:
					multHatOddsL[i] = 0;
					multHatOddsH[i] = 40;
					
					// Stage 4 only drops strawHatPrefab [0,40), jesterfab [40,45), tonWeight
					// [45,90) and chickenFab [90,101); the other ranges are empty.
					scoreHatOddsL[i] = 40;
					scoreHatOddsH[i] = 40;
					
					timeHatOddsL[i] = 40;
					timeHatOddsH[i] = 40;
					
					coinHatOddsL[i] = 40;
					coinHatOddsH[i] = 40;
					
					jesterHatOddsL[i] = 40;
					jesterHatOddsH[i] = 45;
					
					tonOddsL[i] = 45;
					tonOddsH[i] = 90;
					
					ballonOddsL[i] = 90;
					ballonOddsH[i] = 101;
					
					spawnFreq[i] = 0.5f;
					break;
				case 5:
					multHatOddsL[i] = 0;
					multHatOddsH[i] = 25;
					
					scoreHatOddsL[i] = 25;
					scoreHatOddsH[i] = 35;
					
					timeHatOddsL[i] = 35;
					timeHatOddsH[i] = 45;
					
					coinHatOddsL[i] = 45;
					coinHatOddsH[i] = 70;
					
					jesterHatOddsL[i] = 70;
					jesterHatOddsH[i] = 75;
					
					tonOddsL[i] = 75;
					tonOddsH[i] = 90;
					
					ballonOddsL[i] = 90;
					ballonOddsH[i] = 101;
					
					spawnFreq[i] = 0.4f;
					break;
				case 6:
					multHatOddsL[i] = 0;
					multHatOddsH[i] = 5;
					
					scoreHatOddsL[i] = 5;
					scoreHatOddsH[i] = 45;
					
					timeHatOddsL[i] = 45;
					timeHatOddsH[i] = 70;
					
					coinHatOddsL[i] = 70;
					coinHatOddsH[i] = 75;
					
					jesterHatOddsL[i] = 75;
					jesterHatOddsH[i] = 80;
					
					tonOddsL[i] = 80;
					tonOddsH[i] = 81;
					
					ballonOddsL[i] = 81;
					ballonOddsH[i] = 101;
					
					spawnFreq[i] = 0.4f;
					break;
				case 7:
					multHatOddsL[i] = 0;
					multHatOddsH[i] = 5;
					
					scoreHatOddsL[i] = 5;
					// Stage 7 skips the bCapfab and timefab drops, so rolls from 5 to 49 go to
					// zombiePrefab.
					scoreHatOddsH[i] = 5;
					
					timeHatOddsL[i] = 5;
					timeHatOddsH[i] = 5;
					
					coinHatOddsL[i] = 5;
					coinHatOddsH[i] = 50;
					
					jesterHatOddsL[i] = 50;
					jesterHatOddsH[i] = 55;
					
					tonOddsL[i] = 55;
					tonOddsH[i] = 90;
					
					ballonOddsL[i] = 90;
					ballonOddsH[i] = 101;
					
					spawnFreq[i] = 0.3f;
					break;
				case 8:
					multHatOddsL[i] = 0;
					multHatOddsH[i] = 15;
					
					scoreHatOddsL[i] = 15;
					scoreHatOddsH[i] = 30;
					
					timeHatOddsL[i] = 30;
					timeHatOddsH[i] = 70;
					
					coinHatOddsL[i] = 70;
					coinHatOddsH[i] = 70;
					
					jesterHatOddsL[i] = 70;
					jesterHatOddsH[i] = 75;
					
					tonOddsL[i] = 75;
					tonOddsH[i] = 80;
					
					ballonOddsL[i] = 80;
					ballonOddsH[i] = 101;
					
					spawnFreq[i] = 0.3f;
					break;
				case 9:
					multHatOddsL[i] = 0;
					multHatOddsH[i] = 5;
					
					scoreHatOddsL[i] = 5;
					scoreHatOddsH[i] = 30;
					
					timeHatOddsL[i] = 30;
					timeHatOddsH[i] = 40;
					
					coinHatOddsL[i] = 40;
					coinHatOddsH[i] = 55;
					
					jesterHatOddsL[i] = 55;
					jesterHatOddsH[i] = 60;
					
					tonOddsL[i] = 60;
					tonOddsH[i] = 95;
					
					ballonOddsL[i] = 95;
					ballonOddsH[i] = 101;
					
					// The last stage drops every 0.2 s and stays in effect until the round ends,
					// since oddsIndex never goes past 9.
					spawnFreq[i] = 0.2f;
					break;
			}
		}
	}
}
