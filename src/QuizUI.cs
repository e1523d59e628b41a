/*
 * Holds the battle scene's UI references and routes button clicks. Answer buttons pass their name
 * to QuizManager.Answer and turn the correct or wrong colour; category buttons start a game with
 * the matching question set. SetQuestion writes shuffled options onto the answer buttons and
 * renames each button to its option text, which is why a button's name doubles as the submitted
 * answer. QuizManager reaches panels, texts and animators through the read-only properties here,
 * and Attack and RetryButton serve as direct button handlers.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System;

public class QuizUI : MonoBehaviour
{
    [SerializeField] private QuizManager quizManager;

    [SerializeField] private Text questionText, timerText, scoreText, healthPlayerText, healthEnemyText;
    [SerializeField] private GameObject easyPanel;
    [SerializeField] private GameObject moderatePanel;
    [SerializeField] private GameObject hardPanel;
    [SerializeField] private GameObject gameOverPanel;
    [SerializeField] private GameObject mainMenuPanel;
    [SerializeField] private GameObject gameMenuPanel;
    [SerializeField] private GameObject youWinPanel;
    [SerializeField] private GameObject chooseAnotherCategory;
    [SerializeField] private GameObject rewardShieldPanel;
    [SerializeField] private GameObject rewardSwordPanel;

    /// <summary>
    /// options are the answer buttons, renamed on each question; uiButtons are the category
    /// buttons, whose names must match the switch cases in OnClick.
    /// </summary>
    [SerializeField] private List<Button> options, uiButtons;
    [SerializeField] private Color correctCol, wrongCol, normalCol;

    public GameObject categoriesTextImage;
    public GameObject categoriesHolderButton;
    public GameObject attackHolder;
    public Animator animatorCharacter;
    public Animator animatorEnemy;

    Question question;

    /// <summary>
    /// Lets only the first click on each question count; SetQuestion clears it.
    /// </summary>
    bool answered;

    public Animator AnimatorCharacter { get { return animatorCharacter; } }
    public Animator AnimatorEnemy { get { return animatorEnemy; } }
    public Text ScoreText { get { return scoreText; } }

    public Text TimerText { get { return timerText; } }

    public Text HealthPlayerText { get { return healthPlayerText; } }

    public Text HealthEnemyText { get { return healthEnemyText; } }

    public GameObject GameOverPanel { get { return gameOverPanel; } }

    public GameObject YouWinPanel { get { return youWinPanel; } }

    public GameObject ChooseAnotherCategory { get { return chooseAnotherCategory; } }
    
    public GameObject EasyPanel { get { return easyPanel; } }

    public GameObject ModeratePanel { get { return moderatePanel; } }

    public GameObject HardPanel { get { return hardPanel; } }

    void Awake()
    {
        for (int i = 0; i < options.Count; i++)
        {
            // The copy gives each lambda its own button; capturing the loop variable would make
            // every listener share the same i.
            Button localBtn = options[i];
            localBtn.onClick.AddListener(() => OnClick(localBtn));
        }

        for (int i = 0; i < uiButtons.Count; i++)
        {
            Button localBtn = uiButtons[i];
            localBtn.onClick.AddListener(() => OnClick(localBtn));
        }
    }

    public void SetQuestion(Question question)
    {
        this.question = question;
        questionText.text = question.questionInfo;
        // Shuffles a copy, so the asset's options keep their order.
        List<string> ansOptions = ShuffleList.ShuffleListItems<string>(question.options);
        // Loops over buttons, not options: extra options are dropped, and too few throw an index
        // error that SelectQuestion catches.
        for (int i = 0; i < options.Count; i++)
        {
            options[i].GetComponentInChildren<Text>().text = ansOptions[i];
            options[i].name = ansOptions[i];
            options[i].image.color = normalCol;
        }
        answered = false;
    }

    public void OnClick(Button btn)
    {

        // A click answers only while a question is live and unanswered, so clicks during Next or a
        // second click change nothing.
        if (quizManager.GameStatus == GameStatus.Playing)
        {
            if (!answered)
            {
                answered = true;
                if (quizManager.Answer(btn.name))
                {
                    btn.image.color = correctCol;
                }
                else
                {
                btn.image.color = wrongCol;
                }
            }
        }
        

        // Runs for every click, after any answer handling; the name picks the quizData index, and
        // other names fall through doing nothing.
        switch(btn.name)
        {
                case "English":
                    quizManager.StartGame(0);
                    mainMenuPanel.SetActive(false);
                    gameMenuPanel.SetActive(true);
                    break;
                case "Filipino":
                    quizManager.StartGame(1);
                    mainMenuPanel.SetActive(false);
                    gameMenuPanel.SetActive(true);
                    break;
                case "Geography":
                    quizManager.StartGame(2);
                    mainMenuPanel.SetActive(false);
                    gameMenuPanel.SetActive(true);
                    break;
                case "History":
                    quizManager.StartGame(3);
                    mainMenuPanel.SetActive(false);
                    gameMenuPanel.SetActive(true);
                    break;
                case "Math":
                    quizManager.StartGame(4);
                    mainMenuPanel.SetActive(false);
                    gameMenuPanel.SetActive(true);
                    break;
                case "Science":
                    quizManager.StartGame(5);
                    mainMenuPanel.SetActive(false);
                    gameMenuPanel.SetActive(true);
                    break;
                case "Random":
                    quizManager.StartGame(6);
                    mainMenuPanel.SetActive(false);
                    gameMenuPanel.SetActive(true);
                    break;
        }
    }

    /// <summary>
    /// Brings back the category picker and hides the attack controls.
    /// </summary>
    public void Attack()
    {
        categoriesHolderButton.SetActive(true);
        categoriesTextImage.SetActive(true);
        attackHolder.SetActive(false);
    }

    public void RetryButton()
    {
        // Reloads the scene; QuizManager's static score and health carry over unless a game over
        // reset them.
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }
}
