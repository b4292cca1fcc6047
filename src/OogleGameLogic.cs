/*
 * Runs one game session as a state machine stepped by Update: the main menu resets the UI and
 * counters, and a tap starts play, or the tutorial before the first win. Play raises difficulty
 * over time and pays money at intervals, and game over saves the high score and waits for a tap.
 * Gameplay events arrive through EventsBusV2: a crapped indie pays money and fills the blood
 * meter, and an oogled indie advances the top chart until the fifth ends the game. A full meter
 * puts the robot into ban mode, which drains the meter and upgrades the robot. The first win also
 * plays a story sequence that skipFinalText steps through, and the paused flag is turned into
 * Time.timeScale in LateUpdate.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using UnityEngine.Advertisements;

public class OogleGameLogic : MonoBehaviour 
{
	public enum GameState
	{
		MainMenu,
		Playing,
		GameOver,
		Tutorial
	}

	[HideInInspector]
	public GameState gameState;

	public CrapAnimController crapAnimController;
	public OogleController OogleController;
	public SunshineController SunshineController;
	/// <summary>
	/// Indexed 0 to 3 directly in several places, so it needs at least four entries.
	/// </summary>
	public SunshineController [] SunshineControllers; 
	[HideInInspector]
	public float difficultyLevel = 1f;
	
	public Text earnings;

	/// <summary>
	/// Earnings of the current session; the menu zeroes it and game over compares it with the
	/// stored high score.
	/// </summary>
	private int money;
	public SpriteRenderer increaseMoneyPrefab;
	private SpriteRenderer increaseMoneyPrefabTemp;

	public SpriteRenderer LevelUp;
	private SpriteRenderer LevelUpTemp;

	public Text scoreGUI;
	public 	Text banInfo;




	private Text currentTop;

	public Text gameInfo;

	/// <summary>
	/// Number of indies oogled this session, capped at 5; it indexes topCrap directly and
	/// topCrapMoney one lower.
	/// </summary>
	private int indiesInOggle;

	/// <summary>
	/// Base seconds between difficulty steps; the menu sets it to 15, and each step adds one
	/// second.
	/// </summary>
	private float timeToNextLevel = 20f;
	private float timeToNextLevelTemp = 0;

	private float timeToNextEarn = 5f;
	private float tempEarnTimer = 0;

	/// <summary>
	/// topCrap needs six entries (indices 0 to 5) and topCrapMoney five, to match the indiesInOggle
	/// indexing.
	/// </summary>
	public Text[] topCrap = new Text[6];
	public Text[] topCrapMoney = new Text[5];

	/// <summary>
	/// Indexed by indiesInOggle, which is below 5 whenever a payout happens, so five sprites cover
	/// every case.
	/// </summary>
	public SpriteRenderer[] increaseMoney = new SpriteRenderer[5];

	public SpriteRenderer moreBlood;
	public RobotController robot;
	public Image BloodImage;
	public ParticleSystem jetpack;

	public AudioSource music1menu;
	public AudioSource music2gameplay;
	public AudioSource music3final;
 
	private bool finalPart;
	public GameObject finalPartPanel;
	public GameObject finalPartPanel2;

	private string finaltxt1 = "G-droid   is   dead!   In   the   steaming   pile   of   crap   you   find   a   dying   indie   developer,   who   tells   you   his   life   story";
	private string finaltxt2 = "‘Hey,   stranger!   My   path   as   an   indie   developer   is   coming   to   an   end.      I   had   an   Oggle   play   account   with   a   total   of   2   million   installs   to   show   for   it.   Neat,   huh?      Do   you   know   how   I   was   rewarded   for   it?   They   banned   me!‘";
	private string finaltxt3 = "Indie   started   suffocating,   but   then   recovered   by   coughing   out   one   of   countless   G-droid’s   pieces   of   crap.   He   continued";
	private string finaltxt4 = "‘Oggle   support   just   ignored   all   my   appeals.   To   this   day   I   have   no   idea   why   they’ve   banned   me.   No   one   helped   me   clear   the   confusion.   And   the   funniest   part?      They   have   featured   my   app;   then   banned   it!’";
	private string finaltxt5 = "Indie   gathered   his   waning   strength   and   continued";
	private string finaltxt6 = "‘Look   around   you,   there’s   so   many   crap   and   piles   of   dead   bodies.      Each   one   of   them   had   a   similar   story   to   my   own.   Those   fools   hoped   to   get   to   the   Top   with   little   to   no   ad   budget.   No   one   gives   a   crap   about   their   ideas   or   the   quality   of   their   game.   People   will   play   any   garbage   that’s   currently   occupying   the   top   spot   of   Oggle   Play.   Farewell…’";
	public Text finalText;
	public Image finalskipImage;
	public Text finalskipText;
	/// <summary>
	/// Index of the story text on screen; it starts at 0 (finaltxt1) and only skipFinalText
	/// advances it.
	/// </summary>
	private int curtext;
	private float finaltexttimer;
	/// <summary>
	/// Seconds spent in GameOver; taps are ignored until it reaches gameovertimer.
	/// </summary>
	private float elapsedgameovertimer;
    public GameObject tutorial ;
    public Transform tapcrapleft ;
    public Transform tapcrapright;


	/// <summary>
	/// True while the floating earnings sprite is fading; startTime, duration, maximum and minimum
	/// drive that fade.
	/// </summary>
	private bool processearning;
	/// <summary>
	/// The alpha runs between 0 and 2 rather than 0 and 1, so SmoothStep crosses 1 at t = 0.5,
	/// which is 1.5 s into the 3 s duration.
	/// </summary>
	private float maximum = 2f;
	private float minimum = 0f;
	private float duration = 3f;
	private float startTime;
	private float startTimefinal;
	private float finalsundelay = 1.5f;
#region pausePart
	public Transform  pausePanel;
	public Image pauseButton; 
	private bool paused = false;
#endregion

	/// <summary>
	/// Same fade scheme as the earnings sprite, applied to the level-up sprite.
	/// </summary>
	private bool processlvlup;
	private float maximumlvlup = 2f;
	private float minimumlvlup = 0f;
	private float durationlvlup = 3f;
	private float startTimelvlup;

	private float gameovertimer = 1f;




	public AudioClip smashed;
	public AudioClip suneffect;
	public AudioClip g9_magic_wand;
	public AudioSource audioFart;
	public AudioSource audioDubstep;
	
	// Use this for initialization
	void Start () 
	{
		gameState = GameState.MainMenu;
		difficultyLevel = 1f;
		// currentTop must be set before any oogled event, because the handler deactivates it
		// before swapping.
		currentTop = topCrap[0];
		
		earnings.text = PlayerPrefs.GetInt("highscore", 0) + "$";
		money = 0;
		music1menu.enabled = true;

		EventsBusV2.AddEventListener<IndieCrappedEvent>(IndieCrappedEventHandler);
		EventsBusV2.AddEventListener<IndieOogledEvent>(IndieOogledEventHandler);
		
	}


	void OnDestroy()
	{
		EventsBusV2.RemoveEventListener<IndieCrappedEvent>(IndieCrappedEventHandler);
		EventsBusV2.RemoveEventListener<IndieOogledEvent>(IndieOogledEventHandler);
	}

	private void increaseEarnings(int value)
	{
		money += value;

		earnings.text = money.ToString() + "$";
	}

	/// <summary>
	/// Each call pays 25 and, outside ban mode, adds 0.15 to the meter: from empty, five events
	/// give 0.75 (past 0.65, so more blood shows) and seven reach full.
	/// </summary>
	private void IndieCrappedEventHandler(IndieCrappedEvent e)
	{
		audioFart.PlayOneShot(smashed, 2.5f);
		// The crap animation appears at the indie's x position but at a fixed ground height.
		Instantiate(crapAnimController, new Vector3(e.Transform.position.x, -3.055f, 1), Quaternion.identity);

		increaseEarnings(25);


		if(!robot.Banmode)
			BloodImage.fillAmount += 0.15f;


		if(BloodImage.fillAmount >= 0.65f)
		{
			moreBlood.gameObject.SetActive(true);
		}


		// A full meter is clamped to 1 so that Update sees exactly 1 and enters ban mode.
		if(BloodImage.fillAmount >= 1f)
		{
			BloodImage.fillAmount = 1f;
			banInfo.gameObject.SetActive(true);
			audioFart.Play();
			audioDubstep.volume = 1f;
		}
	}


	/// <summary>
	/// Calls 1 to 5 show texts 2 to 6, and call 6 swaps to the second panel, which game over needs
	/// before it returns to the menu; later calls change nothing.
	/// </summary>
	public void skipFinalText()
	{
		curtext++;
		switch(curtext)
		{
		case 1 : 
			finalText.text = finaltxt2;
			break;
		case 2 : 
			finalText.text = finaltxt3;
			break;
		case 3 : 
			finalText.text = finaltxt4;
			break;
		case 4 : 
			finalText.text = finaltxt5;
			break;
		case 5 : 
			finalText.text = finaltxt6;
			break;
		case 6 : 
			finalPartPanel.gameObject.SetActive(false);
			finalPartPanel2.gameObject.SetActive(true);
			break;
		}
	}

	/// <summary>
	/// Waits 1.5 s so the win effects play first, then opens the story and sets startTimefinal for
	/// its fade-in.
	/// </summary>
	private IEnumerator finalsun()
	{
		yield return new WaitForSeconds(finalsundelay);
		music3final.enabled = true;
		finalPartPanel.SetActive(true);
		finalText.text = finaltxt1;
		startTimefinal = Time.time;

		SunshineControllers[0].gameObject.SetActive(true);
		SunshineControllers[1].gameObject.SetActive(true);
		SunshineControllers[2].gameObject.SetActive(true);
		SunshineControllers[3].gameObject.SetActive(true);
	}

	
	/// <summary>
	/// Counts only during Playing, so once game over is set, further events are ignored.
	/// </summary>
	private void IndieOogledEventHandler(IndieOogledEvent e)
	{
		if(gameState == GameState.Playing)
		{
			indiesInOggle ++;
			// For example, the third event sets indiesInOggle to 3, shows topCrap[3] and hides
			// topCrapMoney[2].
			if(indiesInOggle <= 4)
			{
				audioFart.PlayOneShot(g9_magic_wand, 0.35f);
				currentTop.gameObject.SetActive(false);
				currentTop = topCrap[indiesInOggle];
				currentTop.gameObject.SetActive(true);

				OogleController.setIndies(indiesInOggle);
				topCrapMoney[indiesInOggle - 1].gameObject.SetActive(false);
			}
			else
				if(indiesInOggle >= 5)
			{
				indiesInOggle = 5;
				currentTop.gameObject.SetActive(false);
				currentTop = topCrap[indiesInOggle];
				currentTop.gameObject.SetActive(true);

				OogleController.setIndies(indiesInOggle);

				SunshineController.gameObject.SetActive(true);
				topCrapMoney[indiesInOggle - 1].gameObject.SetActive(false);
				audioFart.PlayOneShot(suneffect, 1.5f);

				//выигрыш
				if( PlayerPrefs.GetInt("firstrunnew", 0) == 0)
				{
					// Because the flag is saved, the tutorial and the story appear only until the
					// first win.
					PlayerPrefs.SetInt("firstrunnew", 1);
					// Set now, so a tap before the story opens cannot leave game over without it.
					// Its fade holds at 0 until finalsun opens it.
					finalPart = true;
					startTimefinal = Time.time + finalsundelay;
					StartCoroutine(finalsun());
					
				}
				gameState= GameState.GameOver;
				// Restarts the grace period that blocks taps right after game over.
				elapsedgameovertimer = 0f;
			}
		}
	}


	// Update is called once per frame
	void Update () 
	{
		// The state blocks run in order within one frame, so a state set by an earlier block is
		// handled by a later block in that same frame; a tap in the menu that sets Playing gets a
		// Playing update at once.
		if(gameState == GameState.Tutorial)
		{
			// && binds tighter than ||, so this reads as "first touch began" or "mouse button
			// pressed".
			if(Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began || Input.GetMouseButtonDown(0))
			{
				gameState = GameState.Playing;
				tutorial.SetActive(false);
			}
		}
		// Every reset here repeats on each frame the menu is showing, not just once on entry.
		if(gameState == GameState.MainMenu)
		{
			tutorial.SetActive(false);
			music3final.enabled = false;
			finalPartPanel.gameObject.SetActive(false);
			finalPartPanel2.gameObject.SetActive(false);
			if(Input.GetKeyDown(KeyCode.Escape) && !paused)
			{
				Application.Quit();
			}
			jetpack.gameObject.SetActive(false);
			finalPartPanel.SetActive(false);
			pauseButton.gameObject.SetActive(false);
			robot.Banmode = false;
			BloodImage.fillAmount = 0;
			banInfo.gameObject.SetActive(false);
			moreBlood.gameObject.SetActive(false);
			SunshineControllers[0].gameObject.SetActive(false);
			SunshineControllers[1].gameObject.SetActive(false);
			SunshineControllers[2].gameObject.SetActive(false);
			SunshineControllers[3].gameObject.SetActive(false);
			SunshineController.gameObject.SetActive(false);
			int highscore = PlayerPrefs.GetInt("highscore", 0);
			scoreGUI.text = "high   earnings";
			earnings.text = highscore + "$";
			difficultyLevel = 1f;

			gameInfo.gameObject.SetActive(true);
			gameInfo.text = "tap   to   play";
			OogleController.setIndies(0);
			indiesInOggle = 0;
			
			tempEarnTimer = 0;
			timeToNextLevelTemp = 0;
			timeToNextLevel = 15f;

			currentTop.gameObject.SetActive(false);
			currentTop = topCrap[0];
			currentTop.gameObject.SetActive(true);

			money = 0;
			robot.gameObject.SetActive(true);

			if (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began || Input.GetMouseButtonDown(0))
			{
				earnings.text = "0$";
				gameInfo.gameObject.SetActive(false);
				jetpack.gameObject.SetActive(true);

				music1menu.enabled = false;
				music2gameplay.enabled = true;

				topCrapMoney[0].gameObject.SetActive(true);
				topCrapMoney[1].gameObject.SetActive(true);
				topCrapMoney[2].gameObject.SetActive(true);
				topCrapMoney[3].gameObject.SetActive(true);
				topCrapMoney[4].gameObject.SetActive(true);

				// The second check keeps the tutorial from being re-entered when it is already
				// showing.
				if( PlayerPrefs.GetInt("firstrunnew", 0) == 0 && !tutorial.activeInHierarchy)
				{
					gameState = GameState.Tutorial;
					tutorial.SetActive(true);
				}
				else
				{
					gameState = GameState.Playing;
					tutorial.SetActive(false);
				}

				

			}
		}
		// Runs every frame of game over; the high score is written on any frame where the money
		// exceeds it.
		if(gameState == GameState.GameOver) //GameOver
		{
			music1menu.enabled = false;
			music2gameplay.enabled = false;

			banInfo.gameObject.SetActive(false);
			tapcrapleft.gameObject.SetActive(false);
			tapcrapright.gameObject.SetActive(false);


            pauseButton.gameObject.SetActive(false);
			robot.Banmode = false;

			moreBlood.gameObject.SetActive(false);
			indiesInOggle = 0;
			BloodImage.fillAmount = 0;

			gameInfo.gameObject.SetActive(true);
			gameInfo.text = "gamedev   over";
			int highscore = PlayerPrefs.GetInt("highscore", 0);
			robot.gameObject.SetActive(false);
			if(money > highscore)
			{
				PlayerPrefs.SetInt("highscore", money);
			}

			elapsedgameovertimer += Time.deltaTime;
			if(elapsedgameovertimer >= gameovertimer)
			{
				if (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began || Input.GetMouseButtonDown(0))
				{
					// Without the story, a tap returns to the menu and shows an ad; with the
					// story, only a tap after the second panel is active returns, and no ad is
					// shown.
					if(!finalPart)
					{
						gameState = GameState.MainMenu;
						music1menu.enabled = true;
						Advertisement.Show();
					}
					else
						if(finalPart && finalPartPanel2.activeInHierarchy)
					{
						finalPart = false;
						gameState = GameState.MainMenu;
						music1menu.enabled = true;
					}

				}
			}

			if(finalPart)
			{
				// SmoothStep clamps t, so the alpha goes from 0 to 2 over duration and is at 1
				// after 1.5 s.
				float t = (Time.time - startTimefinal)/duration;
				float currentAlpha = Mathf.SmoothStep(minimum, maximum, t);
				finalText.color = new Color(finalText.color.r, finalText.color.g, finalText.color.b, currentAlpha);
				finalskipImage.color = new Color(finalskipImage.color.r, finalskipImage.color.g, finalskipImage.color.b, currentAlpha);
				finalskipText.color = new Color(finalskipText.color.r, finalskipText.color.g, finalskipText.color.b, currentAlpha);

				SunshineControllers[0].GetComponent<SpriteRenderer>().color = new Color(SunshineControllers[0].GetComponent<SpriteRenderer>().color.r, SunshineControllers[0].GetComponent<SpriteRenderer>().color.g, SunshineControllers[0].GetComponent<SpriteRenderer>().color.b, currentAlpha);
				SunshineControllers[1].GetComponent<SpriteRenderer>().color = new Color(SunshineControllers[0].GetComponent<SpriteRenderer>().color.r, SunshineControllers[0].GetComponent<SpriteRenderer>().color.g, SunshineControllers[0].GetComponent<SpriteRenderer>().color.b, currentAlpha);
				SunshineControllers[2].GetComponent<SpriteRenderer>().color = new Color(SunshineControllers[0].GetComponent<SpriteRenderer>().color.r, SunshineControllers[0].GetComponent<SpriteRenderer>().color.g, SunshineControllers[0].GetComponent<SpriteRenderer>().color.b, currentAlpha);
				SunshineControllers[3].GetComponent<SpriteRenderer>().color = new Color(SunshineControllers[0].GetComponent<SpriteRenderer>().color.r, SunshineControllers[0].GetComponent<SpriteRenderer>().color.g, SunshineControllers[0].GetComponent<SpriteRenderer>().color.b, currentAlpha);
			}
		}
		// Escape toggles pause here; Update keeps running at timeScale 0, so the key still works
		// while paused.
		if(gameState == GameState.Playing)
		{
			if(Input.GetKeyDown(KeyCode.Escape) && !paused)
			{
				PauseGame();
			}
			else
				if(Input.GetKeyDown(KeyCode.Escape) && paused)
			{
				ContinueGame();
			}

			pauseButton.gameObject.SetActive(true);
			
			scoreGUI.text = "earnings";
			tempEarnTimer += Time.deltaTime;
			timeToNextLevelTemp += Time.deltaTime;
			

			// Example: at difficulty 1 with base 15, the first step comes after 17 s (base 16,
			// difficulty 2), the next after 20 s and then after 23 s.
			if(timeToNextLevelTemp > timeToNextLevel + (difficultyLevel * 2) && difficultyLevel <= 10)
			{
				timeToNextLevelTemp = 0;
				timeToNextLevel++;
				difficultyLevel++;
			}

			if(tempEarnTimer > timeToNextEarn && indiesInOggle < 5)
			{
				tempEarnTimer = 0;
				// 0 indies pays 50000 every 5 s, and 4 indies pays 10000; at 5 the game is already
				// over.
				int earns = (5 - indiesInOggle) * 10000;
				increaseEarnings(earns);
				increaseMoneyPrefabTemp = Instantiate(increaseMoneyPrefab, new Vector3(-0.3f, 3f), Quaternion.identity);
				increaseMoneyPrefabTemp.sprite = increaseMoney[indiesInOggle].sprite;
				startTime = Time.time;
				processearning = true;
			}
		}

		// Runs in every state; the sprite rises 0.5 units a second and is destroyed when
		// SmoothStep returns exactly 0, which happens once t reaches 1, after 3 s.
		if(processearning)
		{
			float t = (Time.time - startTime)/duration;
			float currentAlpha = Mathf.SmoothStep(maximum, minimum, t);
			increaseMoneyPrefabTemp.color = new Color(1f, 1f, 1f, currentAlpha);
			increaseMoneyPrefabTemp.transform.position = new Vector2(increaseMoneyPrefabTemp.transform.position.x, increaseMoneyPrefabTemp.transform.position.y + 0.5f*Time.deltaTime);
			if (currentAlpha == 0)
			{
				Destroy(increaseMoneyPrefabTemp.gameObject);
				processearning = false;
			}
		}

		if(processlvlup)
		{
			float t = (Time.time - startTimelvlup)/durationlvlup;
			float currentAlpha = Mathf.SmoothStep(maximumlvlup, minimumlvlup, t);
			LevelUpTemp.color = new Color(1f, 1f, 1f, currentAlpha);
			LevelUpTemp.transform.position = new Vector2(LevelUpTemp.transform.position.x, LevelUpTemp.transform.position.y + 0.5f*Time.deltaTime);
			if (currentAlpha == 0)
			{
				Destroy(LevelUpTemp.gameObject);
				processlvlup = false;
			}
		}




		// Upgrade is capped at 5 before ban mode starts.
		if(BloodImage.fillAmount >= 1 && !robot.Banmode)
		{
			if(robot.Upgrade >= 5)
			{
				robot.Upgrade = 5;
			}

			robot.Banmode = true;
		}

		// In ban mode the dubstep volume is half the meter, and the meter drains 0.1 a second, so
		// it empties in about 10 s from full.
		if(robot.Banmode)
		{
			audioDubstep.volume = BloodImage.fillAmount/2f;

			// The meter equals exactly 1 only on the first ban-mode frame, because the drain
			// follows in the same frame, so the level-up sprite and the upgrade happen once per
			// ban.
			if(BloodImage.fillAmount == 1 && robot.Upgrade < 5)
			{
				LevelUpTemp = Instantiate(LevelUp, new Vector3(0f, -2.53f), Quaternion.identity);
				processlvlup = true;
				startTimelvlup = Time.time;
			}

			if(BloodImage.fillAmount == 1)
			{
				robot.Upgrade ++;	
			}
			BloodImage.fillAmount =  BloodImage.fillAmount - (0.1f * Time.deltaTime);
			moreBlood.gameObject.SetActive(false);
			if(BloodImage.fillAmount <= 0.1)
			{
				moreBlood.gameObject.SetActive(false);
				banInfo.gameObject.SetActive(false);
			}
			if(BloodImage.fillAmount <= 0)
			{
				BloodImage.fillAmount = 0;
				robot.Banmode = false;
			}
		}
	}

	#region pause

	/// <summary>
	/// Only sets the flag; LateUpdate applies timeScale 0.
	/// </summary>
	public void PauseGame()
	{
		pausePanel.gameObject.SetActive(true);
		paused = true;
		gameInfo.gameObject.SetActive(true);
		gameInfo.text = "PAUSED";
	}
	
	/// <summary>
	/// Only switches the state; the MainMenu block of Update performs the resets on the next frame.
	/// </summary>
	public void Home()
	{
		paused = false;
		gameState = GameState.MainMenu;
		pausePanel.gameObject.SetActive(false);
		music2gameplay.enabled = false;
		music1menu.enabled = true;
	}
	
	public void ContinueGame()
	{
		pausePanel.gameObject.SetActive(false);
		paused = false;
		gameInfo.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// timeScale is rewritten every frame from paused, so any other change to it is overwritten and
	/// pausing must go through the flag.
	/// </summary>
	void LateUpdate()
	{
		if(paused)
		{
			Time.timeScale = 0;
		}
		else
		{
			Time.timeScale = 1;
		}
	}

	#endregion
	
}
