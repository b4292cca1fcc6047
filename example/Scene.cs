// Builds in code what the game's scene would hold, plays typed commands a frame at a time
// and tells what the screen shows.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Each object registers with the engine as it is built, so the constructor alone sets up the
/// scene. Run then steps frames, and Shows reads the state back without changing it.
/// </summary>
public class Scene
{
    /// <summary>
    /// A wait of S seconds runs Math.Round(S / FrameLength) frames, so wait 0.1 is 3 frames and
    /// wait 4.9 is 147.
    /// </summary>
    public const float FrameLength = 1f / 30f;

    public OogleGameLogic logic;
    public IndieGenerator generator;
    public ParallaxScroll parallax;
    /// <summary>
    /// Kept so Shows can report the sorting layer and order that the fix components attached below
    /// set once frames run.
    /// </summary>
    public Renderer jetpackRenderer;
    public SpriteRenderer robotSprite;

    public Scene()
    {
        // Built first, so Camera.main, which takes the first camera found, is this one at the
        // origin; every tap position is converted through it.
        Make<Camera>("Main Camera");

        logic = Make<OogleGameLogic>("OogleGameLogic");
        // Inactive, so the piles count in Shows, which sees only active objects, starts at zero.
        logic.crapAnimController = Make<CrapAnimController>("crapAnimController", false);
        // The OogleController goes on the same object as a SpriteRenderer rather than on its own
        // object.
        OogleController oogle = Make<SpriteRenderer>("OogleController").gameObject.AddComponent<OogleController>();
        oogle.oggle_idle = Sprite("oggle_idle");
        oogle.oggle1 = Sprite("oggle1");
        oogle.oggle2 = Sprite("oggle2");
        oogle.oggle3 = Sprite("oggle3");
        oogle.oggle4 = Sprite("oggle4");
        oogle.oggle5 = Sprite("oggle5");
        logic.OogleController = oogle;
        logic.SunshineController = Make<SunshineController>("SunshineController", false);
        logic.SunshineControllers = Enumerable.Range(0, 4).Select(i => Sprite("SunshineControllers" + i).gameObject.AddComponent<SunshineController>()).ToArray();
        logic.earnings = Make<Text>("earnings");
        logic.increaseMoneyPrefab = Sprite("increaseMoneyPrefab");
        logic.LevelUp = Sprite("LevelUp");
        logic.scoreGUI = Make<Text>("scoreGUI");
        logic.banInfo = Make<Text>("banInfo", false);
        logic.gameInfo = Make<Text>("gameInfo");
        // Six chart entries with only the first active; Shows reports the index of the first
        // active one, or -1 if none is.
        logic.topCrap = Enumerable.Range(0, 6).Select(i => Make<Text>("topCrap" + i, i == 0)).ToArray();
        logic.topCrapMoney = Enumerable.Range(0, 5).Select(i => Make<Text>("topCrapMoney" + i)).ToArray();
        // Named by amount from largest down: i = 0 gives +50000$ and i = 4 gives +10000$.
        logic.increaseMoney = Enumerable.Range(0, 5).Select(i => Sprite("+" + (5 - i) * 10000 + "$")).ToArray();
        logic.moreBlood = Sprite("moreBlood");
        logic.robot = Make<RobotController>("robot");
        robotSprite = Make<SpriteRenderer>("robotSprite", true, logic.robot.transform);
        robotSprite.gameObject.AddComponent<ParticleSortingLayerFIx1>();
        logic.BloodImage = Make<Image>("BloodImage");
        logic.jetpack = Make<ParticleSystem>("jetpack");
        jetpackRenderer = logic.jetpack.gameObject.AddComponent<Renderer>();
        logic.jetpack.gameObject.AddComponent<ParticleSortingLayerFIx>();
        logic.music1menu = Make<AudioSource>("music1menu");
        logic.music2gameplay = Make<AudioSource>("music2gameplay");
        logic.music2gameplay.enabled = false;
        logic.music3final = Make<AudioSource>("music3final");
        logic.music3final.enabled = false;
        logic.finalPartPanel = new GameObject("finalPartPanel");
        logic.finalPartPanel.SetActive(false);
        logic.finalPartPanel2 = new GameObject("finalPartPanel2");
        logic.finalPartPanel2.SetActive(false);
        logic.finalText = Make<Text>("finalText", true, logic.finalPartPanel.transform);
        logic.finalskipImage = Make<Image>("finalskipImage", true, logic.finalPartPanel.transform);
        logic.finalskipText = Make<Text>("finalskipText", true, logic.finalPartPanel.transform);
        logic.tutorial = new GameObject("tutorial");
        logic.tutorial.SetActive(false);
        logic.tapcrapleft = new GameObject("tapcrapleft").transform;
        logic.tapcrapright = new GameObject("tapcrapright").transform;
        logic.pausePanel = new GameObject("pausePanel").transform;
        logic.pausePanel.gameObject.SetActive(false);
        logic.pauseButton = Make<Image>("pauseButton");
        logic.smashed = new AudioClip { name = "smashed" };
        logic.suneffect = new AudioClip { name = "suneffect" };
        logic.g9_magic_wand = new AudioClip { name = "g9_magic_wand" };
        logic.audioFart = Make<AudioSource>("audioFart");
        logic.audioDubstep = Make<AudioSource>("audioDubstep");

        generator = Make<IndieGenerator>("IndieGenerator");
        generator.ogleGameLogic = logic;
        // One list of three speech sprites, shared by both sides.
        List<SpriteRenderer> speaks = Enumerable.Range(1, 3).Select(i => Sprite("line" + i)).ToList();
        generator._indieControllerLeft = Indie("_indieControllerLeft", speaks);
        generator._indieControllerRight = Indie("_indieControllerRight", speaks);

        parallax = Make<ParallaxScroll>("ParallaxScroll");
        parallax.background = Make<Renderer>("background");
        parallax.foreground = Make<Renderer>("foreground");
    }

    /// <summary>
    /// The GameObject constructor registers the object with the engine, so everything made here
    /// takes part in frames. An inactive object gets no Start or Update until it and every parent
    /// are active.
    /// </summary>
    static T Make<T>(string name, bool active = true, Transform parent = null) where T : Component, new()
    {
        var obj = new GameObject(name);
        obj.SetActive(active);
        obj.transform.parent = parent;
        return obj.AddComponent<T>();
    }

    // A hidden renderer whose sprite is a blank placeholder named for what it stands for.
    static SpriteRenderer Sprite(string name)
    {
        SpriteRenderer renderer = Make<SpriteRenderer>(name, false);
        renderer.sprite = new Sprite { name = name };
        return renderer;
    }

    // A character prefab, kept inactive, with its own hidden speech bubble.
    IndieController Indie(string name, List<SpriteRenderer> speaks)
    {
        // Built inactive, so Update never runs on these two, and neither Shows nor the tests count
        // them.
        IndieController indie = Make<IndieController>(name, false);
        indie.speaks = speaks;
        // A child of the character, so copying the character with Instantiate also copies the
        // bubble and points the copy's curSpeak at the new bubble.
        indie.curSpeak = Make<SpriteRenderer>("curSpeak", false, indie.transform);
        indie.ogleGameLogic = logic;
        return indie;
    }

    /// <summary>
    /// Hands one command to the next frame (wait S runs S seconds of them); false for a command
    /// it does not know, which changes nothing.
    /// </summary>
    public bool Run(string command)
    {
        // The switch key is "word N" for two words whose second parses as an invariant-culture
        // number, the lone word for one word, and empty otherwise. So "tap 2.5" gives "tap N",
        // while "tap x" and a bare "wait" fall to default.
        string[] words = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        float value = 0;
        bool number = words.Length == 2 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out value);
        switch (number ? words[0] + " N" : words.Length == 1 ? words[0] : "")
        {
            case "wait N":
                // A zero or negative S runs no frame.
                for (int i = 0; i < Math.Round(value / FrameLength); i++)
                    Engine.Frame(FrameLength);
                return true;
            case "tap N":
                // The world x at height -3.1 goes through the camera to a screen point, which the
                // character turns back into a world x. With the camera at the origin, x = 0 gives
                // screen x 640.
                Engine.Frame(FrameLength, Camera.main.WorldToScreenPoint(new Vector3(value, -3.1f)));
                return true;
            case "esc":
                Engine.Frame(FrameLength, null, true);
                return true;
            case "pause":
                // These call the logic directly, then break to the single frame below so Update
                // sees the change before Shows runs. tap, wait and esc return after their own
                // frames.
                logic.PauseGame();
                break;
            case "continue":
                logic.ContinueGame();
                break;
            case "home":
                logic.Home();
                break;
            case "skip":
                logic.skipFinalText();
                break;
            case "offset N":
                parallax.offset = value;
                break;
            default:
                return false;
        }
        Engine.Frame(FrameLength);
        return true;
    }

    /// <summary>
    /// One line of what the screen shows.
    /// </summary>
    public string Shows()
    {
        var shown = new List<string> { logic.gameState.ToString() };
        // Text on a hidden object is left out rather than shown empty.
        if (logic.gameInfo.gameObject.activeSelf)
            shown.Add(logic.gameInfo.text);
        shown.Add(logic.scoreGUI.text + " " + logic.earnings.text);
        if (logic.banInfo.gameObject.activeSelf)
            shown.Add("banInfo");
        if (logic.finalPartPanel.activeSelf)
            shown.Add("story: " + logic.finalText.text);
        if (logic.finalPartPanel2.activeSelf)
            shown.Add("story ends");
        // The Oogle's sprite name is read null-safely, so a missing sprite leaves nothing after
        // the index.
        shown.Add("chart " + Array.FindIndex(logic.topCrap, t => t.gameObject.activeSelf) + " " + logic.OogleController.sprite?.sprite?.name);
        shown.Add("meter " + Number(logic.BloodImage.fillAmount) + (logic.robot.Banmode ? " ban" : "") + " upgrade " + logic.robot.Upgrade);
        // FindObjectsOfType sees only active objects, so the inactive character prototypes are not
        // listed.
        foreach (IndieController indie in UnityEngine.Object.FindObjectsOfType<IndieController>())
            shown.Add("indie " + Number(indie.transform.position.x) + (indie.curSpeak.gameObject.activeSelf ? " says " + indie.curSpeak.sprite.name : ""));
        shown.Add("piles " + UnityEngine.Object.FindObjectsOfType<CrapAnimController>().Length);
        if (logic.pausePanel.gameObject.activeSelf)
            shown.Add("pausePanel");
        // Lists enabled music in menu, gameplay, final order, and leaves an empty part when none
        // is enabled.
        shown.Add(string.Join(" ", new[] { logic.music1menu, logic.music2gameplay, logic.music3final }.Where(m => m.enabled).Select(m => m.gameObject.name)));
        shown.Add("parallax " + Number(parallax.background.material.mainTextureOffset.x) + " " + Number(parallax.foreground.material.mainTextureOffset.x));
        shown.Add("layers " + jetpackRenderer.sortingLayerName + "/" + jetpackRenderer.sortingOrder + " " + robotSprite.sortingLayerName + "/" + robotSprite.sortingOrder);
        return string.Join(" | ", shown);
    }

    static string Number(float value)
    {
        // Up to two decimals in invariant culture: 8.888 gives 8.89, and 1 gives 1.
        return value.ToString("0.##", CultureInfo.InvariantCulture);
    }
}
