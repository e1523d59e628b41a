/*
 * Drives the real scenes through Program.Load and Engine.Frame and checks the text that
 * Engine.Screen prints. Buttons are found by caption and clicked by their shown number. Clicks
 * pass zero seconds, so only Wait moves the timers and fires due invokes. Engine state is static
 * and shared, so parallel tests are turned off for the assembly, and each test rebuilds the scenes
 * before it plays.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Plays the start's scenes on the engine stand-in a frame at a time and reads its screen.
/// Score and health carry over, so each test first plays them to a known state.
/// </summary>
public class GameTests
{
    static string[] Lines() { return Engine.Screen().Split('\n'); }

    /// <summary>
    /// Matches Screen's button format, e.g. "[3] Play (white)" for Play; null when no shown button
    /// has that caption.
    /// </summary>
    static string Button(string label) { return Lines().FirstOrDefault(l => l.Contains("] " + label + " (")); }

    /// <summary>
    /// Takes the text between "[" and "]" and sends it as a zero-second frame's input, so "[3] Play
    /// (white)" sends "3"; a missing button throws.
    /// </summary>
    static void Click(string label) { Engine.Frame(0, Button(label).Split(']')[0].Substring(1)); }

    static void Wait(float seconds) { Engine.Frame(seconds, null); }

    /// <summary>
    /// Substring(7) drops the 7 characters of "Score: ".
    /// </summary>
    static int Score() { return int.Parse(Lines().First(l => l.StartsWith("Score: ")).Substring(7)); }

    /// <summary>
    /// The health label's line comes right after its animator's line, e.g. "Enemy: Attack" and then
    /// "Health: 90"; Substring(8) drops "Health: ".
    /// </summary>
    static int Health(string who) { return int.Parse(Lines().SkipWhile(l => !l.StartsWith(who)).ElementAt(1).Substring(8)); }

    /// <summary>
    /// Single throws unless exactly one known question text is on screen.
    /// </summary>
    static Question Shown() { return Program.quizData.SelectMany(d => d.questions).Single(q => Lines().Contains(q.questionInfo)); }

    static string Answer(bool right)
    {
        Question question = Shown();
        string option = right ? question.correctAns : question.options.First(o => o != question.correctAns);
        Click(option);
        return option;
    }

    static void Play()
    {
        Program.Load();
        // An empty line still sets Input.anyKey, and it parses to 0, which clicks no button; this
        // moves the title on to the menu.
        Engine.Frame(0, "");
        Click("Play");
    }

    /// <summary>
    /// A time-out puts score and health back to their start; Retry reloads the game scene.
    /// </summary>
    static void Reset()
    {
        Play();
        Fight();
        // Eleven seconds outrun the ten-second question timer and end the game.
        Wait(11);
        Click("Retry");
    }

    static void Fight()
    {
        Click("Attack");
        Click("Math");
    }

    static void NewRound()
    {
        Reset();
        Fight();
    }

    static void AssertStart()
    {
        Assert.Equal(0, Score());
        Assert.Equal(100, Health("Character"));
        Assert.Equal(100, Health("Enemy"));
    }

    [Fact]
    public void AnyKeyOnTheTitleOpensTheMenuKeepingOneMusic()
    {
        Program.Load();
        Assert.Contains("Press any key", Lines());
        Engine.Frame(0, "x");
        Assert.NotNull(Button("Play"));
        Assert.Single(Lines(), "Music");
    }

    [Fact]
    public void MenuPanelsOpenAndCloseAndQuitEndsTheRun()
    {
        Program.Load();
        Engine.Frame(0, "");
        Click("How to Play");
        Click("Credits");
        // Both panels are open at once, so two Back buttons show.
        Assert.Equal(2, Lines().Count(l => l.EndsWith("] Back (white)")));
        Click("Back");
        Assert.Null(Button("Back"));
        Click("Quit");
        Assert.True(Engine.quit);
    }

    [Fact]
    public void PlayOpensTheGameAndEachCategoryAsksItsOwnQuestions()
    {
        foreach (string category in new[] { "English", "Filipino", "Geography", "History", "Math", "Science", "Random" })
        {
            Reset();
            Assert.Contains("Normal", Lines());
            AssertStart();
            Assert.Null(Button(category));
            Click("Attack");
            Click(category);
            Assert.Contains(Shown(), Program.quizData.Single(d => d.name == category).questions);
            Assert.All(Shown().options, o => Assert.NotNull(Button(o)));
            Wait(2.6f);
            // 10 s less 2.6 s leaves 7.4 s, which the timer shows as 00:07.
            Assert.Contains("Time : 00:07", Lines());
        }
    }

    [Fact]
    public void RightAnswerTurnsGreenScoresAndHitsTheEnemyThenTheNextQuestionComes()
    {
        NewRound();
        Question question = Shown();
        Assert.EndsWith("(green)", Button(Answer(true)));
        Assert.InRange(Score(), 10, 29);
        Assert.Equal(100 - Score(), Health("Enemy"));
        Assert.Contains("Character: Attack", Lines());
        // The next question waits for an invoke: it is still shown at 0.3 s and gone by 0.5 s.
        Wait(0.3f);
        Assert.Contains(question.questionInfo, Lines());
        Wait(0.2f);
        Assert.DoesNotContain(question.questionInfo, Lines());
    }

    [Fact]
    public void WrongAnswerTurnsRedAndHitsThePlayerAndASecondClickDoesNothing()
    {
        NewRound();
        Assert.EndsWith("(red)", Button(Answer(false)));
        Assert.Contains("Enemy: Attack", Lines());
        int health = Health("Character");
        Assert.InRange(100 - health, 10, 14);
        Answer(true);
        Assert.Equal(health, Health("Character"));
        Assert.Equal(0, Score());
    }

    [Fact]
    public void ThreeRightAnswersOfferAnotherCategoryKeepingScoreAndHealth()
    {
        NewRound();
        for (int i = 0; i < 3; i++)
        {
            Answer(true);
            Wait(0.5f);
        }
        int score = Score(), enemy = Health("Enemy");
        Click("Choose another category");
        Assert.Equal(score, Score());
        Assert.Equal(enemy, Health("Enemy"));
    }

    [Fact]
    public void ThePlayerOrTheTimerAtZeroEndsTheGameAndResetsIt()
    {
        NewRound();
        // At 10 to 14 health per wrong answer, ten answers are enough to take 100 health to 0.
        for (int i = 0; i < 10 && Button("Retry") == null; i++)
        {
            Answer(false);
            Wait(0.5f);
        }
        Assert.Equal(0, Health("Character"));
        Click("Retry");
        AssertStart();

        Fight();
        Answer(true);
        // Home appears only once more than 10 s have passed: 9.9 s is not enough, but 10.1 s is.
        Wait(9.9f);
        Assert.Null(Button("Home"));
        Wait(0.2f);
        Click("Home");
        Click("Play");
        AssertStart();
    }

    [Fact]
    public void TheScoreSetsTheDifficultyAndHardHitsHarder()
    {
        Reset();
        FieldInfo scoreCount = typeof(QuizManager).GetField("scoreCount", BindingFlags.Static | BindingFlags.NonPublic);
        foreach (var (score, panel) in new[] { (99, "Normal"), (100, "Medium"), (300, "Medium"), (301, "Hard") })
        {
            // Writes QuizManager's private static score, which survives Load, then reloads so the
            // game scene picks its panel: below 100 gives Normal, 100 to 300 gives Medium, and
            // above 300 gives Hard.
            scoreCount.SetValue(null, score);
            Play();
            Assert.Equal(panel, Lines().Single(l => l is "Normal" or "Medium" or "Hard"));
        }
        Fight();
        Answer(true);
        // Starting from 301, Score() - 301 is this answer's points, and on Hard the enemy loses 10
        // more: 15 points take 25 health.
        Assert.Equal(Score() - 301 + 10, 100 - Health("Enemy"));
    }

    /// <summary>
    /// A won game leaves the player 200 health, enough to run a category out of questions.
    /// </summary>
    [Fact]
    public void TheEnemyAtZeroShowsYouWinAndACategoryOutOfQuestionsOffersAnother()
    {
        NewRound();
        for (int i = 0; i < 20 && Button("Next") == null; i++)
        {
            if (Button("Choose another category") != null)
            {
                Click("Choose another category");
                Fight();
            }
            Answer(true);
            Wait(0.5f);
        }
        Assert.Equal(0, Health("Enemy"));
        Click("Next");
        Assert.Equal(200, Health("Character"));

        Fight();
        for (int i = 0; i < 10; i++)
        {
            Answer(false);
            Wait(0.5f);
        }
        Assert.NotNull(Button("Choose another category"));
    }

    [Fact]
    public void ShuffleKeepsEveryItemAndTheInputsOrder()
    {
        var input = Enumerable.Range(0, 20).ToList();
        var shuffled = ShuffleList.ShuffleListItems(input);
        // The input keeps its order, and the result holds the same 20 items.
        Assert.Equal(Enumerable.Range(0, 20), input);
        Assert.Equal(input, shuffled.OrderBy(i => i));
    }
}
