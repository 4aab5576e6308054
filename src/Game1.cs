/*
 * Runs a top-down arena shooter on the XNA game loop. The player's sprite moves and fires lasers
 * in eight directions across a walled field shared with up to five kinds of robots and ten
 * wandering humans. LoadContent builds every sprite pool on its first call and, on later calls,
 * re-places the survivors for the current stage. Update reads the gamepad and keyboard, moves the
 * stage on when the stage's kill counter reaches zero, and calls MoveBots for movement, collisions
 * and scoring. One 30-slot laser pool, filled by MakeLaser, serves both the player and the robots.
 * Pauses block the game thread with Thread.Sleep, and most loops share the index field as their
 * counter.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System;

namespace Cyberbots2349
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    class Game1 : Microsoft.Xna.Framework.Game
    {
        GraphicsDeviceManager graphics;
        Texture2D backgroundTexture;
        Texture2D winTexture;
        Texture2D loseTexture;
        Texture2D startTexture;
        /// <summary>
        /// Full-screen rectangle used to stretch the start screen and the background over the whole
        /// window; its width and height also scale the HUD text positions in Draw.
        /// </summary>
        Rectangle viewportRect;
        SpriteBatch spriteBatch;
        /// <summary>
        /// The player's sprite. Its position is treated as the sprite's centre: every overlap test
        /// measures half its width and height out from that point on each side.
        /// </summary>
        Characters alien;
        /// <summary>
        /// Robot pools are fixed in size: 30 chasers, then 10 each of the stronger kinds. Every
        /// loop below uses these sizes as hard-coded literals, so changing an array length means
        /// changing those loops too.
        /// </summary>
        Characters[] Chasers;
        Characters[] StrongChasers;
        Characters[] FastChasers;
        Characters[] Titans;
        Characters[] Zappers;
        /// <summary>
        /// Ten humans who wander at random. Touching one with the player scores 500 and removes it;
        /// any laser that hits one also removes it.
        /// </summary>
        Characters[] Humans;
        /// <summary>
        /// The 30-slot pool that both player and robot shots share. A slot is in flight while its
        /// life is 1 and free while its life is 0.
        /// </summary>
        Characters[] Lasers;
        /// <summary>
        /// Laser1 and Laser2 are never drawn or moved themselves. MakeLaser copies their sprites
        /// into pool slots so that a slot's look matches its faction.
        /// </summary>
        Characters Laser1;
        Characters Laser2;
        SpriteFont scoreFont;
        SpriteFont livesFont;
        SpriteFont stageFont;
        SpriteFont robotFont;
        AudioEngine audioEngine;
        WaveBank waveBank;
        SoundBank soundBank;
        /// <summary>
        /// Scratch value for coin flips from RandNum.Next(2), which returns 0 or 1.
        /// </summary>
        int rand;
        /// <summary>
        /// Robots left to destroy in each stage. Each starting value equals the robots in play at
        /// that stage: 30 chasers at stage 1, plus 10 of one more kind at each later stage, up to
        /// 70 at stage 5. MoveBots lowers them, Update advances the stage when the current one hits
        /// 0, and a win or loss resets all five to these values.
        /// </summary>
        int lvl1Bots = 30;
        int lvl2Bots = 40;
        int lvl3Bots = 50;
        int lvl4Bots = 60;
        int lvl5Bots = 70;
        int points = 0;
        /// <summary>
        /// Lives left. The game ends only when this reaches -1, so the HUD can show 0 while play
        /// goes on.
        /// </summary>
        int live = 3;
        /// <summary>
        /// 0 means LoadContent must build everything from scratch and start stage 1. Values 1 to 5
        /// are the stage in play and decide which robot pools move, collide and get drawn.
        /// </summary>
        int level = 0;
        /// <summary>
        /// While false, the next Draw shows the start screen instead of the field.
        /// </summary>
        bool started = false;
        /// <summary>
        /// win and lose are set by Update and consumed by the next Draw, which plays the ending cue
        /// and rebuilds the game.
        /// </summary>
        bool win = false;
        bool lose = false;
        /// <summary>
        /// When true, the next Update or LoadContent blocks the thread for 8 seconds and then
        /// clears it. This is how the start, win and lose screens stay visible.
        /// </summary>
        bool pause = false;
        /// <summary>
        /// Points earned since the last extra life. Update grants a life and zeroes this value once
        /// it reaches 10000.
        /// </summary>
        int scoreTemp = 0;
        /// <summary>
        /// HUD anchors as fractions of the viewport. Draw multiplies each by the viewport size and
        /// then adds fixed pixel offsets.
        /// </summary>
        Vector2 score = new Vector2(.1f, .1f);
        Vector2 lives = new Vector2(.1f, .1f);
        Vector2 stage = new Vector2(.1f, .1f);
        Vector2 robot = new Vector2(.1f, .1f);
        Random RandNum = new Random();
        /// <summary>
        /// Loop counter shared by LoadContent, the placement methods, MoveBots, Update and Draw. A
        /// method called from inside one of these loops changes the caller's position. MakeLaser
        /// and KillLasers declare their own local counters, so they don't.
        /// </summary>
        int index;


        public Game1()
        {
            graphics = new GraphicsDeviceManager(this);
            // 800 by 600 matches the hard-coded field walls used everywhere below: x between 25
            // and 775, y between 55 and 575.
            graphics.PreferredBackBufferWidth = 800;
            graphics.PreferredBackBufferHeight = 600;
            Content.RootDirectory = "Content";
            // A fixed 100 ms step gives 10 Updates per second. Every timer threshold in MoveBots
            // counts these ticks, so a threshold of 5 means half a second.
            TargetElapsedTime = new TimeSpan(0, 0, 0, 0, 100);
        }

        /// <summary>
        /// Allows the game to perform any initialization it needs to before starting to run.
        /// This is where it can query for any required services and load any non-graphic
        /// related content.  Calling base.Initialize will enumerate through any components
        /// and initialize them as well.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();
        }

        /// <summary>
        /// LoadContent will be called once per game and is the place to load
        /// all of your content.
        /// </summary>
        protected override void LoadContent()
        {
            // A pause still pending here comes from a win or a loss, whose Draw calls this method.
            // The 8-second block keeps the previous frame on screen, and clearing the flag stops
            // Update from blocking a second time.
            if (pause)
            {
                System.Threading.Thread.Sleep(8000);
                pause = false;
            }

            // Level 0 means a first start or a game that just ended. Everything is loaded from
            // scratch and the stage is set to 1.
            if (level == 0)//INITIALISES THE SCREEN AND ALL CHARACTERS FOR LEVEL 1 AND ALSO THE LEVEL 2- 5 CLEAR
            {

                // The stage is set to 1 before anything else, so later calls to this method take
                // the re-placement branch below instead of reloading.
                level = 1;

                audioEngine = new AudioEngine("Content\\Sounds\\CyberbotSound.xgs");

                waveBank = new WaveBank(audioEngine, "Content\\Sounds\\Wave Bank.xwb");

                soundBank = new SoundBank(audioEngine, "Content\\Sounds\\Sound Bank.xsb");

                spriteBatch = new SpriteBatch(graphics.GraphicsDevice);

                backgroundTexture = Content.Load<Texture2D>("Art\\Screen");

                startTexture = Content.Load<Texture2D>("Art\\Start");

                // The player starts near the middle of the field. Every later branch of this
                // method and every stage change puts it back at the same point.
                alien = new Alien(Content.Load<Texture2D>("Art\\Alien"));

                // Start point for the player; the same value is used after every death and stage
                // change.
                alien.position = new Vector2(400f, 330f);

                Chasers = new Chaser[30];

                for (index = 0; index < 30; index++)
                {
                    Chasers[index] = new Chaser(Content.Load<Texture2D>("Art\\Chaser"));
                }

                StrongChasers = new StrongChaser[10];

                for (index = 0; index < 10; index++)
                {
                    StrongChasers[index] = new StrongChaser(Content.Load<Texture2D>("Art\\ChaserStrong"));
                }

                FastChasers = new FastChaser[10];

                for (index = 0; index < 10; index++)
                {
                    FastChasers[index] = new FastChaser(Content.Load<Texture2D>("Art\\ChaserFast"));
                }

                Titans = new Titan[10];

                for (index = 0; index < 10; index++)
                {
                    Titans[index] = new Titan(Content.Load<Texture2D>("Art\\Titan"));
                }

                Zappers = new Zapper[10];

                for (index = 0; index < 10; index++)
                {
                    Zappers[index] = new Zapper(Content.Load<Texture2D>("Art\\Zapper"));
                }

                // Each human gets the male or the female texture by a coin flip, so the mix
                // changes on every full reload.
                Humans = new Human[10];

                for (index = 0; index < 10; index++)
                {
                    rand = RandNum.Next(2);

                    if (rand == 1)
                    {
                        Humans[index] = new Human(Content.Load<Texture2D>("Art\\HumanMale"));
                    }
                    else
                    {
                        Humans[index] = new Human(Content.Load<Texture2D>("Art\\HumanFemale"));
                    }
                }

                Lasers = new Laser[30];

                for (index = 0; index < 30; index++)
                {
                    Lasers[index] = new Laser(Content.Load<Texture2D>("Art\\Laser"));
                }

                Laser1 = new Laser1(Content.Load<Texture2D>("Art\\Laser"));

                Laser2 = new Laser2(Content.Load<Texture2D>("Art\\Laser2"));

                // A life of -1 marks a slot for revival. ChaserPos and HumanPos turn -1 into full
                // life, which brings all 30 chasers and all 10 humans into play for stage 1.
                for (index = 0; index < 30; index++)
                {
                    Chasers[index].life = -1;
                }

                for (index = 0; index < 10; index++)
                {
                    Humans[index].life = -1;
                }

                // Placement runs after the -1 marks, because the placement methods only revive
                // slots whose life is -1 or positive.
                ChaserPos();

                HumanPos();

                scoreFont = Content.Load<SpriteFont>("Fonts\\Score");

                livesFont = Content.Load<SpriteFont>("Fonts\\Lives");

                stageFont = Content.Load<SpriteFont>("Fonts\\Stage");

                robotFont = Content.Load<SpriteFont>("Fonts\\Robots");

                // Taken from the device viewport after it exists. With the preferred back buffer
                // this is 800 by 600.
                viewportRect = new Rectangle(0, 0, graphics.GraphicsDevice.Viewport.Width, graphics.GraphicsDevice.Viewport.Height);

            }
            else if (level == 1)
            {
                // These branches run when play restarts within a stage after a lost life. They
                // move the player and the robots back to their start spots and restore full life
                // to survivors. Robots already destroyed have life 0, which the placement methods
                // leave alone, so the stage's kill counter stays in step with what remains on the
                // field.
                alien.position = new Vector2(400f, 330f);

                ChaserPos();

                HumanPos();
            }
            else if (level == 2)
            {
                alien.position = new Vector2(400f, 330f);

                ChaserPos();

                SChaserPos();

                HumanPos();
            }
            else if (level == 3)
            {
                alien.position = new Vector2(400f, 330f);

                ChaserPos();

                SChaserPos();

                FChaserPos();

                HumanPos();
            }
            else if (level == 4)
            {
                alien.position = new Vector2(400f, 330f);

                ChaserPos();

                SChaserPos();

                FChaserPos();

                TitanPos();

                HumanPos();
            }
            else if (level == 5)
            {
                alien.position = new Vector2(400f, 330f);

                ChaserPos();

                SChaserPos();

                FChaserPos();

                TitanPos();

                ZapperPos();

                HumanPos();
            }
            // The base call comes last in every branch, so the field state is settled before it
            // runs.
            base.LoadContent();
        }



        /// <summary>
        /// Puts the 30 chasers at fixed spawn points. Slots 0 to 9 form a ring near the walls,
        /// slots 10 to 19 shift that ring 50 px left and slots 20 to 29 shift it 50 px right, with
        /// rows moved to 230 and 430 for the side pairs.
        /// </summary>
        protected void ChaserPos()
        {
            Chasers[0].position.X = 100; Chasers[0].position.Y = 150;
            Chasers[1].position.X = 300; Chasers[1].position.Y = 100;
            Chasers[2].position.X = 500; Chasers[2].position.Y = 100;
            Chasers[3].position.X = 700; Chasers[3].position.Y = 150;
            Chasers[4].position.X = 100; Chasers[4].position.Y = 500;
            Chasers[5].position.X = 300; Chasers[5].position.Y = 550;
            Chasers[6].position.X = 500; Chasers[6].position.Y = 550;
            Chasers[7].position.X = 700; Chasers[7].position.Y = 500;
            Chasers[8].position.X = 100; Chasers[8].position.Y = 330;
            Chasers[9].position.X = 700; Chasers[9].position.Y = 330;

            Chasers[10].position.X = 50; Chasers[10].position.Y = 150;
            Chasers[11].position.X = 250; Chasers[11].position.Y = 100;
            Chasers[12].position.X = 450; Chasers[12].position.Y = 100;
            Chasers[13].position.X = 650; Chasers[13].position.Y = 150;
            Chasers[14].position.X = 50; Chasers[14].position.Y = 550;
            Chasers[15].position.X = 250; Chasers[15].position.Y = 500;
            Chasers[16].position.X = 450; Chasers[16].position.Y = 500;
            Chasers[17].position.X = 650; Chasers[17].position.Y = 550;
            Chasers[18].position.X = 100; Chasers[18].position.Y = 230;
            Chasers[19].position.X = 700; Chasers[19].position.Y = 230;

            Chasers[20].position.X = 150; Chasers[20].position.Y = 150;
            Chasers[21].position.X = 350; Chasers[21].position.Y = 100;
            Chasers[22].position.X = 550; Chasers[22].position.Y = 100;
            Chasers[23].position.X = 750; Chasers[23].position.Y = 150;
            Chasers[24].position.X = 150; Chasers[24].position.Y = 550;
            Chasers[25].position.X = 350; Chasers[25].position.Y = 500;
            Chasers[26].position.X = 550; Chasers[26].position.Y = 500;
            Chasers[27].position.X = 750; Chasers[27].position.Y = 550;
            Chasers[28].position.X = 100; Chasers[28].position.Y = 430;
            Chasers[29].position.X = 700; Chasers[29].position.Y = 430;

            // A life of -1 (marked for revival) or above 0 (alive) becomes 1, and 0 (destroyed)
            // stays 0. Example: a chaser shot earlier in the stage keeps life 0 after the player
            // dies, while one that was never hit is reset to 1.
            for (index = 0; index < 30; index++)
            {
                if (Chasers[index].life == -1 || Chasers[index].life > 0)
                {
                    Chasers[index].life = 1;
                }
            }
        }

        /// <summary>
        /// Same placement rule as ChaserPos, with ten fixed spots.
        /// </summary>
        protected void SChaserPos()
        {
            StrongChasers[0].position.X = 100; StrongChasers[0].position.Y = 150;
            StrongChasers[1].position.X = 300; StrongChasers[1].position.Y = 100;
            StrongChasers[2].position.X = 500; StrongChasers[2].position.Y = 100;
            StrongChasers[3].position.X = 700; StrongChasers[3].position.Y = 150;
            StrongChasers[4].position.X = 100; StrongChasers[4].position.Y = 550;
            StrongChasers[5].position.X = 300; StrongChasers[5].position.Y = 500;
            StrongChasers[6].position.X = 500; StrongChasers[6].position.Y = 500;
            StrongChasers[7].position.X = 700; StrongChasers[7].position.Y = 550;
            StrongChasers[8].position.X = 100; StrongChasers[8].position.Y = 330;
            StrongChasers[9].position.X = 700; StrongChasers[9].position.Y = 330;

            for (index = 0; index < 10; index++)
            {
                // Strong chasers come back with 4 life, so it takes four hits to destroy one.
                // MoveBots scores and counts only the final hit.
                if (StrongChasers[index].life == -1 || StrongChasers[index].life > 0)
                {
                    StrongChasers[index].life = 4;
                }
            }
        }

        /// <summary>
        /// Fast chasers spawn in two rows at y 100 and 525, plus one on each side at y 355. One hit
        /// destroys one.
        /// </summary>
        protected void FChaserPos()
        {
            FastChasers[0].position.X = 100; FastChasers[0].position.Y = 100;
            FastChasers[1].position.X = 300; FastChasers[1].position.Y = 100;
            FastChasers[2].position.X = 500; FastChasers[2].position.Y = 100;
            FastChasers[3].position.X = 700; FastChasers[3].position.Y = 100;
            FastChasers[4].position.X = 100; FastChasers[4].position.Y = 525;
            FastChasers[5].position.X = 300; FastChasers[5].position.Y = 525;
            FastChasers[6].position.X = 500; FastChasers[6].position.Y = 525;
            FastChasers[7].position.X = 700; FastChasers[7].position.Y = 525;
            FastChasers[8].position.X = 100; FastChasers[8].position.Y = 355;
            FastChasers[9].position.X = 700; FastChasers[9].position.Y = 355;

            for (index = 0; index < 10; index++)
            {
                if (FastChasers[index].life == -1 || FastChasers[index].life > 0)
                {
                    FastChasers[index].life = 1;
                }
            }
        }

        /// <summary>
        /// Titans spawn in rows at y 200 and 425, plus the side pair at y 350.
        /// </summary>
        protected void TitanPos()
        {
            Titans[0].position.X = 100; Titans[0].position.Y = 200;
            Titans[1].position.X = 300; Titans[1].position.Y = 200;
            Titans[2].position.X = 500; Titans[2].position.Y = 200;
            Titans[3].position.X = 700; Titans[3].position.Y = 200;
            Titans[4].position.X = 100; Titans[4].position.Y = 425;
            Titans[5].position.X = 300; Titans[5].position.Y = 425;
            Titans[6].position.X = 500; Titans[6].position.Y = 425;
            Titans[7].position.X = 700; Titans[7].position.Y = 425;
            Titans[8].position.X = 100; Titans[8].position.Y = 350;
            Titans[9].position.X = 700; Titans[9].position.Y = 350;

            for (index = 0; index < 10; index++)
            {
                // Titans come back with 8 life. Eight hits are needed, and only the last one
                // scores or counts.
                if (Titans[index].life == -1 || Titans[index].life > 0)
                {
                    Titans[index].life = 8;
                }
            }
        }

        /// <summary>
        /// Zappers use the same spawn layout as the strong chasers. One hit destroys one.
        /// </summary>
        protected void ZapperPos()
        {
            Zappers[0].position.X = 100; Zappers[0].position.Y = 150;
            Zappers[1].position.X = 300; Zappers[1].position.Y = 100;
            Zappers[2].position.X = 500; Zappers[2].position.Y = 100;
            Zappers[3].position.X = 700; Zappers[3].position.Y = 150;
            Zappers[4].position.X = 100; Zappers[4].position.Y = 550;
            Zappers[5].position.X = 300; Zappers[5].position.Y = 500;
            Zappers[6].position.X = 500; Zappers[6].position.Y = 500;
            Zappers[7].position.X = 700; Zappers[7].position.Y = 550;
            Zappers[8].position.X = 100; Zappers[8].position.Y = 330;
            Zappers[9].position.X = 700; Zappers[9].position.Y = 330;

            for (index = 0; index < 10; index++)
            {
                if (Zappers[index].life == -1 || Zappers[index].life > 0)
                {
                    Zappers[index].life = 1;
                }
            }
        }

        /// <summary>
        /// Humans sit in an inner ring between the robot spawn points and the player's start point
        /// at 400,330.
        /// </summary>
        protected void HumanPos()
        {
            Humans[0].position.X = 100; Humans[0].position.Y = 250;
            Humans[1].position.X = 300; Humans[1].position.Y = 200;
            Humans[2].position.X = 500; Humans[2].position.Y = 200;
            Humans[3].position.X = 700; Humans[3].position.Y = 250;
            Humans[4].position.X = 100; Humans[4].position.Y = 500;
            Humans[5].position.X = 300; Humans[5].position.Y = 450;
            Humans[6].position.X = 500; Humans[6].position.Y = 450;
            Humans[7].position.X = 700; Humans[7].position.Y = 500;
            Humans[8].position.X = 300; Humans[8].position.Y = 330;
            Humans[9].position.X = 500; Humans[9].position.Y = 330;

            // Humans follow the same revival rule. A human rescued or shot earlier in the stage
            // stays at 0 when play restarts after a death.
            for (index = 0; index < 10; index++)
            {
                if (Humans[index].life == -1 || Humans[index].life > 0)
                {
                    Humans[index].life = 1;
                }
            }
        }

        /// <summary>
        /// Runs one game tick for every live actor. Robots in play at the current stage either
        /// touch the player, which costs a life and restarts the stage, or take their move when
        /// their timer reaches a threshold. Humans wander and can be rescued. Each active laser is
        /// then tested against its targets, moved and retired at the walls. Kills are summed per
        /// laser into count and taken from the current stage's counter.
        /// </summary>
        protected void MoveBots()
        {
            // a and b hold the vector from a zapper to the player; c and d hold the scaled laser
            // velocity. a is also reused for coin flips.
            float a = 0f;

            float b = 0f;

            float c = 0f;

            float d = 0f;

            int count = 0;

            // The laser loop uses i as its counter because the inner target loops run on the
            // shared index field.
            int i = 0;

            for (index = 0; index < 30; index++)
            {
                if (Chasers[index].life > 0)
                {
                    // The timer counts ticks since this robot last moved. It is bumped before the
                    // touch test, and only the move branch resets it.
                    Chasers[index].timer++;

                    // Box overlap test: each sprite is a box of half-width Width/2 and half-height
                    // Height/2 around its position. The boxes touch when, on both axes, each box's
                    // low edge is at or below the other's high edge. Example on X, chaser at 100
                    // and alien at 130, both 40 wide: 80-150 = -70 and 110-120 = -10, both at most
                    // 0, so they overlap on that axis. Width/2 is integer division.
                    if ((Chasers[index].position.X - (Chasers[index].sprite.Width / 2)) - ((alien.position.X + alien.sprite.Width / 2)) <= 0 &&
                        (alien.position.X - (alien.sprite.Width / 2)) - ((Chasers[index].position.X + (Chasers[index].sprite.Width / 2))) <= 0 &&
                        (Chasers[index].position.Y - (Chasers[index].sprite.Height / 2)) - ((alien.position.Y + alien.sprite.Height / 2)) <= 0 &&
                        (alien.position.Y - (alien.sprite.Height / 2)) - ((Chasers[index].position.Y + (Chasers[index].sprite.Height / 2))) <= 0)
                    {
                        // Being touched costs a life, plays the explosion and freezes the game for
                        // 3 seconds. All lasers are then cleared and LoadContent re-places actors
                        // for the current stage. LoadContent's placement loops leave the shared
                        // index at 10, so this loop carries on from that slot.
                        live--;

                        soundBank.PlayCue("explosion");

                        System.Threading.Thread.Sleep(3000);

                        KillLasers();

                        LoadContent();
                    }

                    else if (Chasers[index].timer == 5)
                    {
                        // Each axis steps on its own toward the player by that axis's velocity, so
                        // the path is diagonal until one coordinate matches. If the coordinates
                        // are equal on an axis, that axis does not move.
                        if (alien.position.X > Chasers[index].position.X)
                        {
                            Chasers[index].position.X += Chasers[index].velocity.X;
                        }
                        else if (alien.position.X < Chasers[index].position.X)
                        {
                            Chasers[index].position.X -= Chasers[index].velocity.X;
                        }

                        if (alien.position.Y > Chasers[index].position.Y)
                        {
                            Chasers[index].position.Y += Chasers[index].velocity.Y;
                        }
                        else if (alien.position.Y < Chasers[index].position.Y)
                        {
                            Chasers[index].position.Y -= Chasers[index].velocity.Y;
                        }

                        // The timer resets only here, so the next step comes five ticks later.
                        Chasers[index].timer = 0;

                        // These four checks keep the robot's box inside the walls at 25, 775, 55
                        // and 575. Example: a sprite 40 wide at x 770 has its right edge at 790,
                        // which is 775 or more, so x becomes 755.
                        if ((Chasers[index].position.X + Chasers[index].sprite.Width / 2) >= 775)
                            Chasers[index].position.X = 775 - Chasers[index].sprite.Width / 2;

                        if ((Chasers[index].position.Y + Chasers[index].sprite.Height / 2) >= 575)
                            Chasers[index].position.Y = 575 - Chasers[index].sprite.Height / 2;

                        if ((Chasers[index].position.X - Chasers[index].sprite.Width / 2) <= 25)
                            Chasers[index].position.X = 25 + Chasers[index].sprite.Width / 2;

                        if ((Chasers[index].position.Y - Chasers[index].sprite.Height / 2) <= 55)
                            Chasers[index].position.Y = 55 + Chasers[index].sprite.Height / 2;
                    }
                }
            }

            // Strong chasers take part only from stage 2 on. Their pool exists from the start, but
            // it is skipped here at stage 1.
            if (level == 2 || level == 3 || level == 4 || level == 5)
            {
                for (index = 0; index < 10; index++)
                {
                    if (StrongChasers[index].life > 0)
                    {
                        StrongChasers[index].timer++;

                        if ((StrongChasers[index].position.X - (StrongChasers[index].sprite.Width / 2)) - ((alien.position.X + alien.sprite.Width / 2)) <= 0 &&
                            (alien.position.X - (alien.sprite.Width / 2)) - ((StrongChasers[index].position.X + (StrongChasers[index].sprite.Width / 2))) <= 0 &&
                            (StrongChasers[index].position.Y - (StrongChasers[index].sprite.Height / 2)) - ((alien.position.Y + alien.sprite.Height / 2)) <= 0 &&
                            (alien.position.Y - (alien.sprite.Height / 2)) - ((StrongChasers[index].position.Y + (StrongChasers[index].sprite.Height / 2))) <= 0)
                        {
                            live--;

                            soundBank.PlayCue("explosion");

                            System.Threading.Thread.Sleep(3000);

                            KillLasers();

                            LoadContent();
                        }

                        else if (StrongChasers[index].timer == 5)
                        {
                            if (alien.position.X > StrongChasers[index].position.X)
                            {
                                StrongChasers[index].position.X += StrongChasers[index].velocity.X;
                            }
                            else if (alien.position.X < StrongChasers[index].position.X)
                            {
                                StrongChasers[index].position.X -= StrongChasers[index].velocity.X;
                            }

                            if (alien.position.Y > StrongChasers[index].position.Y)
                            {
                                StrongChasers[index].position.Y += StrongChasers[index].velocity.Y;
                            }
                            else if (alien.position.Y < StrongChasers[index].position.Y)
                            {
                                StrongChasers[index].position.Y -= StrongChasers[index].velocity.Y;
                            }

                            StrongChasers[index].timer = 0;

                            if ((StrongChasers[index].position.X + StrongChasers[index].sprite.Width / 2) >= 775)
                                StrongChasers[index].position.X = 775 - StrongChasers[index].sprite.Width / 2;

                            if ((StrongChasers[index].position.Y + StrongChasers[index].sprite.Height / 2) >= 575)
                                StrongChasers[index].position.Y = 575 - StrongChasers[index].sprite.Height / 2;

                            if ((StrongChasers[index].position.X - StrongChasers[index].sprite.Width / 2) <= 25)
                                StrongChasers[index].position.X = 25 + StrongChasers[index].sprite.Width / 2;

                            if ((StrongChasers[index].position.Y - StrongChasers[index].sprite.Height / 2) <= 55)
                                StrongChasers[index].position.Y = 55 + StrongChasers[index].sprite.Height / 2;
                        }
                    }
                }
            }

            // Fast chasers join at stage 3.
            if (level == 3 || level == 4 || level == 5)
            {
                for (index = 0; index < 10; index++)
                {
                    if (FastChasers[index].life > 0)
                    {
                        FastChasers[index].timer++;

                        if ((FastChasers[index].position.X - (FastChasers[index].sprite.Width / 2)) - ((alien.position.X + alien.sprite.Width / 2)) <= 0 &&
                            (alien.position.X - (alien.sprite.Width / 2)) - ((FastChasers[index].position.X + (FastChasers[index].sprite.Width / 2))) <= 0 &&
                            (FastChasers[index].position.Y - (FastChasers[index].sprite.Height / 2)) - ((alien.position.Y + alien.sprite.Height / 2)) <= 0 &&
                            (alien.position.Y - (alien.sprite.Height / 2)) - ((FastChasers[index].position.Y + (FastChasers[index].sprite.Height / 2))) <= 0)
                        {
                            live--;

                            soundBank.PlayCue("explosion");

                            System.Threading.Thread.Sleep(3000);

                            KillLasers();

                            LoadContent();
                        }

                        else if (FastChasers[index].timer == 3)
                        {
                            if (alien.position.X > FastChasers[index].position.X)
                            {
                                FastChasers[index].position.X += FastChasers[index].velocity.X;
                            }
                            else if (alien.position.X < FastChasers[index].position.X)
                            {
                                FastChasers[index].position.X -= FastChasers[index].velocity.X;
                            }

                            if (alien.position.Y > FastChasers[index].position.Y)
                            {
                                FastChasers[index].position.Y += FastChasers[index].velocity.Y;
                            }
                            else if (alien.position.Y < FastChasers[index].position.Y)
                            {
                                FastChasers[index].position.Y -= FastChasers[index].velocity.Y;
                            }

                            FastChasers[index].timer = 0;

                            if ((FastChasers[index].position.X + FastChasers[index].sprite.Width / 2) >= 775)
                                FastChasers[index].position.X = 775 - FastChasers[index].sprite.Width / 2;

                            if ((FastChasers[index].position.Y + FastChasers[index].sprite.Height / 2) >= 575)
                                FastChasers[index].position.Y = 575 - FastChasers[index].sprite.Height / 2;

                            if ((FastChasers[index].position.X - FastChasers[index].sprite.Width / 2) <= 25)
                                FastChasers[index].position.X = 25 + FastChasers[index].sprite.Width / 2;

                            if ((FastChasers[index].position.Y - FastChasers[index].sprite.Height / 2) <= 55)
                                FastChasers[index].position.Y = 55 + FastChasers[index].sprite.Height / 2;
                        }
                    }
                }
            }

            // Titans join at stage 4.
            if (level == 4 || level == 5)
            {
                for (index = 0; index < 10; index++)
                {
                    if (Titans[index].life > 0)
                    {
                        Titans[index].timer++;

                        if ((Titans[index].position.X - (Titans[index].sprite.Width / 2)) - ((alien.position.X + alien.sprite.Width / 2)) <= 0 &&
                            (alien.position.X - (alien.sprite.Width / 2)) - ((Titans[index].position.X + (Titans[index].sprite.Width / 2))) <= 0 &&
                            (Titans[index].position.Y - (Titans[index].sprite.Height / 2)) - ((alien.position.Y + alien.sprite.Height / 2)) <= 0 &&
                            (alien.position.Y - (alien.sprite.Height / 2)) - ((Titans[index].position.Y + (Titans[index].sprite.Height / 2))) <= 0)
                        {
                            live--;

                            soundBank.PlayCue("explosion");

                            System.Threading.Thread.Sleep(3000);

                            KillLasers();

                            LoadContent();
                        }

                        else if (Titans[index].timer == 3)
                        {
                            a = RandNum.Next(2);

                            if (a == 1)
                            {
                                Titans[index].position.X += Titans[index].velocity.X;
                            }
                            else
                            {
                                Titans[index].position.X -= Titans[index].velocity.X;
                            }

                            a = RandNum.Next(2);

                            if (a == 1)
                            {
                                Titans[index].position.Y += Titans[index].velocity.Y;
                            }
                            else
                            {
                                Titans[index].position.Y -= Titans[index].velocity.Y;
                            }

                            Titans[index].timer = 0;

                            if ((Titans[index].position.X + Titans[index].sprite.Width / 2) >= 775)
                                Titans[index].position.X = 775 - Titans[index].sprite.Width / 2;

                            if ((Titans[index].position.Y + Titans[index].sprite.Height / 2) >= 575)
                                Titans[index].position.Y = 575 - Titans[index].sprite.Height / 2;

                            if ((Titans[index].position.X - Titans[index].sprite.Width / 2) <= 25)
                                Titans[index].position.X = 25 + Titans[index].sprite.Width / 2;

                            if ((Titans[index].position.Y - Titans[index].sprite.Height / 2) <= 55)
                                Titans[index].position.Y = 55 + Titans[index].sprite.Height / 2;
                        }
                    }
                }
            }

            // Zappers appear only at stage 5.
            if (level == 5)
            {
                for (index = 0; index < 10; index++)
                {
                    if (Zappers[index].life > 0)
                    {
                        Zappers[index].timer++;

                        if ((Zappers[index].position.X - (Zappers[index].sprite.Width / 2)) - ((alien.position.X + alien.sprite.Width / 2)) <= 0 &&
                            (alien.position.X - (alien.sprite.Width / 2)) - ((Zappers[index].position.X + (Zappers[index].sprite.Width / 2))) <= 0 &&
                            (Zappers[index].position.Y - (Zappers[index].sprite.Height / 2)) - ((alien.position.Y + alien.sprite.Height / 2)) <= 0 &&
                            (alien.position.Y - (alien.sprite.Height / 2)) - ((Zappers[index].position.Y + (Zappers[index].sprite.Height / 2))) <= 0)
                        {
                            live--;

                            soundBank.PlayCue("explosion");

                            System.Threading.Thread.Sleep(3000);

                            KillLasers();

                            LoadContent();
                        }

                        else if (Zappers[index].timer == 15)
                        {
                            // Scaling by the sum of the absolute components makes abs(c)+abs(d)
                            // equal 30. Example: a=300, b=-100 gives a sum of 400, c=22.5 and
                            // d=-7.5; MakeLaser then quarters these to 5.625 and -1.875 per tick.
                            // The sum is never 0 here, because a zapper at the player's position
                            // would have matched the touch test above.
                            a = alien.position.X - Zappers[index].position.X;
                            b = alien.position.Y - Zappers[index].position.Y;
                            c = 30f * (a / (Math.Abs(a) + Math.Abs(b)));
                            d = 30f * (b / (Math.Abs(a) + Math.Abs(b)));

                            // false marks a robot shot. MakeLaser gives it the Laser2 sprite and
                            // quarter speed, and it can hit the player and humans but not robots.
                            MakeLaser(c, d, Zappers[index].position.X, Zappers[index].position.Y, false);

                            a = RandNum.Next(2);

                            if (a == 1)
                            {
                                Zappers[index].position.X += Zappers[index].velocity.X;
                            }
                            else
                            {
                                Zappers[index].position.X -= Zappers[index].velocity.X;
                            }

                            a = RandNum.Next(2);

                            if (a == 1)
                            {
                                Zappers[index].position.Y += Zappers[index].velocity.Y;
                            }
                            else
                            {
                                Zappers[index].position.Y -= Zappers[index].velocity.Y;
                            }

                            Zappers[index].timer = 0;

                            if ((Zappers[index].position.X + Zappers[index].sprite.Width / 2) >= 775)
                                Zappers[index].position.X = 775 - Zappers[index].sprite.Width / 2;

                            if ((Zappers[index].position.Y + Zappers[index].sprite.Height / 2) >= 575)
                                Zappers[index].position.Y = 576 - Zappers[index].sprite.Height / 2;

                            if ((Zappers[index].position.X - Zappers[index].sprite.Width / 2) <= 25)
                                Zappers[index].position.X = 25 + Zappers[index].sprite.Width / 2;

                            if ((Zappers[index].position.Y - Zappers[index].sprite.Height / 2) <= 55)
                                Zappers[index].position.Y = 55 + Zappers[index].sprite.Height / 2;
                        }
                    }
                }
            }

            // Humans are moved and tested at every stage, whatever the level.
            for (index = 0; index < 10; index++)
            {
                if (Humans[index].life > 0)
                {
                    Humans[index].timer++;

                    // Touching a human rescues it. Its life drops from 1 to 0, so this scores 500
                    // once, adds toward an extra life and plays the greeting cue.
                    if ((Humans[index].position.X - (Humans[index].sprite.Width / 2)) - ((alien.position.X + alien.sprite.Width / 2)) <= 0 &&
                        (alien.position.X - (alien.sprite.Width / 2)) - ((Humans[index].position.X + (Humans[index].sprite.Width / 2))) <= 0 &&
                        (Humans[index].position.Y - (Humans[index].sprite.Height / 2)) - ((alien.position.Y + alien.sprite.Height / 2)) <= 0 &&
                        (alien.position.Y - (alien.sprite.Height / 2)) - ((Humans[index].position.Y + (Humans[index].sprite.Height / 2))) <= 0)
                    {
                        Humans[index].life--;

                        points += 500;

                        scoreTemp += 500;

                        soundBank.PlayCue("hello");
                    }

                    else if (Humans[index].timer == 10)
                    {
                        rand = RandNum.Next(2);

                        if (rand == 1)
                        {
                            Humans[index].position.X += Humans[index].velocity.X;
                        }
                        else
                        {
                            Humans[index].position.X -= Humans[index].velocity.X;
                        }

                        rand = RandNum.Next(2);

                        if (rand == 1)
                        {
                            Humans[index].position.Y += Humans[index].velocity.Y;
                        }
                        else
                        {
                            Humans[index].position.Y -= Humans[index].velocity.Y;
                        }

                        Humans[index].timer = 0;

                        if ((Humans[index].position.X + Humans[index].sprite.Width / 2) >= 775)
                            Humans[index].position.X = 775 - Humans[index].sprite.Width / 2;

                        if ((Humans[index].position.Y + Humans[index].sprite.Height / 2) >= 575)
                            Humans[index].position.Y = 575 - Humans[index].sprite.Height / 2;

                        if ((Humans[index].position.X - Humans[index].sprite.Width / 2) <= 25)
                            Humans[index].position.X = 25 + Humans[index].sprite.Width / 2;

                        if ((Humans[index].position.Y - Humans[index].sprite.Height / 2) <= 55)
                            Humans[index].position.Y = 55 + Humans[index].sprite.Height / 2;
                    }
                }
            }

            for (i = 0; i < 30; i++)
            {
                // Only slots with life 1 are in flight. Free slots are skipped and are never
                // drawn.
                if (Lasers[i].life == 1)
                {
                    // Faction false is a robot shot. It is tested against the player and the
                    // humans only.
                    if (!Lasers[i].faction)
                    {
                        if ((Lasers[i].position.X - (Lasers[i].sprite.Width / 2)) - ((alien.position.X + alien.sprite.Width / 2)) <= 0 &&
                        (alien.position.X - (alien.sprite.Width / 2)) - ((Lasers[i].position.X + (Lasers[i].sprite.Width / 2))) <= 0 &&
                        (Lasers[i].position.Y - (Lasers[i].sprite.Height / 2)) - ((alien.position.Y + alien.sprite.Height / 2)) <= 0 &&
                        (alien.position.Y - (alien.sprite.Height / 2)) - ((Lasers[i].position.Y + (Lasers[i].sprite.Height / 2))) <= 0)
                        {
                            // The shot is retired before the death sequence. KillLasers then
                            // clears the rest of the pool, and LoadContent resets the stage as for
                            // a touch death.
                            Lasers[i].life = 0;

                            live--;

                            soundBank.PlayCue("explosion");

                            System.Threading.Thread.Sleep(3000);

                            KillLasers();

                            LoadContent();
                        }

                        // A robot shot that hits a human removes it with no points, and the human
                        // is still gone after a restart. The shot is retired, but the inner loop
                        // keeps running, so one shot can hit several overlapping humans in the
                        // same tick.
                        for (index = 0; index < 10; index++)
                        {
                            if (Humans[index].life > 0)
                            {
                                if ((Lasers[i].position.X - (Lasers[i].sprite.Width / 2)) - ((Humans[index].position.X + Humans[index].sprite.Width / 2)) <= 0 &&
                                   (Humans[index].position.X - (Humans[index].sprite.Width / 2)) - ((Lasers[i].position.X + (Lasers[i].sprite.Width / 2))) <= 0 &&
                                   (Lasers[i].position.Y - (Lasers[i].sprite.Height / 2)) - ((Humans[index].position.Y + Humans[index].sprite.Height / 2)) <= 0 &&
                                   (Humans[index].position.Y - (Humans[index].sprite.Height / 2)) - ((Lasers[i].position.Y + (Lasers[i].sprite.Height / 2))) <= 0)
                                {
                                    Lasers[i].life = 0;

                                    Humans[index].life -= 1;

                                    soundBank.PlayCue("ohno");
                                }
                            }
                        }
                    }
                    else
                    {
                        for (index = 0; index < 30; index++)
                        {
                            if (Chasers[index].life > 0)
                            {
                                if ((Lasers[i].position.X - (Lasers[i].sprite.Width / 2)) - ((Chasers[index].position.X + Chasers[index].sprite.Width / 2)) <= 0 &&
                                   (Chasers[index].position.X - (Chasers[index].sprite.Width / 2)) - ((Lasers[i].position.X + (Lasers[i].sprite.Width / 2))) <= 0 &&
                                   (Lasers[i].position.Y - (Lasers[i].sprite.Height / 2)) - ((Chasers[index].position.Y + Chasers[index].sprite.Height / 2)) <= 0 &&
                                   (Chasers[index].position.Y - (Chasers[index].sprite.Height / 2)) - ((Lasers[i].position.Y + (Lasers[i].sprite.Height / 2))) <= 0)
                                {
                                    Lasers[i].life = 0;

                                    // Chasers have 1 life, so every hit here destroys one: 100
                                    // points and one kill counted.
                                    Chasers[index].life--;

                                    points += 100;

                                    scoreTemp += 100;

                                    soundBank.PlayCue("explosion");

                                    count++;
                                }
                            }
                        }

                        // Only the hit that brings life to 0 scores. Example: a fresh strong
                        // chaser at 4 absorbs three shots silently, and the fourth gives 200
                        // points, the explosion and one kill.
                        for (index = 0; index < 10; index++)
                        {
                            if (StrongChasers[index].life > 0)
                            {
                                if ((Lasers[i].position.X - (Lasers[i].sprite.Width / 2)) - ((StrongChasers[index].position.X + StrongChasers[index].sprite.Width / 2)) <= 0 &&
                                   (StrongChasers[index].position.X - (StrongChasers[index].sprite.Width / 2)) - ((Lasers[i].position.X + (Lasers[i].sprite.Width / 2))) <= 0 &&
                                   (Lasers[i].position.Y - (Lasers[i].sprite.Height / 2)) - ((StrongChasers[index].position.Y + StrongChasers[index].sprite.Height / 2)) <= 0 &&
                                   (StrongChasers[index].position.Y - (StrongChasers[index].sprite.Height / 2)) - ((Lasers[i].position.Y + (Lasers[i].sprite.Height / 2))) <= 0)
                                {
                                    Lasers[i].life = 0;

                                    StrongChasers[index].life--;

                                    if (StrongChasers[index].life == 0)
                                    {
                                        points += 200;

                                        scoreTemp += 200;

                                        soundBank.PlayCue("explosion");

                                        count++;
                                    }
                                }
                            }
                        }

                        for (index = 0; index < 10; index++)
                        {
                            if (FastChasers[index].life > 0)
                            {
                                if ((Lasers[i].position.X - (Lasers[i].sprite.Width / 2)) - ((FastChasers[index].position.X + FastChasers[index].sprite.Width / 2)) <= 0 &&
                                   (FastChasers[index].position.X - (FastChasers[index].sprite.Width / 2)) - ((Lasers[i].position.X + (Lasers[i].sprite.Width / 2))) <= 0 &&
                                   (Lasers[i].position.Y - (Lasers[i].sprite.Height / 2)) - ((FastChasers[index].position.Y + FastChasers[index].sprite.Height / 2)) <= 0 &&
                                   (FastChasers[index].position.Y - (FastChasers[index].sprite.Height / 2)) - ((Lasers[i].position.Y + (Lasers[i].sprite.Height / 2))) <= 0)
                                {
                                    Lasers[i].life = 0;

                                    FastChasers[index].life--;

                                    // Fast chasers die in one hit and are worth 200.
                                    points += 200;

                                    scoreTemp += 200;

                                    soundBank.PlayCue("explosion");

                                    count++;
                                }
                            }
                        }

                        for (index = 0; index < 10; index++)
                        {
                            if (Titans[index].life > 0)
                            {
                                if ((Lasers[i].position.X - (Lasers[i].sprite.Width / 2)) - ((Titans[index].position.X + Titans[index].sprite.Width / 2)) <= 0 &&
                                   (Titans[index].position.X - (Titans[index].sprite.Width / 2)) - ((Lasers[i].position.X + (Lasers[i].sprite.Width / 2))) <= 0 &&
                                   (Lasers[i].position.Y - (Lasers[i].sprite.Height / 2)) - ((Titans[index].position.Y + Titans[index].sprite.Height / 2)) <= 0 &&
                                   (Titans[index].position.Y - (Titans[index].sprite.Height / 2)) - ((Lasers[i].position.Y + (Lasers[i].sprite.Height / 2))) <= 0)
                                {
                                    Lasers[i].life = 0;

                                    Titans[index].life--;

                                    // As with strong chasers, only the eighth hit on a titan
                                    // scores its 500 points and counts as a kill.
                                    if (Titans[index].life == 0)
                                    {
                                        points += 500;

                                        scoreTemp += 500;

                                        soundBank.PlayCue("explosion");

                                        count++;
                                    }
                                }
                            }
                        }

                        for (index = 0; index < 10; index++)
                        {
                            if (Zappers[index].life > 0)
                            {
                                if ((Lasers[i].position.X - (Lasers[i].sprite.Width / 2)) - ((Zappers[index].position.X + Zappers[index].sprite.Width / 2)) <= 0 &&
                                   (Zappers[index].position.X - (Zappers[index].sprite.Width / 2)) - ((Lasers[i].position.X + (Lasers[i].sprite.Width / 2))) <= 0 &&
                                   (Lasers[i].position.Y - (Lasers[i].sprite.Height / 2)) - ((Zappers[index].position.Y + Zappers[index].sprite.Height / 2)) <= 0 &&
                                   (Zappers[index].position.Y - (Zappers[index].sprite.Height / 2)) - ((Lasers[i].position.Y + (Lasers[i].sprite.Height / 2))) <= 0)
                                {
                                    Lasers[i].life = 0;

                                    Zappers[index].life--;

                                    // Zappers die in one hit and are worth 300.
                                    points += 300;

                                    scoreTemp += 300;

                                    soundBank.PlayCue("explosion");

                                    count++;
                                }
                            }
                        }

                        // A player shot also removes a human it touches, with no points. The human
                        // stays gone for the rest of the stage.
                        for (index = 0; index < 10; index++)
                        {
                            if (Humans[index].life > 0)
                            {
                                if ((Lasers[i].position.X - (Lasers[i].sprite.Width / 2)) - ((Humans[index].position.X + Humans[index].sprite.Width / 2)) <= 0 &&
                                   (Humans[index].position.X - (Humans[index].sprite.Width / 2)) - ((Lasers[i].position.X + (Lasers[i].sprite.Width / 2))) <= 0 &&
                                   (Lasers[i].position.Y - (Lasers[i].sprite.Height / 2)) - ((Humans[index].position.Y + Humans[index].sprite.Height / 2)) <= 0 &&
                                   (Humans[index].position.Y - (Humans[index].sprite.Height / 2)) - ((Lasers[i].position.Y + (Lasers[i].sprite.Height / 2))) <= 0)
                                {
                                    Lasers[i].life = 0;

                                    Humans[index].life -= 1;

                                    soundBank.PlayCue("ohno");
                                }
                            }
                        }
                    }

                    // The laser moves after the hit tests, so each test uses the position from the
                    // previous tick. A player shot moves 30 px per tick.
                    Lasers[i].position.X += Lasers[i].velocity.X;

                    Lasers[i].position.Y += Lasers[i].velocity.Y;

                    // A shot whose box reaches any wall is retired. Its slot becomes free for
                    // MakeLaser on a later call.
                    if ((Lasers[i].position.X + (Lasers[i].sprite.Width / 2)) >= 775 ||
                        (Lasers[i].position.Y + (Lasers[i].sprite.Height / 2)) >= 575 ||
                        (Lasers[i].position.X - (Lasers[i].sprite.Width / 2)) <= 25 ||
                        (Lasers[i].position.Y - (Lasers[i].sprite.Height / 2)) <= 55)
                    {
                        Lasers[i].life = 0;
                    }
                }

                // Kills are subtracted once per laser slot, inside the laser loop, and count is
                // zeroed after each slot. The stage counter goes down by exactly the kills made by
                // that slot.
                if (level == 1)
                {
                    lvl1Bots -= count;
                }
                else if (level == 2)
                {
                    lvl2Bots -= count;
                }
                else if (level == 3)
                {
                    lvl3Bots -= count;
                }
                else if (level == 4)
                {
                    lvl4Bots -= count;
                }
                else if (level == 5)
                {
                    lvl5Bots -= count;
                }

                count = 0;
            }
        }

        /// <summary>
        /// Launches one shot from the first free pool slot. It sets the slot's facing, sprite and
        /// speed from the faction and places it at the given point, pulled inside the walls. If all
        /// 30 slots are in flight, the call does nothing and the shot is lost.
        /// </summary>
        protected void MakeLaser(float velX, float velY, float posX, float posY, bool fac)
        {
            // A local counter, so a call from MoveBots's zapper loop does not disturb the shared
            // index field that the loop runs on.
            int index = 0;

            for (index = 0; index < 30; index++)
            {
                if (Lasers[index].life == 0)
                {
                    // The rotation is chosen from the signs of the velocity. The angles in radians
                    // are: down π, up 0, right 3π/2, left π/2, down-right 7π/4, up-right 5π/4,
                    // down-left π/4, up-left 3π/4. Zapper shots seldom have an exact zero
                    // component, so they mostly take one of the four diagonal facings.
                    if (velX == 0 && velY > 0)
                    {
                        Lasers[index].rotation = MathHelper.Pi;  // FACING DOWN

                    }
                    else if (velX == 0 && velY < 0)
                    {
                        Lasers[index].rotation = 0f;   // FACING UP

                    }
                    else if (velX > 0 && velY == 0)
                    {
                        Lasers[index].rotation = 4.712389f;   // FACING RIGHT
                    }
                    else if (velX < 0 && velY == 0)
                    {
                        Lasers[index].rotation = MathHelper.PiOver2;  //  FACING LEFT
                    }
                    else if (velX > 0 && velY > 0)
                    {
                        Lasers[index].rotation = 5.4977875f;   // FACING DOWN RIGHT
                    }
                    else if (velX > 0 && velY < 0)
                    {
                        Lasers[index].rotation = 3.926991f;   // FACING UP RIGHT
                    }
                    else if (velX < 0 && velY > 0)
                    {
                        Lasers[index].rotation = MathHelper.PiOver4;  //  FACING DOWN LEFT
                    }
                    else if (velX < 0 && velY < 0)
                    {
                        Lasers[index].rotation = 2.3561945f;   // FACING UP LEFT
                    }

                    Lasers[index].faction = fac;

                    // A player shot keeps its full velocity, 30 px per tick straight or 15 on each
                    // axis diagonally, and takes the Laser1 sprite.
                    if (Lasers[index].faction)
                    {
                        Lasers[index].velocity.X = velX;

                        Lasers[index].velocity.Y = velY;

                        Lasers[index].sprite = this.Laser1.sprite;
                    }
                    else
                    {
                        // A robot shot travels at a quarter of the speed it was given. A zapper's
                        // 30-unit aim becomes 7.5 px per tick in total across both axes.
                        Lasers[index].velocity.X = velX / 4;

                        Lasers[index].velocity.Y = velY / 4;

                        Lasers[index].sprite = this.Laser2.sprite;
                    }

                    Lasers[index].position.X = posX;

                    Lasers[index].position.Y = posY;

                    // These four checks pull a spawn point that lies past a wall back to one pixel
                    // inside the wall line on that side.
                    if ((Lasers[index].position.X - (Lasers[index].sprite.Width / 2)) <= 25)
                        Lasers[index].position.X = 26f;

                    if ((Lasers[index].position.X + (Lasers[index].sprite.Width / 2)) >= 775)
                        Lasers[index].position.X = 774f;

                    if ((Lasers[index].position.Y - (Lasers[index].sprite.Height / 2)) <= 55)
                        Lasers[index].position.Y = 56f;

                    if ((Lasers[index].position.Y + (Lasers[index].sprite.Height / 2)) >= 575)
                        Lasers[index].position.Y = 574f;

                    // Setting life to 1 last brings the slot into play only after it is fully set
                    // up.
                    Lasers[index].life = 1;

                    soundBank.PlayCue("laser");

                    // break stops the search, so each call fills at most one slot.
                    break;
                }
            }
        }

        /// <summary>
        /// Frees every pool slot. This runs after each death, at each stage change and on a win, so
        /// no shot carries over.
        /// </summary>
        protected void KillLasers()
        {
            for (int index = 0; index < 30; index++)
            {
                Lasers[index].life = 0;
            }
        }

        /// <summary>
        /// Allows the game to run logic such as updating the world,
        /// checking for collisions, gathering input, and playing audio.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Update(GameTime gameTime)
        {
            GamePadState currentState;

            KeyboardState keyboardState;

            // The gamepad Back button ends the game at once, before any other state is touched.
            if (GamePad.GetState(PlayerIndex.One).Buttons.Back == ButtonState.Pressed)
                Exit();


            // Blocks for 8 seconds while the start screen stays up. The screen was drawn by the
            // Draw call that set pause. Draw is then called directly to render the field before
            // the tick goes on.
            if (pause)
            {
                System.Threading.Thread.Sleep(8000);

                pause = false;

                Draw(gameTime);
            }

            // Reaching -1 lives ends the game. Every counter goes back to its starting value and
            // level 0 makes the next LoadContent rebuild everything.
            if (live == -1)
            {
                lose = true;

                lvl1Bots = 30;

                lvl2Bots = 40;

                lvl3Bots = 50;

                lvl4Bots = 60;

                lvl5Bots = 70;

                points = 0;

                live = 3;

                level = 0;

                scoreTemp = 0;

                started = false;

                // With pause and lose both set, the direct Draw plays the ending cue and calls
                // LoadContent. LoadContent then blocks 8 seconds and clears pause before it
                // rebuilds. started is false, so the following Draw shows the start screen again.
                pause = true;

                Draw(gameTime);
            }
            else
            {
                // Any excess over the threshold is dropped. Example: scoreTemp at 9900 plus a 500
                // rescue gives 10400, which grants one life and resets the count to 0, not 400.
                if (scoreTemp >= 10000)
                {
                    live++;

                    scoreTemp = 0;
                }

                // Stage 1 is cleared. Every pool used by stage 2 is marked -1 so the placement
                // calls revive all of it at full life, including robots destroyed earlier. The
                // player is recentred and the game freezes for 2 seconds. The checks that follow
                // see a fresh counter of 40, so stages never advance twice in one tick.
                if (level == 1 && lvl1Bots == 0)
                {
                    level = 2;

                    KillLasers();

                    alien.position.X = 400f;

                    alien.position.Y = 330f;

                    for (index = 0; index < 30; index++)
                    {
                        Chasers[index].life = -1;
                    }

                    for (index = 0; index < 10; index++)
                    {
                        StrongChasers[index].life = -1;

                        Humans[index].life = -1;
                    }

                    ChaserPos();

                    SChaserPos();

                    HumanPos();

                    System.Threading.Thread.Sleep(2000);
                }

                // Same transition into stage 3. Fast chasers are now marked and placed as well.
                if (level == 2 && lvl2Bots == 0)
                {
                    level = 3;

                    KillLasers();

                    alien.position.X = 400f;

                    alien.position.Y = 330f;

                    for (index = 0; index < 30; index++)
                    {
                        Chasers[index].life = -1;
                    }

                    for (index = 0; index < 10; index++)
                    {
                        StrongChasers[index].life = -1;

                        FastChasers[index].life = -1;

                        Humans[index].life = -1;
                    }

                    ChaserPos();

                    SChaserPos();

                    FChaserPos();

                    HumanPos();

                    System.Threading.Thread.Sleep(2000);
                }

                // Transition into stage 4. Titans are added with 8 life each.
                if (level == 3 && lvl3Bots == 0)
                {
                    level = 4;

                    KillLasers();

                    alien.position.X = 400f;

                    alien.position.Y = 330f;

                    for (index = 0; index < 30; index++)
                    {
                        Chasers[index].life = -1;
                    }

                    for (index = 0; index < 10; index++)
                    {
                        StrongChasers[index].life = -1;

                        FastChasers[index].life = -1;

                        Titans[index].life = -1;

                        Humans[index].life = -1;
                    }

                    ChaserPos();

                    SChaserPos();

                    FChaserPos();

                    TitanPos();

                    HumanPos();

                    System.Threading.Thread.Sleep(2000);
                }

                // Transition into stage 5, where all five robot kinds are in play, 70 robots in
                // all.
                if (level == 4 && lvl4Bots == 0)
                {
                    level = 5;

                    KillLasers();

                    alien.position.X = 400f;

                    alien.position.Y = 330f;

                    for (index = 0; index < 30; index++)
                    {
                        Chasers[index].life = -1;
                    }

                    for (index = 0; index < 10; index++)
                    {
                        StrongChasers[index].life = -1;

                        FastChasers[index].life = -1;

                        Titans[index].life = -1;

                        Zappers[index].life = -1;

                        Humans[index].life = -1;
                    }

                    ChaserPos();

                    SChaserPos();

                    FChaserPos();

                    TitanPos();

                    ZapperPos();

                    HumanPos();

                    System.Threading.Thread.Sleep(2000);
                }

                // Clearing stage 5 wins the game. The same reset as a loss runs, but win is set,
                // so Draw plays the ending cue and rebuilds from level 0 after the 8-second block.
                if (level == 5 && lvl5Bots == 0)
                {
                    KillLasers();

                    win = true;

                    lvl1Bots = 30;

                    lvl2Bots = 40;

                    lvl3Bots = 50;

                    lvl4Bots = 60;

                    lvl5Bots = 70;

                    points = 0;

                    live = 3;

                    level = 0;

                    scoreTemp = 0;

                    started = false;

                    pause = true;

                    Draw(gameTime);
                }



                // Face buttons fire: A down, Y up, B right, X left. Each single-button case
                // requires the other three to be up, and each two-button pair fires a diagonal at
                // 15 per axis. Any other combination fires nothing. Holding a button fires one
                // shot per tick until the pool runs out.
                currentState = GamePad.GetState(PlayerIndex.One);

                if (currentState.Buttons.A == ButtonState.Pressed && currentState.Buttons.Y != ButtonState.Pressed && currentState.Buttons.X != ButtonState.Pressed && currentState.Buttons.B != ButtonState.Pressed)
                {
                    // The shot starts a quarter-sprite up and left of the player's centre.
                    // Example: a 40 by 40 player at 400,330 spawns the shot at 390,320.
                    MakeLaser(0, 30, alien.position.X - alien.sprite.Width / 4, alien.position.Y - alien.sprite.Height / 4, true);
                }

                if (currentState.Buttons.Y == ButtonState.Pressed && currentState.Buttons.A != ButtonState.Pressed && currentState.Buttons.X != ButtonState.Pressed && currentState.Buttons.B != ButtonState.Pressed)
                {
                    MakeLaser(0, -30, alien.position.X - alien.sprite.Width / 4, alien.position.Y - alien.sprite.Height / 4, true);
                }

                if (currentState.Buttons.B == ButtonState.Pressed && currentState.Buttons.X != ButtonState.Pressed && currentState.Buttons.Y != ButtonState.Pressed && currentState.Buttons.A != ButtonState.Pressed)
                {
                    MakeLaser(30, 0, alien.position.X - alien.sprite.Width / 4, alien.position.Y - alien.sprite.Height / 4, true);
                }

                if (currentState.Buttons.X == ButtonState.Pressed && currentState.Buttons.B != ButtonState.Pressed && currentState.Buttons.Y != ButtonState.Pressed && currentState.Buttons.A != ButtonState.Pressed)
                {
                    MakeLaser(-30, 0, alien.position.X - alien.sprite.Width / 4, alien.position.Y - alien.sprite.Height / 4, true);
                }

                if (currentState.Buttons.A == ButtonState.Pressed && currentState.Buttons.B == ButtonState.Pressed && currentState.Buttons.Y != ButtonState.Pressed && currentState.Buttons.X != ButtonState.Pressed)
                {
                    MakeLaser(15, 15, alien.position.X - alien.sprite.Width / 4, alien.position.Y - alien.sprite.Height / 4, true);
                }

                if (currentState.Buttons.A == ButtonState.Pressed && currentState.Buttons.X == ButtonState.Pressed && currentState.Buttons.Y != ButtonState.Pressed && currentState.Buttons.B != ButtonState.Pressed)
                {
                    MakeLaser(-15, 15, alien.position.X - alien.sprite.Width / 4, alien.position.Y - alien.sprite.Height / 4, true);
                }

                if (currentState.Buttons.Y == ButtonState.Pressed && currentState.Buttons.B == ButtonState.Pressed && currentState.Buttons.A != ButtonState.Pressed && currentState.Buttons.X != ButtonState.Pressed)
                {
                    MakeLaser(15, -15, alien.position.X - alien.sprite.Width / 4, alien.position.Y - alien.sprite.Height / 4, true);
                }

                if (currentState.Buttons.Y == ButtonState.Pressed && currentState.Buttons.X == ButtonState.Pressed && currentState.Buttons.A != ButtonState.Pressed && currentState.Buttons.B != ButtonState.Pressed)
                {
                    MakeLaser(-15, -15, alien.position.X - alien.sprite.Width / 4, alien.position.Y - alien.sprite.Height / 4, true);
                }

                // Movement is scaled by stick deflection, from -1 to 1 on each axis. Y is
                // subtracted because pushing the stick up gives a positive value while screen Y
                // grows downward.
                alien.position.X += (alien.velocity.X * currentState.ThumbSticks.Left.X);

                alien.position.Y -= (alien.velocity.Y * currentState.ThumbSticks.Left.Y);

                alien.position.X += (alien.velocity.X * currentState.ThumbSticks.Left.X);

                alien.position.Y -= (alien.velocity.Y * currentState.ThumbSticks.Left.Y);



                // W, A, S and D mirror the face buttons for firing, with the same rule that only
                // one key, or one listed pair, may be down.
                keyboardState = Keyboard.GetState();

                if (keyboardState.IsKeyDown(Keys.S) && !keyboardState.IsKeyDown(Keys.A) &&
                    !keyboardState.IsKeyDown(Keys.W) && !keyboardState.IsKeyDown(Keys.D))
                {
                    MakeLaser(0, 30, alien.position.X - alien.sprite.Width / 4, alien.position.Y - alien.sprite.Height / 4, true);
                }

                if (keyboardState.IsKeyDown(Keys.W) && !keyboardState.IsKeyDown(Keys.A) &&
                    !keyboardState.IsKeyDown(Keys.S) && !keyboardState.IsKeyDown(Keys.D))
                {
                    MakeLaser(0, -30, alien.position.X - alien.sprite.Width / 4, alien.position.Y - alien.sprite.Height / 4, true);
                }

                if (keyboardState.IsKeyDown(Keys.D) && !keyboardState.IsKeyDown(Keys.A) &&
                    !keyboardState.IsKeyDown(Keys.W) && !keyboardState.IsKeyDown(Keys.S))
                {
                    MakeLaser(30, 0, alien.position.X - alien.sprite.Width / 4, alien.position.Y - alien.sprite.Height / 4, true);
                }

                if (keyboardState.IsKeyDown(Keys.A) && !keyboardState.IsKeyDown(Keys.S) &&
                    !keyboardState.IsKeyDown(Keys.W) && !keyboardState.IsKeyDown(Keys.D))
                {
                    MakeLaser(-30, 0, alien.position.X - alien.sprite.Width / 4, alien.position.Y - alien.sprite.Height / 4, true);
                }

                if (keyboardState.IsKeyDown(Keys.S) && keyboardState.IsKeyDown(Keys.D) &&
                    !keyboardState.IsKeyDown(Keys.W) && !keyboardState.IsKeyDown(Keys.A))
                {
                    MakeLaser(15, 15, alien.position.X - alien.sprite.Width / 4, alien.position.Y - alien.sprite.Height / 4, true);
                }

                if (keyboardState.IsKeyDown(Keys.S) && keyboardState.IsKeyDown(Keys.A) &&
                    !keyboardState.IsKeyDown(Keys.W) && !keyboardState.IsKeyDown(Keys.D))
                {
                    MakeLaser(-15, 15, alien.position.X - alien.sprite.Width / 4, alien.position.Y - alien.sprite.Height / 4, true);
                }

                if (keyboardState.IsKeyDown(Keys.W) && keyboardState.IsKeyDown(Keys.D) &&
                    !keyboardState.IsKeyDown(Keys.A) && !keyboardState.IsKeyDown(Keys.S))
                {
                    MakeLaser(15, -15, alien.position.X - alien.sprite.Width / 4, alien.position.Y - alien.sprite.Height / 4, true);
                }

                if (keyboardState.IsKeyDown(Keys.W) && keyboardState.IsKeyDown(Keys.A) &&
                    !keyboardState.IsKeyDown(Keys.S) && !keyboardState.IsKeyDown(Keys.D))
                {
                    MakeLaser(-15, -15, alien.position.X - alien.sprite.Width / 4, alien.position.Y - alien.sprite.Height / 4, true);
                }

                // The arrow keys move the player by a full velocity step per tick on each axis.
                // Holding two arrows moves diagonally.
                if (keyboardState.IsKeyDown(Keys.Up) == true)
                {
                    alien.position.Y -= alien.velocity.Y;
                }

                if (keyboardState.IsKeyDown(Keys.Down) == true)
                {
                    alien.position.Y += alien.velocity.Y;
                }

                if (keyboardState.IsKeyDown(Keys.Left) == true)
                {
                    alien.position.X -= alien.velocity.X;
                }

                if (keyboardState.IsKeyDown(Keys.Right) == true)
                {
                    alien.position.X += alien.velocity.X;
                }



                // The player is clamped inside the same walls as the robots, after all input is
                // applied and before MoveBots tests for collisions.
                if ((alien.position.X + (alien.sprite.Width / 2)) >= 775)
                    alien.position.X = 775 - alien.sprite.Width / 2;

                if ((alien.position.Y + (alien.sprite.Height / 2)) >= 575)
                    alien.position.Y = 575 - alien.sprite.Height / 2;

                if ((alien.position.X - (alien.sprite.Width / 2)) <= 25)
                    alien.position.X = 25 + alien.sprite.Width / 2;

                if ((alien.position.Y - (alien.sprite.Height / 2)) <= 55)
                    alien.position.Y = 55 + alien.sprite.Height / 2;

                // Robots, humans and lasers advance only on ticks without a game over. The ending
                // ticks above skip them entirely.
                MoveBots();
            }

            base.Update(gameTime);
        }

        /// <summary>
        /// This is called when the game should draw itself.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Draw(GameTime gameTime)
        {
            // The device is cleared every frame. The win and lose branches draw nothing else, so
            // that frame shows only the clear colour.
            graphics.GraphicsDevice.Clear(Color.CornflowerBlue);

            // On a win or loss the flag is consumed here. LoadContent blocks 8 seconds because
            // pause is set, then rebuilds the game from level 0.
            if (win)
            {
                win = false;

                soundBank.PlayCue("win-lose");

                LoadContent();
            }
            else if (lose)
            {
                lose = false;

                soundBank.PlayCue("win-lose");

                LoadContent();
            }
            else if (!started)
            {
                started = true;

                pause = true;

                soundBank.PlayCue("start");

                spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);

                spriteBatch.Draw(startTexture, viewportRect, Color.White);

                spriteBatch.End();
            }
            else
            {
                // Draw order sets layering: the background first, then robots, humans and lasers,
                // with the player last so it is always on top.
                spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend); //THIS WILL DRAW THE GAME SCREEN

                spriteBatch.Draw(backgroundTexture, viewportRect, Color.White);

                for (index = 0; index < 30; index++)
                {
                    if (Chasers[index].life > 0)
                    {
                        // Sprites are drawn around their center field with rotation and scale 1,
                        // which fits the centre-based boxes used by the collision tests.
                        spriteBatch.Draw(Chasers[index].sprite, Chasers[index].position, null, Color.White, Chasers[index].rotation, Chasers[index].center, 1f, SpriteEffects.None, 0f);
                    }
                }

                // Each robot pool is drawn only at the stages where MoveBots also moves it, so
                // pools not yet in play stay hidden.
                if (level == 2 || level == 3 || level == 4 || level == 5)
                {
                    for (index = 0; index < 10; index++)
                    {
                        if (StrongChasers[index].life > 0)
                        {
                            spriteBatch.Draw(StrongChasers[index].sprite, StrongChasers[index].position, null, Color.White, StrongChasers[index].rotation, StrongChasers[index].center, 1f, SpriteEffects.None, 0f);
                        }
                    }
                }

                if (level == 3 || level == 4 || level == 5)
                {
                    for (index = 0; index < 10; index++)
                    {
                        if (FastChasers[index].life > 0)
                        {
                            spriteBatch.Draw(FastChasers[index].sprite, FastChasers[index].position, null, Color.White, FastChasers[index].rotation, FastChasers[index].center, 1f, SpriteEffects.None, 0f);
                        }
                    }
                }

                if (level == 4 || level == 5)
                {
                    for (index = 0; index < 10; index++)
                    {
                        if (Titans[index].life > 0)
                        {
                            spriteBatch.Draw(Titans[index].sprite, Titans[index].position, null, Color.White, Titans[index].rotation, Titans[index].center, 1f, SpriteEffects.None, 0f);
                        }
                    }
                }

                if (level == 5)
                {
                    for (index = 0; index < 10; index++)
                    {
                        if (Zappers[index].life > 0)
                        {
                            spriteBatch.Draw(Zappers[index].sprite, Zappers[index].position, null, Color.White, Zappers[index].rotation, Zappers[index].center, 1f, SpriteEffects.None, 0f);
                        }
                    }
                }

                for (index = 0; index < 10; index++)
                {
                    if (Humans[index].life > 0)
                    {
                        spriteBatch.Draw(Humans[index].sprite, Humans[index].position, null, Color.White, Humans[index].rotation, Humans[index].center, 1f, SpriteEffects.None, 0f);
                    }
                }

                for (index = 0; index < 30; index++)
                {
                    // Only in-flight slots are drawn. Freed slots keep their last position but are
                    // skipped.
                    if (Lasers[index].life == 1)
                    {
                        spriteBatch.Draw(Lasers[index].sprite, Lasers[index].position, null, Color.White, Lasers[index].rotation, Lasers[index].center, 1f, SpriteEffects.None, 0f);
                    }
                }

                spriteBatch.Draw(alien.sprite, alien.position, null, Color.White, alien.rotation, alien.center, 1, SpriteEffects.None, 0f);

                // HUD text positions come from the anchors. On the 800 by 600 viewport: score
                // 0.1*800-50 = 30 by 0.1*600-50 = 10, and lives, stage and robots-left are the
                // same point moved 200, 300 and 400 px right.
                spriteBatch.DrawString(scoreFont, "Score: " + points.ToString(), new Vector2(score.X * viewportRect.Width - 50, score.Y * viewportRect.Height - 50), Color.Red);

                spriteBatch.DrawString(livesFont, "Lives: " + live.ToString(), new Vector2(lives.X * viewportRect.Width - 50 + 200, lives.Y * viewportRect.Height - 50), Color.Red);

                spriteBatch.DrawString(stageFont, "Stage: " + level.ToString(), new Vector2(stage.X * viewportRect.Width - 50 + 300, stage.Y * viewportRect.Height - 50), Color.Red);

                // Robots Left shows the kill counter for the current stage, which Update compares
                // against 0 to advance.
                if (level == 1)
                {
                    spriteBatch.DrawString(robotFont, "Robots Left: " + lvl1Bots.ToString(), new Vector2(robot.X * viewportRect.Width - 50 + 400, robot.Y * viewportRect.Height - 50), Color.Red);
                }
                if (level == 2)
                {
                    spriteBatch.DrawString(robotFont, "Robots Left: " + lvl2Bots.ToString(), new Vector2(robot.X * viewportRect.Width - 50 + 400, robot.Y * viewportRect.Height - 50), Color.Red);
                }
                if (level == 3)
                {
                    spriteBatch.DrawString(robotFont, "Robots Left: " + lvl3Bots.ToString(), new Vector2(robot.X * viewportRect.Width - 50 + 400, robot.Y * viewportRect.Height - 50), Color.Red);
                }
                if (level == 4)
                {
                    spriteBatch.DrawString(robotFont, "Robots Left: " + lvl4Bots.ToString(), new Vector2(robot.X * viewportRect.Width - 50 + 400, robot.Y * viewportRect.Height - 50), Color.Red);
                }
                if (level == 5)
                {
                    spriteBatch.DrawString(robotFont, "Robots Left: " + lvl5Bots.ToString(), new Vector2(robot.X * viewportRect.Width - 50 + 400, robot.Y * viewportRect.Height - 50), Color.Red);
                }



                spriteBatch.End();
            }

            base.Draw(gameTime);
        }
    }
}
