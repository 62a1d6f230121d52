/*
 * Drives one real Game1 from xUnit tests. The test thread calls Run, which starts the game once on
 * a background thread. Run then blocks while the Driver component steps the script inside the
 * game's Update, one yield per frame, until the script ends, throws or times out. Show resets the
 * machines and shared statics, ScriptedRandom fixes the reel stops, and Pad presses buttons
 * through an SDL virtual controller. Tests run one at a time because they all share the game, its
 * tickets and its statics.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Xna.Framework;
using Xunit;
using Xunit.Abstractions;

[assembly: CollectionBehavior(DisableTestParallelization = true)]
[assembly: TestCollectionOrderer("BrideBex.Tests.CollectionsByName", "DALVORIX_Slots_1.Tests")]

namespace BrideBex.Tests
{
    /// <summary>Runs the collections in the order of their names: the start first, Back (which ends the game) last.</summary>
    public class CollectionsByName : ITestCollectionOrderer
    {
        public IEnumerable<ITestCollection> OrderTestCollections(IEnumerable<ITestCollection> Collections)
        {
            // Ordinal comparison uses character codes, so "2 Machines" sorts before "9 Exit", but
            // a name such as "10 X" would sort before both.
            return Collections.OrderBy(C => C.DisplayName, StringComparer.Ordinal);
        }
    }

    /// <summary>
    /// The one running Game1 of the test process, created and run as Program.Main does, on its own thread,
    /// with its save file under a temporary data folder. Scripts run inside the game's frames: each
    /// `yield return null` waits a frame, and a yielded IEnumerable runs as a nested script.
    /// </summary>
    static class GameHost
    {
        public const int SavedTickets = 777;
        public static string SaveFile;
        public static Game1 Game;
        public static Thread GameThread;
        public static double SplashSeconds;
        static readonly Driver TheDriver = new Driver();

        /// <summary>Starts the game once, and passes its splash.</summary>
        public static void Start()
        {
            // Only the first caller starts the game; later callers find Game already set.
            lock (TheDriver)
            {
                if (Game == null)
                {
                    StartGame();
                }
            }
        }

        static void StartGame()
        {
            // Uses a fresh, uniquely named data folder for each test process. On Linux, .NET takes
            // LocalApplicationData from XDG_DATA_HOME, so the container below is created inside
            // that folder.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(Path.GetTempPath(), "dalvorix-tests-" + Guid.NewGuid()));
            string Container = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "SavedGames", "DALVORIX_Slots_1");
            Directory.CreateDirectory(Container);
            SaveFile = Path.Combine(Container, "DALVORIX_Slots_1");
            File.WriteAllText(SaveFile, "<?xml version=\"1.0\"?><cPlayerSavedData><Tickets>" + SavedTickets + "</Tickets></cPlayerSavedData>");

            Stopwatch Clock = new Stopwatch();
            ManualResetEventSlim Ready = new ManualResetEventSlim();
            GameThread = new Thread(() =>
            {
                using (Game1 game = new Game1())
                {
                    // Without a fixed time step or vertical sync, frames run as fast as possible,
                    // so waits counted in frames stay short.
                    game.IsFixedTimeStep = false;
                    // This must follow the Game1 constructor, which is where Game1.graphics is
                    // assigned.
                    Game1.graphics.SynchronizeWithVerticalRetrace = false;
                    game.Components.Add(TheDriver);
                    // Set before Ready is signalled, so the test thread can use Game as soon as
                    // Wait returns.
                    Game = game;
                    Ready.Set();
                    Clock.Start();
                    game.Run();
                }
            });
            GameThread.IsBackground = true;
            GameThread.Start();
            Ready.Wait();

            // The splash: A is tapped until it takes it, which it does once its cue has ended.
            RunScript(Until(() => !Game.Splash.Visible, Pad.A), 120);
            // Wall time from just before Run to the end of the splash, so it includes the game's
            // start-up.
            SplashSeconds = Clock.Elapsed.TotalSeconds;
        }

        public static void Run(IEnumerable Script, int Seconds = 60)
        {
            Start();
            RunScript(Script, Seconds);
        }

        static void RunScript(IEnumerable Script, int Seconds)
        {
            // RunContinuationsAsynchronously keeps code waiting on Done off the game thread when
            // the Driver completes it inside its lock.
            TaskCompletionSource<bool> Done = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
            TheDriver.Start(Script, Done);
            // On timeout, the script is swapped for an empty one, which the Driver finishes on its
            // next frame, and the test fails.
            if (Task.WhenAny(Done.Task, Task.Delay(TimeSpan.FromSeconds(Seconds))).Result != Done.Task)
            {
                TheDriver.Start(new object[0], Done);
                throw new TimeoutException("the script did not finish in " + Seconds + " s");
            }
            // Rethrows on the test thread any failure raised inside the script, such as a failed
            // Assert.
            Done.Task.GetAwaiter().GetResult();
        }

        public static void Run(Action Step)
        {
            Run(Do(Step));
        }

        /// <summary>
        /// This is an iterator, so Step runs on the game thread at the Driver's first MoveNext, not
        /// when Do is called. The script ends in that same frame.
        /// </summary>
        public static IEnumerable Do(Action Step)
        {
            Step();
            yield break;
        }

        /// <summary>Waits frames until Done holds, tapping Button meanwhile if one is given.</summary>
        public static IEnumerable Until(Func<bool> Done, int Button = -1)
        {
            // Done is checked before any wait, so a condition that is already true costs no frame.
            // With a button, each wait is a whole eight-frame Tap, so Done is checked once every
            // eight frames.
            while (!Done())
            {
                yield return Button < 0 ? null : Pad.Tap(Button);
            }
        }

        public static IEnumerable Frames(int Count)
        {
            for (int i = 0; i < Count; i++)
            {
                yield return null;
            }
        }

        /// <summary>Shows one machine at rest, as the slides leave it, unlocked or in trial, with its reels to stop at Stops.</summary>
        public static cSlotGame Show(int Index, Game1.GameTypes Type, bool Trial, int Bet, params int[] Stops)
        {
            for (int i = 0; i < Game.Machines.Length; i++)
            {
                Game.Machines[i].ReelSpinning1 = Game.Machines[i].ReelSpinning2 = Game.Machines[i].ReelSpinning3 = false;
                Game.Machines[i].RespinTimer = 0;
                Game.Machines[i].Visible = i == Index;
                Game.Machines[i].ScreenPosition.X = 0;
            }
            cSlotGame.CanSpin = true;
            cSlotGame.WinCoins = 0;
            Game.CurrentMachine = Index;
            Game1.CurrentGame = Type;
            Microsoft.Xna.Framework.GamerServices.Guide.SimulateTrialMode = Trial;
            cSlotGame.Bet = Bet;
            Game.Machines[Index].RandomReelPosition = new ScriptedRandom(Stops);
            return Game.Machines[Index];
        }

        class Driver : GameComponent
        {
            /// <summary>
            /// A stack, so a yielded IEnumerable runs to its end before the script that yielded it
            /// resumes.
            /// </summary>
            readonly Stack<IEnumerator> Steps = new Stack<IEnumerator>();
            TaskCompletionSource<bool> Done;
            bool Attached;

            public Driver() : base(null)
            {
            }

            public void Start(IEnumerable Script, TaskCompletionSource<bool> Done)
            {
                // Start is called from the test thread while Update runs on the game thread, so
                // both take this lock. Clearing drops anything left over from an earlier script.
                lock (Steps)
                {
                    Steps.Clear();
                    Steps.Push(Script.GetEnumerator());
                    this.Done = Done;
                }
            }

            public override void Update(GameTime gameTime)
            {
                // The virtual pad is attached from the game thread on the first frame, once the
                // game is running.
                if (!Attached)
                {
                    Pad.Attach();
                    Attached = true;
                }
                lock (Steps)
                {
                    while (Steps.Count > 0)
                    {
                        IEnumerator Top = Steps.Peek();
                        try
                        {
                            // A finished enumerator is popped, and its parent continues in the
                            // same frame. When the stack empties, the whole script is done.
                            if (!Top.MoveNext())
                            {
                                Steps.Pop();
                                if (Steps.Count == 0)
                                {
                                    Done.TrySetResult(true);
                                }
                                continue;
                            }
                        }
                        catch (Exception E)
                        {
                            // Any exception ends the whole script and is passed to the test thread
                            // through Done.
                            Steps.Clear();
                            Done.TrySetException(E);
                            break;
                        }
                        // A yielded IEnumerable is pushed and started at once; anything else,
                        // including null, ends this frame's work. For example, Until(..., Pad.A)
                        // yields Tap(A), which presses A and yields null, so the game's next frame
                        // can see A down.
                        if (Top.Current is IEnumerable Nested)
                        {
                            Steps.Push(Nested.GetEnumerator());
                            continue;
                        }
                        break;
                    }
                }
            }
        }
    }

    /// <summary>The reels' random numbers: the stops given, in turn, and the draws that keep a wild or a seven.</summary>
    class ScriptedRandom : Random
    {
        readonly int[] Stops;
        int Count;

        public ScriptedRandom(int[] Stops)
        {
            this.Stops = Stops;
        }

        public override int Next(int MaxValue)
        {
            // Only Next(25) draws are scripted, cycling through Stops. With stops 10, 11, 11, the
            // fourth draw returns 10 again.
            if (MaxValue == 25 && Stops.Length > 0)
            {
                return Stops[Count++ % Stops.Length];
            }
            // Next(3) returns 1 and any other bound returns 0. NextDouble and the other overloads
            // are not overridden and stay random.
            return MaxValue == 3 ? 1 : 0;
        }
    }

    /// <summary>An SDL virtual game controller, which MonoGame's GamePad sees as player one.</summary>
    static class Pad
    {
        public const int A = 0, B = 1, X = 2, Y = 3, Back = 4, Start = 6, LeftShoulder = 9, RightShoulder = 10, DPadLeft = 13, DPadRight = 14;

        [StructLayout(LayoutKind.Sequential)]
        struct VirtualJoystickDesc
        {
            public ushort Version, Type, Axes, Buttons, Hats, Vendor, Product, Padding;
            public uint ButtonMask, AxisMask;
            public IntPtr Name, UserData, Update, SetPlayerIndex, Rumble, RumbleTriggers, SetLED, SendEffect;
        }

        [DllImport("libSDL2-2.0.so.0")]
        static extern int SDL_JoystickAttachVirtualEx(ref VirtualJoystickDesc Desc);

        [DllImport("libSDL2-2.0.so.0")]
        static extern IntPtr SDL_JoystickOpen(int Index);

        [DllImport("libSDL2-2.0.so.0")]
        static extern int SDL_JoystickSetVirtualButton(IntPtr Joystick, int Button, byte Value);

        static IntPtr Joystick;

        public static void Attach()
        {
            VirtualJoystickDesc Desc = new VirtualJoystickDesc { Version = 1, Type = 1, Axes = 6, Buttons = 15 };
            // SDL_JoystickAttachVirtualEx returns the new device's index, which is opened to get
            // the handle that Set uses.
            Joystick = SDL_JoystickOpen(SDL_JoystickAttachVirtualEx(ref Desc));
        }

        public static void Set(int Button, bool Down)
        {
            SDL_JoystickSetVirtualButton(Joystick, Button, (byte)(Down ? 1 : 0));
        }

        /// <summary>Presses and releases a button, a few frames each, so the game sees both.</summary>
        public static IEnumerable Tap(int Button)
        {
            // Holds the button four frames down and four up, eight in all. The game reads both the
            // press and the release, so the next Tap is again a fresh press.
            Set(Button, true);
            for (int i = 0; i < 4; i++)
            {
                yield return null;
            }
            Set(Button, false);
            for (int i = 0; i < 4; i++)
            {
                yield return null;
            }
        }
    }
}
