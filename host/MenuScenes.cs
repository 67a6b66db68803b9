using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

/// <summary>The MainMenu, Intro and Final scenes, built as Unity would load them.</summary>
internal static class MenuScenes
{
    public static void MainMenu()
    {
        GameObject camera = Build.Obj("Main Camera", null, 0f, 1f, -5f);
        camera.AddComponent<Camera>();

        GameObject uiAudio = Build.Obj("UIAudio");
        Build.Add<UIAudioManager>(uiAudio, ("hoverClip", GameAssets.Clip("ui_hover", 0.1f)), ("clickClip", GameAssets.Clip("ui_click", 0.2f)));

        Transform canvas = Canvas("Canvas");
        Build.Text("Title", canvas, "Подземелье карт", 0f, 300f);

        Button newGame = Build.Button("NewGame", canvas, "Новая игра", 0f, 100f);
        Build.Add<NewGameButton>(newGame.gameObject);
        Button resume = Build.Button("Continue", canvas, "Продолжить", 0f, 40f);
        Build.Add<ContinueButton>(resume.gameObject);
        Button settings = Build.Button("Settings", canvas, "Настройки", 0f, -20f);
        Build.Add<UIOutline>(settings.gameObject);

        RectTransform panel = Build.Ui("SettingsPanel", canvas, 400f, 0f, 400f, 300f);
        Build.Text("MasterLabel", panel, "Общая громкость", 0f, 60f);
        Slider master = Build.Slider("MasterVolume", panel, 0f, 30f);
        Build.Text("MusicLabel", panel, "Музыка", 0f, -30f);
        Slider music = Build.Slider("MusicVolume", panel, 0f, -60f);
        Build.Add<SettingsMenu>(panel.gameObject, ("masterVolumeSlider", master), ("musicVolumeSlider", music), ("mixer", GameAssets.Mixer));
        panel.gameObject.SetActive(false);

        Build.Add<SettingsButton>(settings.gameObject, ("settingsPanel", panel.gameObject));
        foreach (Button button in new[] { newGame, resume, settings })
            button.gameObject.AddComponent<UIAudioTrigger>();

        GameObject hero = Build.Obj("Hero", null, 0f, 1f, 0f);
        Build.Box(hero, new Vector3(1f, 2f, 1f));
        Animator heroAnimator = Build.Add<Animator>(hero, ("runtimeAnimatorController", GameAssets.Hero));
        Build.Add<HeroEasterEgg>(hero, ("animator", heroAnimator));
    }

    public static void Intro() => Video(GameAssets.IntroVideo, null);

    public static void Final() => Video(GameAssets.FinalVideo, "MainMenu");

    private static void Video(VideoClip clip, string nextScene)
    {
        Build.Obj("Main Camera").AddComponent<Camera>();
        GameObject video = Build.Obj("Video");
        Build.Add<VideoPlayer>(video, ("clip", clip));
        Build.Add<Intro>(video, ("nextSceneName", nextScene));
    }

    /// <summary>A screen-space canvas of Screen.width x Screen.height, centred on the screen.</summary>
    public static Transform Canvas(string name)
    {
        RectTransform canvas = Build.Ui(name, null, Screen.width / 2f, Screen.height / 2f, Screen.width, Screen.height);
        canvas.gameObject.AddComponent<Canvas>();
        return canvas;
    }
}
