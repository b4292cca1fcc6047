/*
 * Spawns walking indie characters from the left or right screen edge on a timer while the game
 * logic is in the Playing state, and resets the timer on GameOver. Each spawn gets a signed walk
 * speed, sometimes a speech bubble, and a reference to the shared game logic.
 */
using UnityEngine;

public class IndieGenerator : MonoBehaviour
{
    public IndieController _indieControllerLeft;
    public IndieController _indieControllerRight;

    
    /// <summary>
    /// Numerator of the spawn interval; for example, at difficulty level 7 the interval is 7 / 7 +
    /// 1 = 2 seconds.
    /// </summary>
    private float diffLevelK = 7;
    private float timeToNextGen;
    private float elapsedTime;
    private Vector3 screenSize;
    private bool firstindie;
    private float timeToNextDiffLevel;
    private float banmodekoeff =1;
    public OogleGameLogic ogleGameLogic; 

    // Start is called before the first frame update
    void Start()
    {
        timeToNextGen = diffLevelK / ogleGameLogic.difficultyLevel + 1;
        // Starting the elapsed time at the full interval makes the first spawn happen on the first
        // Playing frame instead of after a wait.
        elapsedTime = timeToNextGen;
        screenSize = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height));
    }

    private IndieController currentObject;

    // Update is called once per frame
    void Update()
    {
        if (ogleGameLogic.gameState == OogleGameLogic.GameState.GameOver)
        {
            timeToNextGen = diffLevelK / ogleGameLogic.difficultyLevel + 1;
            elapsedTime = timeToNextGen;
            // Forces the first spawn after a game over to show a speech bubble.
            firstindie = true;
        }
        if (ogleGameLogic.gameState == OogleGameLogic.GameState.Playing)
        {
            // Re-rolled every frame while ban mode is on and the blood meter is at least 0.12. A
            // factor of 2 to 5 divides the interval and adds 0.1 to 0.25 to the walk speed.
            if(ogleGameLogic.robot.Banmode && ogleGameLogic.BloodImage.fillAmount >= 0.12f)
            banmodekoeff = Random.Range(2f, 5f);
            else
                banmodekoeff = 1;
            // Recomputed every frame so that a change in difficulty takes effect at once.
            timeToNextGen = diffLevelK / ogleGameLogic.difficultyLevel + 1;
            elapsedTime += Time.deltaTime;
            if (elapsedTime > timeToNextGen / banmodekoeff)
            {
                elapsedTime = 0;
                // The integer overload of Range excludes its maximum, so the side is 1 or 2 and
                // speak is 1 to 6, which means about one spawn in six talks.
                int rndSide = Random.Range(1, 3);
                int speak = Random.Range(1, 7);
                if (firstindie)
                {
                    speak = 1;
                    firstindie = false;
                }
                
                if (rndSide == 1)
                {

                    currentObject = Instantiate(_indieControllerLeft, new Vector3(-screenSize.x, -3.1f, 1f), Quaternion.identity);
                    // The sign of walkspeed sets the direction: positive for spawns at the left
                    // edge, negative for spawns at the right edge.
                    currentObject.walkspeed = ogleGameLogic.difficultyLevel/5 + 0.3f+ banmodekoeff/20;
                }
                if (rndSide == 2)
                {
                    currentObject = Instantiate(_indieControllerRight, new Vector3(screenSize.x, -3.1f, 1f), Quaternion.identity);
                    currentObject.walkspeed = -ogleGameLogic.difficultyLevel / 5 - 0.3f- banmodekoeff / 20;
                }
                if (currentObject != null)
                {
                    
                    if (speak == 1)
                    {
                        // Copies a random speech sprite into the bubble; speaks needs at least one
                        // entry here.
                        int speakIndex = Random.Range(0, currentObject.speaks.Count);
                        currentObject.curSpeak.sprite = currentObject.speaks[speakIndex].sprite;
                        currentObject.curSpeak.gameObject.SetActive(true);
                    }
                    currentObject.ogleGameLogic = ogleGameLogic;
                }
            }
        }
        
    }

}
