/*
 * Reads the quiz categories from questions.json beside the executable, registers the title,
 * main-menu and game scene builders with the engine, then runs the player loop on console lines.
 * Each builder makes GameObjects directly: Label makes shown text, Panel makes hidden text, and
 * Button makes a clickable object with a child caption. Set then fills serialized fields by
 * reflection. quizData must be loaded before GameScene runs, since GameScene makes one category
 * button per entry and hands the list to QuizManager.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The start: loads the question assets and builds the three scenes as their scene files would.
/// </summary>
public static class Program
{
    /// <summary>
    /// Replaced by a new list on each Load; GameScene reads it when the game scene is built.
    /// </summary>
    public static List<QuizDataScriptable> quizData;

    public static void Main()
    {
        Load();
        Engine.Run(Console.In);
    }

    public static void Load()
    {
        string json = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "questions.json"));
        // IncludeFields makes the serializer fill public fields as well as properties; without it,
        // fields would keep their defaults.
        quizData = JsonSerializer.Deserialize<List<QuizDataScriptable>>(json, new JsonSerializerOptions { IncludeFields = true });
        // The order sets each scene's build index (title 0, menu 1, game 2), and Start loads index
        // 0 at once.
        Engine.Start(("TitleScene", TitleScene), ("MainMenuScene", MainMenuScene), ("GameScene", GameScene));
    }

    static void TitleScene()
    {
        Label("Press any key").gameObject.AddComponent<ButtonEvents>();
        Music();
    }

    static void Music()
    {
        GameObject music = Label("Music").gameObject;
        // Music is built again in MainMenuScene, so a copy kept across the load would meet a new
        // one there; FindGameObjectsWithTag matches on this tag.
        music.tag = "GameMusic";
        music.AddComponent<DoNotDestroy>();
    }

    static void MainMenuScene()
    {
        Music();
        MainMenuScript menu = new GameObject("MainMenu").AddComponent<MainMenuScript>();
        // Menu buttons have no parent, so they always show; each Back below is a child of a hidden
        // panel and appears only while that panel is active.
        Button(null, "Play", menu.PlayButton);
        Button(null, "How to Play", menu.HowToPlay);
        Button(null, "Credits", menu.Credits);
        Button(null, "Quit", menu.QuitinGameScene);
        menu.howToPlay = Panel("Pick a category, then answer in time to hit the enemy.");
        Button(menu.howToPlay, "Back", menu.Back);
        menu.credits = Panel("A quiz battle game.");
        Button(menu.credits, "Back", menu.Back);
    }

    static void GameScene()
    {
        GameObject quiz = new GameObject("Quiz");
        QuizManager manager = quiz.AddComponent<QuizManager>();
        QuizUI ui = quiz.AddComponent<QuizUI>();
        MainMenuScript menu = quiz.AddComponent<MainMenuScript>();
        GameObject easy = Panel("Normal"), moderate = Panel("Medium"), hard = Panel("Hard");
        Text timer = Label("Time : 00:10"), score = Label("Score");
        ui.animatorCharacter = new GameObject("Character").AddComponent<Animator>();
        // Each health label is a child created right after its animator's object, so on screen it
        // sits on the line after that animator's.
        Text healthPlayer = Label("Health", ui.animatorCharacter.gameObject);
        ui.animatorEnemy = new GameObject("Enemy").AddComponent<Animator>();
        Text healthEnemy = Label("Health", ui.animatorEnemy.gameObject);

        GameObject mainMenu = Label("Battle").gameObject;
        ui.attackHolder = Label("Your turn", mainMenu).gameObject;
        Button(ui.attackHolder, "Attack", ui.Attack);
        ui.categoriesTextImage = Panel("Choose a category", mainMenu);
        ui.categoriesHolderButton = Panel("Categories", mainMenu);
        var categories = new List<Button>();
        foreach (QuizDataScriptable data in quizData)
        {
            categories.Add(Button(ui.categoriesHolderButton, data.name, null));
        }

        GameObject gameMenu = Panel("Question");
        Text question = Label("Question", gameMenu);
        var options = new List<Button>();
        for (int i = 0; i < 4; i++)
        {
            options.Add(Button(gameMenu, "Option", null));
        }

        GameObject gameOver = Panel("Game Over");
        Button(gameOver, "Retry", ui.RetryButton);
        Button(gameOver, "Home", menu.Home);
        Button(gameOver, "Quit", menu.QuitinGameScene);
        GameObject youWin = Panel("You Win");
        Button(youWin, "Next", ui.RetryButton);
        GameObject chooseAnother = Panel("Well done");
        Button(chooseAnother, "Choose another category", ui.RetryButton);

        // The tuple names must match field names of QuizManager and QuizUI exactly; Set runs last
        // so every object it hands over already exists.
        Set(manager, ("quizUI", ui), ("quizData", quizData));
        Set(ui, ("quizManager", manager), ("questionText", question), ("timerText", timer), ("scoreText", score),
            ("healthPlayerText", healthPlayer), ("healthEnemyText", healthEnemy), ("easyPanel", easy),
            ("moderatePanel", moderate), ("hardPanel", hard), ("gameOverPanel", gameOver), ("mainMenuPanel", mainMenu),
            ("gameMenuPanel", gameMenu), ("youWinPanel", youWin), ("chooseAnotherCategory", chooseAnother),
            ("options", options), ("uiButtons", categories), ("correctCol", Color.green), ("wrongCol", Color.red),
            ("normalCol", Color.white));
    }

    static Text Label(string text, GameObject parent = null)
    {
        Text label = new GameObject(text, parent).AddComponent<Text>();
        label.text = text;
        return label;
    }

    static GameObject Panel(string text, GameObject parent = null)
    {
        GameObject panel = Label(text, parent).gameObject;
        // Hiding through SetActive also hides every child, which therefore gets no Update and no
        // screen line until the panel is shown.
        panel.SetActive(false);
        return panel;
    }

    /// <summary>
    /// Named after its label. Buttons without a click get QuizUI's listeners in its Awake.
    /// </summary>
    static Button Button(GameObject parent, string label, Action click)
    {
        Button button = new GameObject(label, parent).AddComponent<Button>();
        // The caption is created after the button, so Screen meets the button first, takes this
        // Text as its caption and then leaves it out of the plain text lines.
        Label(label, button.gameObject);
        if (click != null)
        {
            button.onClick.AddListener(click);
        }
        return button;
    }

    /// <summary>
    /// Sets serialized fields by name, private ones too, as a scene file does.
    /// </summary>
    static void Set(object target, params (string field, object value)[] fields)
    {
        foreach (var (field, value) in fields)
        {
            // A name matching no field makes GetField return null and the call throw; private
            // fields declared in a base class are not found with these flags.
            target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
        }
    }
}
