/*
 * Runs one round of a pair-connecting board: it picks a theme, builds or restores a Level from the
 * pending LevelLoadDescriptor, fills a UnitTable, then counts the timer down each frame until the
 * board is cleared or time runs out. Control goes from OnResume into StartNewGame, which hands the
 * level to UnitTable.Create. Each connection the table reports comes back through
 * HandleUnitConnected, then DrawConnectedLines, then ConnectedCallBack, which may start DoShuffle.
 * _playing gates the timer and the buttons, ActivityPaused also blocks touches on the table, and
 * pausing, losing focus or quitting saves the level.
 */
using UnityEngine;
using System.Collections;
using System.Xml.Serialization;
using System.Collections.Generic;
using Pi;

public class PlayActivity : Pi.PiActivity
{
	public LevelAppearFragment LevelAppearFragment;
	protected Level _level;
	
	private int _currentBgIndex;
	
	public AudioClip BgMusic;
	public float BgMusicDelay;
	public UnitTable UnitTable;
	protected GameObject UnitContainer;
	[HideInInspector]
	public SpriteCollection SpriteCollection;
	public bool ResetThemeOnStart;
	protected bool _playing;
	protected bool _pause;
	
	/// <summary>
	/// The setter copies the flag to UnitTable.IgnoreTouch, so pausing also stops the table from
	/// taking touches.
	/// </summary>
	public bool ActivityPaused { 
		get{
			return _pause;
		}
		set{
			_pause = value;
			if(UnitTable != null) UnitTable.IgnoreTouch = _pause;
		}
	}
	
	public string DefaultTheme = "Default";
	public int TestLevelNumRow = 4;
	public int TestLevelNumCol = 8;

	protected override void Awake ()
	{
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		base.Awake ();
		
		// The screen is logged only when analytics are enabled in settings.
		if(G.Setting.EnableAnalytics)
		{
			GoogleAnalyticsV3.instance.LogScreen(Application.loadedLevelName);
		}
		
		//Send level descriptor
		if(Variables.LevelLoadDescriptor == null)
		{
			new LevelLoadDescriptor(){
				NumRow = this.TestLevelNumRow,
				NumCol = this.TestLevelNumCol,
				Hint = 99,
				Shuffle = 99,
				Round = 2,
				UniqueUnitCount = 34,
			}.Send();
		}
		
		bool showRealContent = G.Preference.GetBool("ShowRealContent", false);
		if(showRealContent)
			Variables.CurrentTheme = "Hidden";
		
		// The ThemeReseted flag makes this reset happen once, not on every Awake while the flag is
		// set.
		if(ResetThemeOnStart && !G.GetVar<bool>("ThemeReseted", false))
		{
			Variables.CurrentTheme = DefaultTheme;
			G.SetVar("ThemeReseted", true);
		}
	}
	
	private void PlayBgMusic()
	{
		SoundManager.Play(BgMusic, true);
	}
	
	protected override void OnEnable ()
	{
		base.OnEnable ();
		
		// These handlers are added here and removed in OnDisable, so level events reach only an
		// enabled activity.
		G.AddEventHandler("LevelClear", this.HandleLevelClear);
		G.AddEventHandler("LevelStuck", this.HandleLevelStuck);
	}

	protected override void OnDisable ()
	{
		base.OnDisable ();
		
		G.RemoveEventHandler("LevelClear", this.HandleLevelClear);
		G.RemoveEventHandler("LevelStuck", this.HandleLevelStuck);
	}
	
	protected void HandleLevelClear(Pi.PiEvent e)
	{
		TriggerWin();
	}
	
	protected void HandleLevelStuck(Pi.PiEvent e)
	{
		TriggerLose();
	}

	public void HandlePauseClick()
	{
		G.App.PushActivity("PauseActivity");
	}
	
	protected void Update()
	{
		// Time stops while paused; _playing also stays false during shuffles and intro
		// transitions.
		if(ActivityPaused) return;
		
		if(_playing)
		{
			_level.TimeRemain -= Time.deltaTime;
			_level.ComboElapsed += Time.deltaTime;
			
			// The fill is the remaining fraction: with TimeLimit 60 and TimeRemain 45 it is 0.75.
			G.SetVar("TimeBarFilledAmount", _level.TimeRemain / _level.TimeLimit);

			// Time is clamped at zero, and the round is lost only if units remain; TriggerLose
			// clears _playing, so it is not triggered again next frame.
			if(_level.TimeRemain < 0)
			{
				_level.TimeRemain = 0;
				if(_level.RemainUnitCount > 0)
				{
					TriggerLose();
				}
			}
		}
	}

	protected override void OnResume ()
	{
		base.OnResume ();
		ActivityPaused = false;
		// StartNewGame sets the descriptor to null, so a later resume with no new descriptor keeps
		// the current game.
		if(Variables.LevelLoadDescriptor != null)
		{
			StartNewGame();
			OnNewGameStart();
		}		
	}
	
	protected virtual void OnNewGameStart()
	{
		Invoke("PlayBgMusic", BgMusicDelay);
	}

	protected override void OnPause ()
	{
		base.OnPause ();
		ActivityPaused = true;
		SaveGame();
	}

	protected virtual void TriggerWin()
	{
		// A win adds one shuffle, but only while fewer than 9 remain, so wins never raise it past
		// 9.
		if(_level.ShuffleRemain < 9)
		{
			_level.ShuffleRemain++;
		}
		_playing = false;
		_level.Won = true;
		SwapBG();
		G.App.PushActivity("LevelComplete");
	}

	protected void TriggerLose()
	{
		ActivityPaused = true;
		_playing = false;
		_level.Lost = true;
		if(G.Setting.EnableAnalytics)
		{
			string label = string.Empty;
			// Update clamps time to zero before calling here, so a timeout gets the "time out"
			// label and any other loss gets "no life".
			if(_level.TimeRemain <= 0)
				label = "time out";
			else
				label = "no life";
			GoogleAnalyticsV3.instance.LogEvent("GamePlay", _level.GameMode + " Game Over", label, _level.LevelRound);
		}
		G.App.PushActivity("GameOver");
	}

	/// <summary>
	/// Drops the old table and unit container and builds fresh ones, hooking ConnectUnit to
	/// HandleUnitConnected.
	/// </summary>
	protected void Reset()
	{
		if(UnitTable != null)
		{
			UnitTable.Clear();
		}
		
		UnitTable = new UnitTable();
		UnitTable.ConnectUnit += this.HandleUnitConnected;
		if(UnitContainer != null)
		{
			Destroy(UnitContainer);
		}
		UnitContainer = new GameObject("UnitContainer");
		// The container is moved down by the camera's orthographic size times the play canvas
		// yMin.
		UnitContainer.transform.position = Vector3.down * Camera.main.orthographicSize * Variables.PlayCanvas.yMin;
	}

	protected virtual void HandleUnitConnected(Unit u1, Unit u2)
	{
		_level.Score += Variables.ScorePerConnect;
		// D6 pads the score to six digits, so 1250 becomes "001250".
		G.SetVar("CurrentScore", _level.Score.ToString("D6"));

		UnitTable.RemoveAndShrinkUnit(u1, 0.4f);
		UnitTable.RemoveAndShrinkUnit(u2, 0.4f);
		
		// Touch stays off while the path is drawn; ConnectedCallBack runs after
		// Variables.DelayOnConnect.
		StartCoroutine(DrawConnectedLines(UnitTable.Path, this.ConnectedCallBack));
	}

	public void HandleShowHintClick()
	{
		// Hints and shuffles are ignored while paused, between rounds or while the table blocks
		// touches.
		if(ActivityPaused || !_playing || UnitTable.IgnoreTouch) return;
		if(_level.HintRemain > 0)
		{
			UnitTable.ShowHint();
			_level.HintRemain--;
			_level.HintUsed++;
			G.SetVar("HintRemain", _level.HintRemain.ToString());
		}
	}

	public void HandleShuffleClick()
	{
		if(ActivityPaused || !_playing || UnitTable.IgnoreTouch) return;
		if(_level.ShuffleRemain > 0)
		{
			StartCoroutine(DoShuffle(0));
		}
	}

	protected IEnumerator DoShuffle(float delay = 0)
	{
		if(delay > 0)
			yield return new WaitForSeconds(delay);
		
		// Play and touch are off for the whole 0.8 s animation, so the timer stops and no new
		// connections start mid-shuffle.
		_playing = false;
		UnitTable.IgnoreTouch = true;

		List<Unit> shuffleUnits;
		Vector3[] startPos, desPos;
		UnitTable.Shuffle(out shuffleUnits, out startPos, out desPos);
		_level.ShuffleRemain--;
		_level.ShuffleUsed++;
		G.SetVar("ShuffleRemain", _level.ShuffleRemain.ToString());

		float elapsed = 0, duration = 0.8f;
		while(elapsed < duration)
		{
			elapsed += Time.deltaTime;
			float t = elapsed / duration;
			float easing = Pi.EasingFunction.BackEaseOutIn(t, 0, 360, 1);
			for(int i = 0;i < shuffleUnits.Count;i++)
			{
				// The factor 0.5 + |0.5 - t| is 1 at t = 0, 0.5 at t = 0.5 and 1 again at t = 1,
				// so units dip toward the centre halfway through their move.
				shuffleUnits[i].transform.localPosition = Vector3.Lerp(startPos[i], desPos[i], t) * (0.5f + Mathf.Abs(0.5f - t));
				shuffleUnits[i].transform.localEulerAngles = new Vector3(0, 0, easing);
			}
			yield return null;
		}

		// Final positions and zero rotation are set exactly, because the last frame's t can pass
		// 1.
		for(int i = 0;i < shuffleUnits.Count;i++)
		{
			shuffleUnits[i].transform.localPosition = desPos[i];
			shuffleUnits[i].transform.localEulerAngles = Vector3.zero;
		}
		
		_playing = true;
		UnitTable.IgnoreTouch = false;
		yield return null;
	}

	protected void SwapBG()
	{
		GameObject bg = GameObject.FindGameObjectWithTag("BG");
		if(bg != null) bg.GetComponent<BackgroundSwap>().Swap();
	}

	protected IEnumerator DrawConnectedLines(List<Vector3> path, System.Action callback)
	{
		// Half the board size plus 0.11 of a unit: 8 columns of width 1 give limitX = 4 + 0.11 =
		// 4.11.
		float limitX = UnitTable.UnitSize.x * UnitTable.NumCol / 2 + 0.11f * UnitTable.UnitSize.x;
		float limitY = UnitTable.UnitSize.y * UnitTable.NumRow / 2 + 0.11f * UnitTable.UnitSize.y;
		
		//Trim path outside of play space
		for(int i = 0; i < path.Count; i++)
		{
			// The else-if chain clamps at most one coordinate per point, the x axis being checked
			// first.
			if(path[i].x < -limitX)
				path[i] = new Vector3(-limitX, path[i].y, path[i].z);
			else if(path[i].x > limitX)
				path[i] = new Vector3(limitX, path[i].y, path[i].z);
			else if(path[i].y < -limitY)
				path[i] = new Vector3(path[i].x, -limitY, path[i].z);
			else if(path[i].y > limitY)
				path[i] = new Vector3(path[i].x, limitY, path[i].z);
		}
		
		UnitTable.IgnoreTouch = true;
		
		GameObject LineContainer = new GameObject("LineContaner");
		LineContainer.transform.parent = UnitContainer.transform;
		LineContainer.transform.localScale = Vector3.one;
		LineContainer.transform.localPosition = Vector3.zero;
		
		for(int i = 0;i < path.Count;i++)
		{
			GameObject node = Instantiate(Resources.Load<GameObject>("ConnectNode")) as GameObject;
			node.transform.parent = LineContainer.transform;
			node.transform.localPosition = path[i];
			node.transform.localScale = 0.033f * Vector3.one;
			if(i < path.Count - 1)
			{
				GameObject line = Instantiate(Resources.Load<GameObject>("ConnectLine")) as GameObject;
				line.transform.parent = LineContainer.transform;
				line.transform.localPosition = (path[i] + path[i + 1]) / 2;
				// Each segment is stretched to its length; one whose x values differ by under 0.1
				// is taken as vertical and turned 90 degrees.
				line.transform.localScale = new Vector3((path[i + 1] - path[i]).magnitude, 0.025f, 1);
				if(Mathf.Abs(path[i + 1].x - path[i].x) < 0.1f)
				{
					line.transform.eulerAngles = new Vector3(0, 0, 90);
				}
			}
		}
		yield return new WaitForSeconds(Variables.DelayOnConnect);
		Destroy(LineContainer);
		
		callback();
	}
	
	protected void ConnectedCallBack()
	{
		// Frenzy passes false to CompleteConnect, and a true result shows the no-move message and
		// shuffles after 0.75 s, or 1 s in Frenzy.
		bool hint = _level.GameMode != "Frenzy";
		bool gameDone = UnitTable.CompleteConnect(hint);

		if(gameDone)
		{
			MessageDisplay.Instance.ShowMessage(Translate.NoMove, 0.3f, 0.8f, 0.5f);
			float delay = 0.75f;
			if(_level.GameMode == "Frenzy")
				delay = 1f;
			StartCoroutine(DoShuffle(delay));
		}
	}
	
	public void StartNewGame()
	{
		// The sprite collection must load before the clamp below, because it sets
		// Variables.CurrentThemeSize.
		if(string.IsNullOrEmpty (Variables.CurrentTheme)) Variables.CurrentTheme = DefaultTheme;
		
		//Reset table
		Reset();
		
		//Change sprite collection
		LoadSpriteCollection(Variables.CurrentTheme);
		
		if(_level != null)
			_level.Destroy();
		
		LevelLoadDescriptor descriptor = Variables.LevelLoadDescriptor;
		Variables.LevelLoadDescriptor = null; //Destroy this descriptor for tidyness
		//Make sure unit count not exceed max unit count
		descriptor.UniqueUnitCount = Mathf.Min(descriptor.UniqueUnitCount, Variables.CurrentThemeSize);

		if(descriptor.LoadSaved)
		{
			//Load saved game
			_level = Level.LoadSaved();
			if(_level == null)
			{
				// A saved game that cannot load sends the player back to the Menu scene, and no
				// table is built.
				OnLoadSavedError();
				return;
			}
		}
		else if(descriptor.GameMode == "Frenzy")
		{
			//Create new level
			_level = Level.CreateFrenzyLevel(descriptor);
		}
		else
		{
			//Create new level
			_level = Level.CreateLevel(descriptor);
		}
		
		Variables.CurrentLevel = _level;
		G.SetVar("CurrentScore", _level.Score.ToString("D6"));
		G.SetVar("HintRemain", _level.HintRemain.ToString());
		G.SetVar("ShuffleRemain", _level.ShuffleRemain.ToString());
			

		//Generate table
		UnitTable.Create(_level, SpriteCollection, UnitContainer);
		_playing = false;
		// A level that is already won skips the intro and goes straight to TriggerWin; otherwise
		// play starts only when the appear fragment's transition ends.
		if(_level.Won)
		{
			TriggerWin();
		}
		else
		{
			AddFragment(LevelAppearFragment);
			LevelAppearFragment.OnTransitionDone += () => {
				_playing = true;
			};
		}
	}
	
	protected void OnLoadSavedError()
	{
		Variables.CurrentLevel = null;
		Application.LoadLevel("Menu");
	}

	public void LoadSpriteCollection(string theme)
	{
		//Load sprite collection
		GameObject themeObj = Resources.Load<GameObject>(theme + "/SpriteList");
		// A missing theme falls back to DefaultTheme once; the guard on DefaultTheme stops the
		// retry from recursing again.
		if(themeObj == null && theme != DefaultTheme) //Error -> fall back to default
		{
			Debug.LogError("Error loading theme " + theme + ", fall back to Default");
			Variables.CurrentTheme = DefaultTheme;
			LoadSpriteCollection(DefaultTheme);
			return;
		}
		SpriteCollection = themeObj.GetComponent<SpriteCollection>();
		Variables.CurrentThemeSize = SpriteCollection.UnitCount;
	}
	
	protected void SaveGame()
	{
		// _level is null until the first game starts, so saving before then does nothing.
		if(_level != null)
		{
			_level.Save();
		}
	}

	protected void OnApplicationFocus(bool focusStatus)
	{
		// Losing focus, pausing the app and quitting all save, as OnPause does.
		if(!focusStatus) SaveGame();
	}
	
	protected void OnApplicationPause(bool paused)
	{
		if(paused) SaveGame();
	}
	
	protected void OnApplicationQuit()
	{
		SaveGame();
	}

	/// <summary>
	/// The back button opens the pause screen, as the pause button does.
	/// </summary>
	protected override void OnBackButton ()
	{
		base.OnBackButton ();
		G.App.PushActivity("PauseActivity");
	}
}
