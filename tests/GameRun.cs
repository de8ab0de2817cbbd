using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Starts the built example as a child process with a data folder of its own, feeds it
    /// commands and hands back what it printed; the save in the folder can be read and written.
    /// </summary>
    public sealed class GameRun
    {
        static readonly Lazy<string> s_FreshSave = new Lazy<string>(() =>
        {
            var run = new GameRun();
            run.Play("wait 1");
            return File.ReadAllText(run.SavePath);
        });

        public readonly string DataPath = Path.Combine(Path.GetTempPath(), "gametest-" + Guid.NewGuid().ToString("N"));
        public readonly Dictionary<string, string> Env = new Dictionary<string, string>();
        public string Log { get; private set; }

        public GameRun()
        {
            Directory.CreateDirectory(DataPath);
            // A closed port on this machine; a test that serves its own time sets these again.
            Env["GAME_WEBTIME_URL"] = "http://127.0.0.1:1/";
            Env["GAME_NETTIME_URL"] = "http://127.0.0.1:1/";
        }

        public string SavePath { get { return Path.Combine(DataPath, "GameData.json"); } }

        /// <summary>
        /// A run whose save is a new player's save changed by edit.
        /// </summary>
        public static GameRun WithSave(Action<JsonNode> edit)
        {
            var run = new GameRun();
            JsonNode save = JsonNode.Parse(s_FreshSave.Value);
            edit(save);
            run.WriteSave(save);
            return run;
        }

        public JsonNode ReadSave()
        {
            return JsonNode.Parse(File.ReadAllText(SavePath));
        }

        public void WriteSave(JsonNode save)
        {
            File.WriteAllText(SavePath, save.ToJsonString());
        }

        /// <summary>
        /// Starts the game; commands go to it one by one through the session.
        /// </summary>
        public Session Start()
        {
            var info = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Example.dll"))
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };
            info.Environment["GAME_DATA_PATH"] = DataPath;
            foreach (KeyValuePair<string, string> pair in Env)
            {
                info.Environment[pair.Key] = pair.Value;
            }
            return new Session(this, Process.Start(info));
        }

        /// <summary>
        /// Runs the commands, then quit; answers each screen the game printed.
        /// </summary>
        public List<string> Play(params string[] commands)
        {
            var screens = new List<string>();
            using (Session session = Start())
            {
                foreach (string command in commands)
                {
                    if (command.StartsWith("screen"))
                    {
                        screens.Add(session.Screen(command));
                    }
                    else
                    {
                        session.Send(command);
                    }
                }
            }
            return screens;
        }

        public sealed class Session : IDisposable
        {
            readonly GameRun m_Run;
            readonly Process m_Process;
            readonly System.Threading.Thread m_ErrorReader;
            string m_Error;

            /// <summary>
            /// The log is drained on a thread of its own, so a full pipe never stops the game.
            /// </summary>
            internal Session(GameRun run, Process process)
            {
                m_Run = run;
                m_Process = process;
                m_ErrorReader = new System.Threading.Thread(() => m_Error = process.StandardError.ReadToEnd());
                m_ErrorReader.Start();
            }

            public void Send(string command)
            {
                m_Process.StandardInput.WriteLine(command);
            }

            /// <summary>
            /// Sends a screen command and waits for what it prints.
            /// </summary>
            public string Screen(string command = "screen")
            {
                Send(command);
                m_Process.StandardInput.Flush();
                var lines = new List<string>();
                string line;
                while ((line = m_Process.StandardOutput.ReadLine()) != null && line != "--")
                {
                    lines.Add(line);
                }
                return string.Join("\n", lines);
            }

            public void Dispose()
            {
                try
                {
                    Send("quit");
                    m_Process.StandardInput.Close();
                }
                catch (IOException)
                {
                    // The game has quit on its own (the back key).
                }
                m_Process.StandardOutput.ReadToEnd();
                if (!m_Process.WaitForExit(300000))
                {
                    m_Process.Kill();
                    throw new TimeoutException("The game did not quit.");
                }
                m_ErrorReader.Join();
                m_Run.Log = m_Error;
                Assert.DoesNotContain("Exception:", m_Run.Log);
            }
        }

        public static string Line(string screen, string pathTail)
        {
            return screen.Split('\n').FirstOrDefault(l => l.Contains(pathTail));
        }

        public static string Text(string screen, string pathTail)
        {
            string line = screen.Split('\n').FirstOrDefault(l => l.Contains(pathTail + ": \""));
            return line == null ? null : line.Substring(line.IndexOf(": \"") + 3).TrimEnd('"');
        }

        public static JsonNode Booth(JsonNode save, int id)
        {
            return save["m_Seven_BoothData"]["Seven_DataList"].AsArray().First(b => (int)b["id"] == id);
        }

        public static string Coin(JsonNode save, int id)
        {
            return (string)save["m_CoinData"]["AllTypeCoinDataList"].AsArray().First(c => (int)c["id"] == id)["Count"];
        }

        public static void SetCoin(JsonNode save, int id, long count)
        {
            save["m_CoinData"]["AllTypeCoinDataList"].AsArray().First(c => (int)c["id"] == id)["Count"] = count.ToString();
        }

        public static void FinishGuides(JsonNode save, params int[] ids)
        {
            foreach (JsonNode guide in save["m_MyGuideData"]["AllMyGuideBaseDataList"].AsArray())
            {
                if (ids.Contains((int)guide["id"]))
                {
                    guide["isFinish"] = true;
                }
            }
        }

        public static void FinishAllGuides(JsonNode save)
        {
            FinishGuides(save, Enumerable.Range(0, 15).ToArray());
        }
    }
}
