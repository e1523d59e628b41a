/*
 * Runs the quiz battle. StartGame copies one category's questions into a working list,
 * SelectQuestion picks one at random and shows it through QuizUI, and Answer scores the pick,
 * removes it, damages the enemy or the player, and queues the next pick 0.4 s later. Score and
 * both health values are static, so they survive scene reloads; Start reads the score to choose
 * the difficulty panel. Update runs the per-question timer only while the status is Playing. When
 * time runs out or player health reaches zero, the game-over panel shows and the statics reset;
 * when enemy health reaches zero, the win panel shows.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One asset per category; the quizData order matches QuizUI's category buttons, index 0 English
/// through 6 Random.
/// </summary>
[CreateAssetMenu(fileName = "RandomData", menuName = "RandomData", order = 1)]
public class QuizDataScriptable : ScriptableObject
{
	public List<Question> questions;
}

[System.Serializable]
public class Question
{
    public string questionInfo;
    public List<string> options;
    /// <summary>
    /// Compared by exact string equality with the clicked button's name, which QuizUI sets to the
    /// option text, so it must match one option character for character.
    /// </summary>
    public string correctAns;
    public QuestionType questionType;
}

[System.Serializable]
public enum QuestionType
{
	TEXT,
}

[System.Serializable]
public enum GameStatus
{
	Next,
	Playing
}

public enum Difficulty
{
	Normal,
	Medium,
	Hard
}

public class QuizManager : MonoBehaviour
{
    [SerializeField] private QuizUI quizUI;
    [SerializeField] private List<QuizDataScriptable> quizData;
    float currentDelay = 0f;

    List<Question> questions = new List<Question>();

    Question selectedQuestion;

    /// <summary>
    /// Seconds allowed per question; StartGame and each correct answer restore it, but a wrong
    /// answer does not.
    /// </summary>
    [SerializeField] float timeLimit = 10f;
	float currentTime, timeDelay = 10f;

    bool correctAns = false;
    bool win = false;

    /// <summary>
    /// Hard-mode bonus, added after the score has been banked, so it hurts the enemy without
    /// raising the score: a roll of 20 gives +20 score and -30 enemy health.
    /// </summary>
    int atkDamage = 10;
    /// <summary>
    /// On a win, player health becomes 100 + 100 = 200.
    /// </summary>
    int addHealth = 100;

    /// <summary>
    /// Never reset, so the three-correct category prompt fires only once per scene load.
    /// </summary>
    int correct = 0;
    bool delay;


    int questionIndex;

	/// <summary>
	/// Static, so a scene reload keeps score and health; only a game over puts them back to 0 and
	/// 100.
	/// </summary>
	static int scoreCount = 0;
    static int healthPlayer = 100;
    static int healthEnemy = 100;

    GameStatus gameStatus = GameStatus.Next;
    public GameStatus GameStatus { get { return gameStatus; } }

    Difficulty diff;

    private static bool hard = false;

    void Start()
    {
        // A score of 0–99 shows the easy panel and leaves diff at its default Normal, 100–300
        // gives Medium, and above 300 gives Hard.
        if(scoreCount <= 99)
        {
            quizUI.EasyPanel.SetActive(true);
        }

        if(scoreCount > 99 &&  scoreCount <= 300)
        {
            diff = Difficulty.Medium;
            quizUI.ModeratePanel.SetActive(true);
        }

        if(scoreCount > 300)
        {
            diff = Difficulty.Hard;
            quizUI.HardPanel.SetActive(true);
        }

        
        quizUI.ScoreText.text = "Score: " + scoreCount.ToString();
        quizUI.HealthEnemyText.text = "Health: " + healthEnemy.ToString();
        quizUI.HealthPlayerText.text = "Health: " + healthPlayer.ToString();
        questionIndex = UnityEngine.Random.Range(0, questions.Count);
    }

    /// <summary>
    /// Copies the asset's questions so that RemoveAt on the working list never empties the asset
    /// itself.
    /// </summary>
    public void StartGame(int index)
    {
        currentTime = timeLimit;
        questions = new List<Question>();
        for (int i = 0; i < quizData[index].questions.Count; i++)
        {
            questions.Add(quizData[index].questions[i]);
        }
        SelectQuestion();
        gameStatus = GameStatus.Playing;
    }

    void Update()
    {
        // Because of this check the timer freezes whenever the status is Next, so game over from
        // time-out fires once.
        if (gameStatus == GameStatus.Playing)
        {
            currentTime -= Time.deltaTime;
            SetTimer(currentTime);
        }
    }

    /// <summary>
    /// Random.Range with ints excludes the upper bound. A category out of questions offers another;
    /// on any other failure it tries again after 0.4 s.
    /// </summary>
    public void SelectQuestion()
    {
        if (questions.Count == 0)
        {
            // Only the first empty pick while Playing raises the panel; the extra queued picks
            // then see Next and just return.
            if (gameStatus == GameStatus.Playing)
            {
                gameStatus = GameStatus.Next;
                quizUI.ChooseAnotherCategory.SetActive(true);
            }
            return;
        }
        try{
            questionIndex = UnityEngine.Random.Range(0, questions.Count);
            selectedQuestion = questions[questionIndex];
            quizUI.SetQuestion(selectedQuestion);
        }
        catch(Exception) {
            // SetQuestion throws if a question has fewer options than there are answer buttons;
            // that failure lands here.
            Invoke("SelectQuestion", 0.4f);
        }
    }

    void SetTimer(float value)
    {
        // For example, 9.6 s formats as 00:09.
        TimeSpan time = TimeSpan.FromSeconds(value);
        quizUI.TimerText.text = "Time : " + time.ToString("mm':'ss");

        // Reads the field rather than the parameter; both hold the same value because Update
        // passes currentTime.
        if (currentTime <= 0)
        {
            gameStatus = GameStatus.Next; 
            quizUI.GameOverPanel.SetActive(true);
            healthEnemy = 100;
            healthPlayer = 100;
            scoreCount = 0;
        }
    }

    /// <summary>
    /// Returns whether the answer was right; QuizUI colours the clicked button from this result.
    /// </summary>
    public bool Answer(string answered)
    {
        correctAns = false;
        if (answered == selectedQuestion.correctAns)
        {
            correct = correct + 1;

            //attack
            quizUI.AnimatorCharacter.SetTrigger("Attack");

            //add random score from 10 to 29
            int score = UnityEngine.Random.Range(10, 30);

            //set true to return value
            correctAns = true;

            //add random score
            scoreCount += score;

            // Checked after scoreCount has already been updated, so the bonus reaches only enemy
            // health.
            if(diff == Difficulty.Hard)
            {
                score += atkDamage;
            }

            //score text
            quizUI.ScoreText.text = "Score: " + scoreCount.ToString();

            currentTime = timeLimit;

            //health bar of enemy
            healthEnemy = healthEnemy - score;
            quizUI.HealthEnemyText.text = "Health: " + healthEnemy.ToString();

            //dissapear the question
            questions.RemoveAt(questionIndex);

            //win condition
            if(healthEnemy <= 0)
            {
                healthEnemy = 100;
                healthPlayer = 100 + addHealth;
                gameStatus = GameStatus.Next; 
                quizUI.YouWinPanel.SetActive(true);

                quizUI.HealthEnemyText.text = "Health: 0";

                // The next enemy starts tougher: with a score of 150 its health becomes 100 + 150
                // = 250, though the label shows 0.
                healthEnemy = healthEnemy + scoreCount;

            }
            else if(correct == 3)
            {
                delay = true;
                gameStatus = GameStatus.Next;
                quizUI.ChooseAnotherCategory.SetActive(true);
            }

            if(healthEnemy <= 0)
            {
                healthEnemy = 100;
            }
        }
        else
        {
            // Integer Range excludes its upper bound, so the player takes 10–14 damage.
            int takeDamageFromEnemy = UnityEngine.Random.Range(10, 15);

            //dissapear the question
            questions.RemoveAt(questionIndex);

            //health bar of player
            healthPlayer = healthPlayer - takeDamageFromEnemy;

            //take damage
            quizUI.AnimatorEnemy.SetTrigger("Attack");
            
            
            quizUI.HealthPlayerText.text = "Health: " + healthPlayer.ToString();
            
            //lose condition
            if(healthPlayer <= 0)
            {
                // A loss resets the statics so that the next load starts at a score of 0 and full
                // health.
                win = false;
                healthEnemy = 100;
                healthPlayer = 100;
                scoreCount = 0;

                quizUI.HealthPlayerText.text = "Health: 0";
                gameStatus = GameStatus.Next; 
                quizUI.GameOverPanel.SetActive(true);
            }
        }

        // While Playing with questions left, three picks are queued for the same moment. Each
        // overwrites questionIndex and the shown question, so the last one stands and RemoveAt
        // stays consistent.
        if (gameStatus == GameStatus.Playing)
        {
            if(questions.Count > 0)
            {
                Invoke("SelectQuestion", 0.4f);
            }
            Invoke("SelectQuestion", 0.4f);
        }
        // Even after a win or a loss this still queues a pick, which shows a new question behind
        // the panel if any remain.
        Invoke("SelectQuestion", 0.4f);
        return correctAns;
    }
}

public abstract class ShuffleList
{
    /// <summary>
    /// Builds a shuffled copy by repeatedly moving a random element out of a working copy, so the
    /// caller's list keeps its order.
    /// </summary>
    public static List<E> ShuffleListItems<E>(List<E> inputList)
    {
        List<E> originalList = new List<E>();
        originalList.AddRange(inputList);

        List<E> randomList = new List<E>();

        System.Random r = new System.Random();
        int randomIndex = 0;
        while (originalList.Count > 0)
        {
            randomIndex = r.Next(0, originalList.Count);
            randomList.Add(originalList[randomIndex]);
            originalList.RemoveAt(randomIndex);
        }
        return randomList;
    }
}
