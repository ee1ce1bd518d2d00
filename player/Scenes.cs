using System;
using UnityEngine;

namespace Player
{
    // The scenes of the game, as the Unity project placed them: one builder a scene, with the
    // objects and Inspector values that the scripts expect to find there.
    internal static class Scenes
    {
        public const string Bootstrap = "Bootstrap";
        public const string Gui = "GUI";
        public const string GameField = "GameField";

        // limitedGame and loadsTimes are SceneLoader's run limit, off by default as in its code;
        // demoUnlock is ShowConsoleButton's AutoDemoGameUnlock, off as placed.
        public static void Register(bool limitedGame = false, int loadsTimes = -1, bool demoUnlock = false)
        {
            EngineLoop.RegisterScene(Bootstrap, () => BuildBootstrap(limitedGame, loadsTimes, demoUnlock));
            EngineLoop.RegisterScene(Gui, GuiScene.Build);
            EngineLoop.RegisterScene(GameField, GameFieldScene.Build);
            DebugScenes.Register();
        }

        private static void BuildBootstrap(bool limitedGame, int loadsTimes, bool demoUnlock)
        {
            Place<SceneLoader>("SceneLoader", c =>
            {
                c.SceneName = Gui;
                c.LimitedGame = limitedGame;
                c.LoadsTimes = loadsTimes;
            });
            Place<GameDynamoDBProvider>("GameDynamoDBProvider");
            Place<InAppManager>("InAppManager");
            Place<FBBridge>("FBBridge", c => c.Requirements = new[] { "public_profile", "user_friends" });
            Place<SocialRemoteService>("SocialRemoteService");
            Place<PlayerLifesUpdater>("PlayerLifesUpdater");
            Place<ShowConsoleButton>("ShowConsoleButton", c =>
            {
                c.JustInDebugMode = true;
                c.AutoDemoGameUnlock = demoUnlock;
            });
            Place<UnityAdInitializer>("UnityAdInitializer", c => c.AndroidAppId = "local");
            Place<RemoteService>("RemoteService");
            Place<LevelsUpdateService>("LevelsUpdateService", c =>
            {
                c.LevelsBundleUrl = ServerStart.Url + ServerStart.LevelsBundle;
                c.Version = 1;
            });
            Place<LogExceptionsToServer>("LogExceptionsToServer");
        }

        // GUIStarter, placed alike in the GUI and GameField scenes; GAME_START_WINDOW may name WindowMap or WindowCredits.
        internal static void PlaceGuiStarter()
        {
            Place<GUIStarter>("GUIStarter", c =>
            {
                c.StartScene = Gui;
                c.GameScene = GameField;
                c.StartWindow = Environment.GetEnvironmentVariable("GAME_START_WINDOW") ?? "WindowMain";
                c.GameWindow = "WindowGame";
            });
        }

        // A scene object with its Inspector values; the engine sends Awake once the builder is done.
        internal static T Place<T>(string name, Action<T> setup = null) where T : Component
        {
            var component = new GameObject(name).AddComponent<T>();
            if (setup != null)
                setup(component);
            return component;
        }
    }
}
