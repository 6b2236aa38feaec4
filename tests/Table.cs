using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test plays on a fresh scene built by the start's scene builder, on simulated time.</summary>
public abstract class Table : IDisposable
{
    static PhotonServer server;
    protected TableScene scene;

    protected Table()
    {
        if (server == null)
        {
            server = new PhotonServer();
            server.Start("127.0.0.1:0");
            Environment.SetEnvironmentVariable("PHOTON_SERVER", "127.0.0.1:" + server.Port);
        }
        string database = Path.Combine(Path.GetTempPath(), "teenpatti-test-" + Guid.NewGuid() + ".json");
        Environment.SetEnvironmentVariable("FIREBASE_DATABASE", database);
    }

    protected void Start(string user = "alice", bool isPrivate = false, int boot = 100, int seed = 1)
    {
        Engine.Reset();
        UnityEngine.Random.InitState(seed);
        scene = TableScene.Build(user, isPrivate, boot);
        Engine.Start();
        Run(0.1f);
    }

    protected static void Run(float seconds, float dt = 0.05f)
    {
        for (float time = 0; time < seconds; time += dt) Engine.Step(dt);
    }

    /// <summary>Runs frames until the condition holds; false when it has not within the given game time.</summary>
    protected static bool RunUntil(Func<bool> condition, float seconds = 60, float dt = 0.05f)
    {
        for (float time = 0; time < seconds; time += dt)
        {
            if (condition()) return true;
            Engine.Step(dt);
        }
        return condition();
    }

    protected string Do(string command)
    {
        string reply = scene.Do(command);
        Run(0.1f);
        return reply;
    }

    protected static string Screen { get { return Engine.Render(); } }

    protected static Player Seat(int index) { return PlayersManager.Instance.allPlayers[index]; }

    /// <summary>Gives a player a hand such as "9S 9H 5C" (J Q K A for 11 to 14), sorted as the deal sorts it.</summary>
    protected static void Give(int player, string hand)
    {
        string[] cards = hand.Split(' ');
        for (int i = 0; i < 3; i++)
        {
            string rank = cards[i].Substring(0, cards[i].Length - 1);
            int weight = "JQKA".IndexOf(rank) >= 0 ? 11 + "JQKA".IndexOf(rank) : int.Parse(rank);
            Seat(player).SetCardInHand(i, CardsManager.Instance.allCards.First(c => c.card_weight == weight && c.card_type[0] == cards[i][cards[i].Length - 1]));
        }
        Seat(player).SortCardsInAscendingOrder();
    }

    /// <summary>Takes a seat at a public table and runs until two bots have sat down and the first turn has begun.</summary>
    protected void SitWithBots(int seat = 3)
    {
        Do("join");
        Do("seat " + seat);
        Assert.True(RunUntil(() => GameManager.Instance.image_turnCountdowns.Any(c => c.gameObject.activeInHierarchy)));
    }

    protected static bool MyTurn() { return MyManager.Instance.isMyTurn() && UIManager.Instance.GameView.GameControlsView.gameObject.activeInHierarchy; }

    /// <summary>Sees and plays chaal on each of my turns, round after round, until ready() holds on my turn.</summary>
    protected bool PlayUntil(Func<bool> ready)
    {
        for (int turns = 0; turns < 60; turns++)
        {
            if (!RunUntil(MyTurn, 120)) return false;
            if (ready()) return true;
            if (Seat(MyManager.Instance.turnIndex).isBlind) Do("see");
            Do("chaal");
        }
        return false;
    }

    /// <summary>Runs frames at the pace of real time (another player's process shares the table) until the condition holds.</summary>
    protected static bool RunRealTime(Func<bool> condition, float seconds = 60)
    {
        Stopwatch clock = Stopwatch.StartNew();
        double last = 0;
        while (clock.Elapsed.TotalSeconds < seconds)
        {
            if (condition()) return true;
            PhotonNetwork.WaitForIncoming(20);
            double now = clock.Elapsed.TotalSeconds;
            Engine.Step((float)(now - last));
            last = now;
        }
        return condition();
    }

    /// <summary>A second player: the start run as its own process, driven by typed commands.</summary>
    protected sealed class OtherPlayer : IDisposable
    {
        readonly Process process;
        readonly StringWriter output = new StringWriter();

        public OtherPlayer(string arguments)
        {
            ProcessStartInfo start = new ProcessStartInfo("dotnet", typeof(TableScene).Assembly.Location + " " + arguments) { RedirectStandardInput = true, RedirectStandardOutput = true };
            process = Process.Start(start);
            process.OutputDataReceived += (sender, line) => { lock (output) output.WriteLine(line.Data); };
            process.BeginOutputReadLine();
        }

        public void Send(string command)
        {
            lock (output) output.GetStringBuilder().Clear();
            process.StandardInput.WriteLine(command);
        }

        public string Output { get { lock (output) return output.ToString(); } }

        public bool Saw(string text)
        {
            lock (output) return output.ToString().Contains(text);
        }

        /// <summary>Asks for the screen, again each second, until it shows the text.</summary>
        public bool Shows(string text)
        {
            for (int tries = 0; tries < 10; tries++)
            {
                Send("look");
                if (RunRealTime(() => Saw(text), 1)) return true;
            }
            return false;
        }

        public void Kill()
        {
            process.Kill();
            process.WaitForExit();
        }

        public void Dispose()
        {
            if (!process.HasExited) Kill();
        }
    }

    public void Dispose()
    {
        if (PhotonNetwork.room != null)
        {
            PhotonNetwork.LeaveRoom(false);
            Engine.Step(0);
        }
        Assert.Equal(0, Engine.ExceptionsLogged);
    }
}
