/*
 * Holds scene references to the in-game UI pieces, initializes them once in Awake and hands them
 * out through getters. A static instance keeps one live manager per scene: a second one destroys
 * its GameObject before initializing anything, and OnDestroy releases the slot only for the
 * registered manager.
 */
using UnityEngine;

public class InGameUIManager : MonoBehaviour
{
    [SerializeField]
    private Canvas canvas;

    [SerializeField]
    private ScoreBoard scoreBoardInScene;

    [SerializeField]
    private ResultBoard resultBoardInScene;

    [SerializeField]
    private PauseMenu pauseMenuInScene;

    [SerializeField]
    private HintBox hintBoxInScene;

    [SerializeField]
    private StaticTutorialPage staticTutorialPageInScene;

    [SerializeField]
    private QuickTutorialButton quickTutorialButtonInScene;

    [SerializeField]
    private ResumeCountdownHandler resumeCountdownHandlerInScene;

    /// <summary>
    /// Private static, so it only guards against duplicates and is not exposed to callers.
    /// </summary>
    private static InGameUIManager instance;

    private void Awake()
    {
        if (instance != null)
        {
            // Destroys the duplicate's entire GameObject, including any UI under it, and skips the
            // Init calls below.
            Destroy(this.gameObject);
            return;
        }

        instance = this;

        // Runs in Awake, so these pieces are set up (HintBox and PauseMenu build their state and
        // hide themselves) before Start of other scripts loaded with this scene.
        resultBoardInScene.Init();
        pauseMenuInScene.Init();
        hintBoxInScene.Init();
        staticTutorialPageInScene.Init();
        quickTutorialButtonInScene.Init();
        resumeCountdownHandlerInScene.Init();
    }

    private void OnDestroy()
    {
        // Cleared so a later scene's manager can register; a destroyed duplicate leaves it.
        if (instance == this)
        {
            instance = null;
        }
    }

    public ScoreBoard GetScoreboard()
    {
        return scoreBoardInScene;
    }

    public ResultBoard GetResultBoard()
    {
        return resultBoardInScene;
    }

    public PauseMenu GetPauseMenu()
    {
        return pauseMenuInScene;
    }

    public HintBox GetHintBox()
    {
        return hintBoxInScene;
    }

    public StaticTutorialPage GetStaticTutorialPage()
    {
        return staticTutorialPageInScene;
    }

    public QuickTutorialButton GetQuickTutorialButton()
    {
        return quickTutorialButtonInScene;
    }

    public ResumeCountdownHandler GetResumeCountdownHandler()
    {
        return resumeCountdownHandlerInScene;
    }

    public Canvas Canvas
    {
        get
        {
            return canvas;
        }
    }
}
