using UnityEngine;

namespace Player
{
    // The debug tools' scenes: the console that ShowConsoleButton opens, and the test scenes that were
    // opened by hand in the editor. FPSDisplayScript's label at x 300 sits just right of the demo's buttons.
    internal static class DebugScenes
    {
        public const string Console = "DebugConsole";
        public const string TestRemote = "TestRemote";
        public const string DynamoDBConsole = "DynamoDBConsole";
        public const string RunesQuestDemo = "RunesQuestDemo";

        public static void Register()
        {
            EngineLoop.RegisterScene(Console, () => Scenes.Place<DebugConsole>("DebugConsole"));
            EngineLoop.RegisterScene(TestRemote, () => Scenes.Place<TestRemoteScene>("TestRemoteScene"));
            EngineLoop.RegisterScene(DynamoDBConsole, () => Scenes.Place<DynamoDBGameConsole>("DynamoDBGameConsole"));
            EngineLoop.RegisterScene(RunesQuestDemo, () =>
            {
                Scenes.Place<RunesQuestDynamoDBDemo>("RunesQuestDynamoDBDemo");
                Scenes.Place<FPSDisplayScript>("FPSDisplay");
            });
        }
    }
}
