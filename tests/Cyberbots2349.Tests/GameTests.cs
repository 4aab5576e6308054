/*
 * Runs a real Game1 for each test on one dedicated worker thread and checks its behaviour by
 * reaching into its private state. Play queues one action that builds a game, runs its first
 * frame, clears its pause flag and runs the test body, then blocks the xUnit thread until the
 * action ends and rethrows any failure there. The Get, Set and Call helpers reach private fields
 * and methods by name through reflection. Update fakes key presses by filling the static list that
 * MonoGame's Keyboard class keeps. Tests run one at a time because they share that thread, that
 * key list and the list of kept games.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using System.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Cyberbots2349
{
    /// <summary>
    /// Tests of what the game does, each through a real Game1 under Xvfb.
    /// </summary>
    public class GameTests
    {
        /// <summary>
        /// Queue of actions for the worker thread, run one after another in the order they were
        /// added; work is never marked complete, so the worker waits for more forever.
        /// </summary>
        static readonly BlockingCollection<Action> work = new BlockingCollection<Action>();

        /// <summary>
        /// Never cleared, so every game built here stays reachable for the whole run and its
        /// finalizer never runs.
        /// </summary>
        static readonly List<Game1> games = new List<Game1>();

        /// <summary>
        /// IsBackground lets the test process exit even though the worker thread's loop never ends
        /// on its own.
        /// </summary>
        static GameTests()
        {
            // MonoGame binds its graphics to the thread that first used it: every game runs on this one.
            new Thread(() => { foreach (Action action in work.GetConsumingEnumerable()) action(); }) { IsBackground = true }.Start();
        }

        /// <summary>
        /// Starts a game as Program does, runs its first frame (the start screen) and then the test.
        /// </summary>
        static void Play(Action<Game1> test)
        {
            // Written on the worker thread and read only after done.Wait returns;
            // ExceptionDispatchInfo keeps the original stack trace when the exception is rethrown
            // on the caller's thread.
            ExceptionDispatchInfo failure = null;

            var done = new ManualResetEventSlim();

            // Runs on the worker thread, so the game is built, updated and tested on the same
            // thread as every earlier game.
            work.Add(() =>
            {
                try
                {
                    // Kept, not disposed: disposing or finalizing a game shuts the sound and graphics down for the whole process.
                    Game1 game = new Game1();

                    games.Add(game);

                    // The first frame runs here, so every test body starts with the start screen
                    // already run and, as StartPutsStageOneOnTheField shows, with started true.
                    game.RunOneFrame();

                    // Every test body starts from an unpaused game, whatever the first frame left
                    // in pause.
                    Set(game, "pause", false);

                    test(game);
                }
                catch (Exception e)
                {
                    // Catching here keeps the worker loop alive after a failing test; if the
                    // exception escaped the action, the thread would die and every later Play
                    // would wait forever.
                    failure = ExceptionDispatchInfo.Capture(e);
                }

                // Set after the try/catch, so the waiting caller is released whether the body
                // passed or failed.
                done.Set();
            });

            done.Wait();

            failure?.Throw();
        }

        /// <summary>
        /// GetField returns null for an unknown name, so a misspelled field fails with a
        /// NullReferenceException; for a value-type field, T must be the field's exact type or
        /// unboxing throws.
        /// </summary>
        static T Get<T>(Game1 game, string name)
        {
            return (T)typeof(Game1).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(game);
        }

        /// <summary>
        /// The value is boxed and must fit the field's type, so Set(game, "level", 5) needs an int
        /// and not a long or float.
        /// </summary>
        static void Set(Game1 game, string name, object value)
        {
            typeof(Game1).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(game, value);
        }

        /// <summary>
        /// Arguments must match the parameter types, which is why callers pass 0f and -30f to
        /// MakeLaser; an exception thrown inside the game surfaces wrapped in a
        /// TargetInvocationException.
        /// </summary>
        static void Call(Game1 game, string name, params object[] args)
        {
            typeof(Game1).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(game, args);
        }

        /// <summary>
        /// Holds the keys down for the next Update, as the keyboard would.
        /// </summary>
        static void Update(Game1 game, params Keys[] keys)
        {
            // The private static list behind MonoGame's Keyboard; filling it makes the next
            // keyboard read see exactly these keys.
            var held = (List<Keys>)typeof(Keyboard).GetField("_keys", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);

            // Keys left over from an earlier call are dropped first, so only the keys given here
            // are held.
            held.Clear();

            held.AddRange(keys);

            // Update is invoked directly rather than through Run, so each call is exactly one game
            // update.
            Call(game, "Update", new GameTime());

            // Releasing every key afterwards means a later Update(game) with no keys sees an empty
            // keyboard.
            held.Clear();
        }

        static void MoveBots(Game1 game, int times = 1)
        {
            for (int tick = 0; tick < times; tick++)
            {
                Call(game, "MoveBots");
            }
        }

        /// <summary>
        /// Fires one of the alien's lasers from the target's place and lets it hit.
        /// </summary>
        static void Shoot(Game1 game, Characters target)
        {
            // Velocity (0, -30), placed on the target, with faction true, the same faction the
            // fire keys give the alien's lasers; the single MoveBots that follows is the tick in
            // which the hit lands.
            Call(game, "MakeLaser", 0f, -30f, target.position.X, target.position.Y, true);

            MoveBots(game);
        }

        static Characters Alien(Game1 game) => Get<Characters>(game, "alien");

        /// <summary>
        /// A laser counts as in flight when its life is 1; the Lasers array is a fixed pool whose
        /// dead entries have other life values.
        /// </summary>
        static Characters[] Flying(Game1 game) => Get<Characters[]>(game, "Lasers").Where(laser => laser.life == 1).ToArray();

        /// <summary>
        /// Vector2 is a struct, so the returned array is a snapshot that later moves of the figures
        /// leave unchanged.
        /// </summary>
        static Vector2[] Places(Characters[] figures) => figures.Select(figure => figure.position).ToArray();

        /// <summary>
        /// The state a fresh game shows: not started, level 1, no points, 3 lives, 30 stage-one
        /// robots left, all chasers alive and no strong chasers alive.
        /// </summary>
        static void AssertNewGame(Game1 game)
        {
            Assert.False(Get<bool>(game, "started"));

            Assert.Equal(1, Get<int>(game, "level"));

            Assert.Equal(0, Get<int>(game, "points"));

            Assert.Equal(3, Get<int>(game, "live"));

            Assert.Equal(30, Get<int>(game, "lvl1Bots"));

            Assert.All(Get<Characters[]>(game, "Chasers"), chaser => Assert.Equal(1, chaser.life));

            Assert.All(Get<Characters[]>(game, "StrongChasers"), strong => Assert.Equal(0, strong.life));
        }

        [Fact]
        public void StartPutsStageOneOnTheField()
        {
            Play(game =>
            {
                Assert.True(Get<bool>(game, "started"));

                Assert.Equal(new Vector2(400, 330), Alien(game).position);

                Assert.Equal(0, Get<int>(game, "points"));

                Assert.Equal(3, Get<int>(game, "live"));

                Assert.Equal(30, Get<int>(game, "lvl1Bots"));

                Characters[] chasers = Get<Characters[]>(game, "Chasers");

                Characters[] humans = Get<Characters[]>(game, "Humans");

                Vector2[] chaserPlaces = Places(chasers);

                Vector2[] humanPlaces = Places(humans);

                // Calling the placement methods a second time puts the chasers and humans back on
                // the same places, so the opening layout is fixed rather than random.
                Call(game, "ChaserPos");

                Call(game, "HumanPos");

                Assert.Equal(Places(chasers), chaserPlaces);

                Assert.Equal(Places(humans), humanPlaces);

                Assert.Equal(30, chasers.Count(chaser => chaser.life == 1));

                Assert.Equal(10, humans.Count(human => human.life == 1));

                Assert.Equal(1, Get<int>(game, "level"));
            });
        }

        [Fact]
        public void ArrowKeysMoveTheAlienUpToTheWalls()
        {
            Play(game =>
            {
                Characters alien = Alien(game);

                // One Update with Right held moves the alien by exactly velocity.X from (400,
                // 330), so the step does not depend on the empty GameTime.
                Update(game, Keys.Right);

                Assert.Equal(new Vector2(400 + alien.velocity.X, 330), alien.position);

                Update(game, Keys.Up);

                Assert.Equal(new Vector2(400 + alien.velocity.X, 330 - alien.velocity.Y), alien.position);

                Assert.True(alien.position.X > 400 && alien.position.Y < 330);

                // Starting near the right edge, two presses push the alien against the wall; X is
                // then held at 775 minus half the sprite width, so a 40-pixel-wide sprite would
                // stop at 755.
                alien.position = new Vector2(770, 330);

                Update(game, Keys.Right);

                Update(game, Keys.Right);

                Assert.Equal(775 - alien.sprite.Width / 2, alien.position.X);

                // The top wall works the same way: Y stops at 55 plus half the sprite height.
                alien.position = new Vector2(400, 60);

                Update(game, Keys.Up);

                Assert.Equal(55 + alien.sprite.Height / 2, alien.position.Y);
            });
        }

        [Fact]
        public void FireKeyLaunchesOneLaserWhileOneIsFree()
        {
            Play(game =>
            {
                Characters alien = Alien(game);

                Update(game, Keys.W);

                Characters laser = Assert.Single(Flying(game));

                Assert.True(laser.faction);

                Assert.Equal(0f, laser.rotation);

                Assert.Equal(new Vector2(0, -30), laser.velocity);

                // The laser starts a quarter of the sprite's size up and left of the alien's
                // centre and a further 30 higher.
                Assert.Equal(new Vector2(400 - alien.sprite.Width / 4, 330 - alien.sprite.Height / 4 - 30), laser.position);

                // Even with two fire keys held, the next update leaves exactly one laser in
                // flight.
                Update(game, Keys.W, Keys.S);

                Assert.Single(Flying(game));

                Characters[] lasers = Get<Characters[]>(game, "Lasers");

                // With every pooled laser alive, the pool has no free slot.
                foreach (Characters each in lasers)
                {
                    each.life = 1;

                    each.velocity = Vector2.Zero;
                }

                Call(game, "MakeLaser", 0f, -30f, 400f, 330f, true);

                // MakeLaser finds no free laser, so none of the still velocities changes.
                Assert.All(lasers, each => Assert.Equal(Vector2.Zero, each.velocity));
            });
        }

        [Fact]
        public void FireKeysAimEightWaysWithMatchingRotations()
        {
            Play(game =>
            {
                // Straight shots move 30 along one axis; diagonal shots move 15 along each.
                // Rotations are radians: π/2 steps for the four straight aims and odd multiples of
                // π/4 for the diagonals, such as 7π/4 for down-right.
                var aims = new (Keys[] keys, Vector2 velocity, float rotation)[]
                {
                    (new[] { Keys.W }, new Vector2(0, -30), 0f),
                    (new[] { Keys.S }, new Vector2(0, 30), 3.1415927f),
                    (new[] { Keys.D }, new Vector2(30, 0), 4.712389f),
                    (new[] { Keys.A }, new Vector2(-30, 0), 1.5707964f),
                    (new[] { Keys.S, Keys.D }, new Vector2(15, 15), 5.4977875f),
                    (new[] { Keys.W, Keys.D }, new Vector2(15, -15), 3.926991f),
                    (new[] { Keys.S, Keys.A }, new Vector2(-15, 15), 0.7853982f),
                    (new[] { Keys.W, Keys.A }, new Vector2(-15, -15), 2.3561945f),
                };

                foreach (var aim in aims)
                {
                    // Clearing the pool before each aim leaves a free laser and makes Flying
                    // return only the new one.
                    Call(game, "KillLasers");

                    Update(game, aim.keys);

                    Characters laser = Assert.Single(Flying(game));

                    Assert.Equal(aim.velocity, laser.velocity);

                    Assert.Equal(aim.rotation, laser.rotation);
                }
            });
        }

        [Fact]
        public void LasersKillRobotsForTheirPoints()
        {
            Play(game =>
            {
                Characters chaser = Get<Characters[]>(game, "Chasers")[0];

                Characters strong = Get<Characters[]>(game, "StrongChasers")[0];

                Characters titan = Get<Characters[]>(game, "Titans")[0];

                // Stage-one robots left drop by one for each kill of any kind while the level is
                // 1, which is why they go from 30 to 27 over the three kills.
                Shoot(game, chaser);

                Assert.Equal(0, chaser.life);

                Assert.Equal(100, Get<int>(game, "points"));

                Assert.Equal(29, Get<int>(game, "lvl1Bots"));

                strong.life = 4;

                strong.position = new Vector2(400, 200);

                // A strong chaser takes four hits, and points come only on the last one: 100 rises
                // to 300, so it is worth 200.
                for (int hit = 1; hit <= 4; hit++)
                {
                    Shoot(game, strong);

                    Assert.Equal(4 - hit, strong.life);

                    Assert.Equal(hit < 4 ? 100 : 300, Get<int>(game, "points"));
                }

                titan.life = 8;

                titan.position = new Vector2(400, 200);

                // A titan takes eight hits and pays 500 on the last one, taking points from 300 to
                // 800.
                for (int hit = 1; hit <= 8; hit++)
                {
                    Shoot(game, titan);

                    Assert.Equal(hit < 8 ? 300 : 800, Get<int>(game, "points"));
                }

                Assert.Equal(0, titan.life);

                Assert.Equal(27, Get<int>(game, "lvl1Bots"));

                // Each laser that hit is spent.
                Assert.Empty(Flying(game));
            });
        }

        [Fact]
        public void RobotsMoveOnTheirOwnTicks()
        {
            Play(game =>
            {
                Characters chaser = Get<Characters[]>(game, "Chasers")[0];

                Characters zapper = Get<Characters[]>(game, "Zappers")[0];

                // With its timer at 0, the chaser stays put for four ticks and moves by its
                // velocity on the fifth, towards the alien down and to the right.
                chaser.timer = 0;

                MoveBots(game, 4);

                Assert.Equal(new Vector2(100, 150), chaser.position);

                MoveBots(game);

                Assert.Equal(new Vector2(100, 150) + chaser.velocity, chaser.position);

                Assert.True(chaser.position.X > 100 && chaser.position.Y > 150);

                // Level 5 is set before the zapper is brought to life at (700, 100); from its own
                // timer it holds fire for fourteen ticks and shoots on the fifteenth.
                Set(game, "level", 5);

                zapper.life = 1;

                zapper.position = new Vector2(700, 100);

                MoveBots(game, 14);

                Assert.Empty(Flying(game));

                Vector2 alien = Alien(game).position;

                Vector2 aim = alien - new Vector2(700, 100);

                MoveBots(game);

                Characters laser = Assert.Single(Flying(game));

                Assert.False(laser.faction);

                Assert.Same(Get<Characters>(game, "Laser2").sprite, laser.sprite);

                // The aim is scaled by its Manhattan length and quartered. With the alien at (400,
                // 330) the aim is (-300, 230) and across is 530, giving a velocity of about
                // (-4.25, 3.26).
                float across = Math.Abs(aim.X) + Math.Abs(aim.Y);

                Assert.Equal(new Vector2(30f * (aim.X / across) / 4, 30f * (aim.Y / across) / 4), laser.velocity);
            });
        }

        [Fact]
        public void HumansAreRescuedByTouchAndKilledByLasers()
        {
            Play(game =>
            {
                Characters[] humans = Get<Characters[]>(game, "Humans");

                // Touching a human rescues it: its life goes to 0 and 500 points are added.
                Alien(game).position = humans[8].position;

                MoveBots(game);

                Assert.Equal(0, humans[8].life);

                Assert.Equal(500, Get<int>(game, "points"));

                // A laser also kills a human, but it scores nothing and leaves the robot count
                // alone.
                Shoot(game, humans[9]);

                Assert.Equal(0, humans[9].life);

                Assert.Equal(500, Get<int>(game, "points"));

                Assert.Equal(30, Get<int>(game, "lvl1Bots"));
            });
        }

        [Fact]
        public void RobotOnTheAlienCostsALifeAndResetsTheField()
        {
            Play(game =>
            {
                Characters[] chasers = Get<Characters[]>(game, "Chasers");

                Vector2[] startPlaces = Places(chasers);

                // A dead chaser, a moved chaser and a flying laser are all set up to show what the
                // reset restores and what it leaves.
                chasers[5].life = 0;

                chasers[1].position = new Vector2(320, 120);

                Call(game, "MakeLaser", 0f, -30f, 200f, 400f, true);

                chasers[0].position = Alien(game).position;

                // One tick with a chaser on the alien costs a life, clears the lasers and puts the
                // chasers back on their start places, but it does not revive dead ones.
                MoveBots(game);

                Assert.Equal(2, Get<int>(game, "live"));

                Assert.Empty(Flying(game));

                Assert.Equal(startPlaces, Places(chasers));

                Assert.Equal(0, chasers[5].life);

                Assert.Equal(29, chasers.Count(chaser => chaser.life == 1));
            });
        }

        [Fact]
        public void EveryTenThousandPointsGiveALife()
        {
            Play(game =>
            {
                // scoreTemp moves with points; the 100-point kill takes both to 10000, and the
                // next Update turns that into a fourth life and sets scoreTemp back to 0.
                Set(game, "points", 9900);

                Set(game, "scoreTemp", 9900);

                Shoot(game, Get<Characters[]>(game, "Chasers")[0]);

                Update(game);

                Assert.Equal(4, Get<int>(game, "live"));

                Assert.Equal(0, Get<int>(game, "scoreTemp"));

                Assert.Equal(10000, Get<int>(game, "points"));
            });
        }

        [Fact]
        public void ClearedStageBringsTheNextKind()
        {
            Play(game =>
            {
                // Each entry names a stage's robots-left counter, the next stage's robot kind and
                // the life that kind gets when its stage starts.
                var stages = new (string robotsLeft, string kind, int life)[]
                {
                    ("lvl1Bots", "StrongChasers", 4),
                    ("lvl2Bots", "FastChasers", 1),
                    ("lvl3Bots", "Titans", 8),
                    ("lvl4Bots", "Zappers", 1),
                };

                for (int stage = 0; stage < stages.Length; stage++)
                {
                    Assert.All(Get<Characters[]>(game, stages[stage].kind), robot => Assert.Equal(0, robot.life));

                    // A laser is left flying so the check below can show that the stage change
                    // clears it.
                    Call(game, "MakeLaser", 0f, -30f, 200f, 400f, true);

                    // Setting the counter to 0 and running one Update is enough to move to the
                    // next level, 2 through 5 in turn.
                    Set(game, stages[stage].robotsLeft, 0);

                    Update(game);

                    Assert.Equal(stage + 2, Get<int>(game, "level"));

                    Assert.All(Get<Characters[]>(game, stages[stage].kind), robot => Assert.Equal(stages[stage].life, robot.life));

                    Assert.Empty(Flying(game));
                }
            });
        }

        [Fact]
        public void ClearingStageFiveWinsAndStartsOver()
        {
            Play(game =>
            {
                Set(game, "level", 5);

                Set(game, "points", 12300);

                // Clearing stage five sends the game back to the fresh state, points included.
                Set(game, "lvl5Bots", 0);

                Update(game);

                AssertNewGame(game);
            });
        }

        [Fact]
        public void LosingTheLastLifeEndsTheGame()
        {
            Play(game =>
            {
                Set(game, "live", 0);

                Set(game, "points", 12300);

                Get<Characters[]>(game, "Chasers")[0].position = Alien(game).position;

                // With no lives left, a chaser on the alien takes live down to -1; only the Update
                // after that resets the game.
                Update(game);

                Assert.Equal(-1, Get<int>(game, "live"));

                Update(game);

                AssertNewGame(game);
            });
        }

        [Fact]
        public void LasersDieAtTheWalls()
        {
            Play(game =>
            {
                // Going right at 30 per tick from X 700, the laser survives two ticks and dies on
                // the third.
                Call(game, "MakeLaser", 30f, 0f, 700f, 300f, true);

                Characters laser = Assert.Single(Flying(game));

                MoveBots(game, 2);

                Assert.Equal(1, laser.life);

                MoveBots(game);

                Assert.Equal(0, laser.life);
            });
        }

        [Fact]
        public void EnemyLasersHitHumansAndTheAlienOnly()
        {
            Play(game =>
            {
                Characters[] humans = Get<Characters[]>(game, "Humans");

                Characters chaser = Get<Characters[]>(game, "Chasers")[0];

                // Enemy lasers (faction false) pass harmlessly over a chaser and score nothing,
                // but they kill a human.
                Call(game, "MakeLaser", 0f, -30f, chaser.position.X, chaser.position.Y, false);

                Call(game, "MakeLaser", 0f, -30f, humans[9].position.X, humans[9].position.Y, false);

                MoveBots(game);

                Assert.Equal(1, chaser.life);

                Assert.Equal(0, humans[9].life);

                Assert.Equal(0, Get<int>(game, "points"));

                // An enemy laser on the alien's start place takes a life.
                Call(game, "MakeLaser", 0f, -30f, 400f, 330f, false);

                MoveBots(game);

                Assert.Equal(2, Get<int>(game, "live"));
            });
        }

        [Fact]
        public unsafe void BackOnThePadQuits()
        {
            Play(game =>
            {
                // A virtual pad of SDL's, the library that MonoGame reads pads through, with Back (its button 4) held.
                var sdl = (IntPtr)typeof(Game).Assembly.GetType("Sdl").GetField("NativeLibrary", BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Static).GetValue(null);

                // Attaches a joystick with type 1 (a game controller in SDL2), six axes, fifteen
                // buttons and no hats; the return value is the device index that is opened next.
                int pad = ((delegate* unmanaged<int, int, int, int, int>)NativeLibrary.GetExport(sdl, "SDL_JoystickAttachVirtual"))(1, 6, 15, 0);

                IntPtr joystick = ((delegate* unmanaged<int, IntPtr>)NativeLibrary.GetExport(sdl, "SDL_JoystickOpen"))(pad);

                ((delegate* unmanaged<IntPtr, int, byte, int>)NativeLibrary.GetExport(sdl, "SDL_JoystickSetVirtualButton"))(joystick, 4, 1);

                // Written on a thread-pool thread by the timer callback and read after Run
                // returns.
                bool forced = false;

                // If Back does not end the game within 10 seconds, the timer forces Exit, flags
                // forced and lets the assert fail instead of hanging; the full Run loop runs on
                // the worker thread.
                using (new Timer(state => { forced = true; game.Exit(); }, null, 10000, Timeout.Infinite))
                {
                    game.Run();
                }

                ((delegate* unmanaged<int, int>)NativeLibrary.GetExport(sdl, "SDL_JoystickDetachVirtual"))(pad);

                // Detaching happens after Run, so the pad stays attached for the whole loop;
                // forced is false only if the held Back button ended Run on its own.
                Assert.False(forced);
            });
        }
    }
}
