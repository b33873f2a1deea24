#region File Description
//-----------------------------------------------------------------------------
// Creature.cs
//
// Describes the player's character
//-----------------------------------------------------------------------------
#endregion
#region Using Statements
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
#endregion

namespace taldemex
{
    /// <summary>
    /// Holds everything about the player's character in one place: movement and wall collision, the
    /// countdown timer, the three power-up states, block attacks, gem pickups and the heads-up
    /// display. Update drives nearly all of it once per frame. The animator calls back into
    /// StartAttacking and StopAttacking, and gems call PickUpGem when they are collected.
    /// </summary>
    class Creature
    {
        /// <summary>
        /// Cooldown in seconds for the door. Update counts leaveTimer down only while CanLeave is
        /// false and sets CanLeave back to true once it reaches zero. The constructor and UseDoor
        /// reload leaveTimer to this value.
        /// </summary>
        const float leaveTime = .75f;
        Texture2D pixel;

        GameManager game;
        /// <summary>
        /// sprite is the main 16 by 6 frame sheet. The aura sprites are overlays that Draw
        /// positions on top of it while the matching power-up state is active.
        /// </summary>
        public Sprite sprite, berserkSprite, shockwaveSprite, whirlwindSprite, whirlwindBackground;
        /// <summary>
        /// Pixels moved per Update for a unit direction. It is switched between normalSpeed and the
        /// per-power-up speeds by the Start and End methods.
        /// </summary>
        float speed;
        /// <summary>
        /// Created and started in StartWhirlwind. It is stopped by EndWhirlwind, Die and
        /// ReturnToNormal, and paused or resumed only while the creature is in the whirlwind state.
        /// </summary>
        Cue whirlwindAudio;
        /// <summary>
        /// The last non-star gem collected. PickUpGem tells the previous one to StopHovering before
        /// replacing it, and Update clears the reference once that gem reports StoppedHovering.
        /// </summary>
        Gem hoveringGem;
        /// <summary>
        /// Star gems are collected by centre-to-centre distance within this many pixels. Every
        /// other gem is collected by overlapping draw rectangles.
        /// </summary>
        float starGrabRadius = 22;

        Player player;
        public bool Alive = true;
        float normalSpeed = 5;
        float berserkSpeed = 8;
        float whirlwindSpeed = 4;
        float shockwaveSpeed = 6;
        /// <summary>
        /// Base damage per hit. PickUpGem only ever raises it, and the power-up multipliers scale
        /// it when a block is struck.
        /// </summary>
        public int damage = 4;
        public bool
            CanAttack = true,
            CanLeave = true,
            CanMove = true,
            CanIlluminate = true,
            TimerActive = true;

        /// <summary>
        /// Length in seconds of each power-up. Starting any power-up reloads specialTimer with this
        /// value, so collecting the same power-up again restarts the full six seconds.
        /// </summary>
        float specialTime = 6;
        public CreatureState CreatureState;

        #region UI

        List<Sprite> uiSprites;
        /// <summary>
        /// Highest rank reached from rank gems. It is passed to blocks to decide whether they can
        /// break, it selects the particles and sounds in the attack methods, and it controls which
        /// check boxes ShowChecks reveals.
        /// </summary>
        public int rank;
        SpriteFont font, smallFont;

        TextSprite levelInfo;
        TextSprite highScoreText;
        TextSprite scoreText;
        TextSprite timerText;
        /// <summary>
        /// Tiles whose centre lies within this many pixels of the creature's Center are uncovered
        /// each frame while CanIlluminate is true.
        /// </summary>
        float visibilityRadius = 200;
        TextSprite gemCount;

        Sprite
            berserkIcon,
            whirlwindIcon,
            shockwaveIcon; 

        Sprite
            checkBoxRank1,
            checkBoxRank2,
            checkBoxRank3,
            checkBoxRank4,
            checkBoxRank5;

        #endregion
        /// <summary>
        /// Non-null exactly while the low-time warning is active. Update uses it as the flag that
        /// decides whether to start the warning or to cancel it.
        /// </summary>
        Cue timerWarning;
        Animator animator;
        /// <summary>
        /// Seconds left in the current power-up. Update counts it down only while one of the three
        /// power-up states is active.
        /// </summary>
        float specialTimer;

        public Level currentLevel;
        public int Score;
        public int HighScore = 10;

        /// <summary>
        /// Seconds left before the creature dies. It is decremented by elapsed game time, and a
        /// light green gem adds ten.
        /// </summary>
        public float Timer;
        /// <summary>
        /// Cooldown that keeps the "Secret wall" floater from appearing more than once every
        /// secretWallMessageTime seconds. It only counts down while TimerActive is true.
        /// </summary>
        float secretWallMessageTimer;
        /// <summary>
        /// Count of broken blocks per rank. BrokeBlock indexes it directly, so ranks 0 to 5 are the
        /// valid range.
        /// </summary>
        public int[] BlocksBroken = new int[6];
        float leaveTimer;

        public int DiamondsCollected;
        /// <summary>
        /// Countdown to the next whirlwind damage pulse. WhirlwindAttack fires a pulse when it is
        /// at or below zero.
        /// </summary>
        float whirlwindTimer;

        /// <summary>
        /// Cooldown between shockwaves. It is decremented only inside the power-up block of Update,
        /// and ShockwaveAttack requires it to be strictly below zero.
        /// </summary>
        float shockwaveTimer;

        #region Drawing
        /// <summary>
        /// Fist positions relative to the sprite centre when the rotation is zero: 20 px forward
        /// and 18 px to either side. AttackPoints rotates them to the current facing.
        /// </summary>
        Vector2 leftFistOffset = new Vector2(20, -18);
        Vector2 rightFistOffset = new Vector2(20, 18);
        #endregion

        float berserkDamageMultiplier = 3;
        float whirlwindDamageMultiplier = 2;

        /// <summary>
        /// Floating text messages. Update ticks them and drops those that become inactive, DrawUI
        /// draws them, and UseDoor clears them all.
        /// </summary>
        public List<Floater> Floaters;

        /// <summary>
        /// Radians added to the sprite rotation on each Move while in the whirlwind state.
        /// </summary>
        float whirlwindRotationSpeed = .4f;
        float whirlwindDamageDistance = 145;
        float whirlwindTime = .3f;
        /// <summary>
        /// Gems that WhirlwindGemGrab has chosen to pull toward the creature. Update moves them
        /// each frame and removes them from the list once they stop being idle.
        /// </summary>
        public List<Gem> WhirlwindGems;
        float gemGrabDistance = 130;
        float gemPullSpeed = 200;

        float shockwaveDamageMultiplier = 3;
        float shockwaveTime = .5f;

        Vector2 whirlwindBackgroundOffset = new Vector2(-75, -75);
        /// <summary>
        /// Direction stored by Move so that the collision code can tell which way the creature was
        /// travelling this frame.
        /// </summary>
        Vector2 directionThisFrame = Vector2.Zero;

        /// <summary>
        /// A visible fake blocker whose centre comes within this distance of the creature's Center
        /// is made invisible.
        /// </summary>
        float FakeBlockDistance = 60;
        float secretWallMessageTime = 10;

        /// <summary>
        /// The creature's Center as recorded at the very end of the previous Update.
        /// </summary>
        public Vector2 LastFramePosition;

        #region Accessors

        public bool IsBerserk { get { return CreatureState == CreatureState.Berserk; } }
        public bool IsWhirlwind { get { return CreatureState == CreatureState.Whirlwind; } }
        public bool IsShockwave { get { return CreatureState == CreatureState.Shockwave; } }
        
        /// <summary>
        /// Collision box covering the middle half of the draw rectangle. For example, a 64x64
        /// sprite drawn at (100, 200) gives the box (116, 216, 32, 32), so corners and edges of the
        /// art do not catch on walls.
        /// </summary>
        public Rectangle Rectangle
        {
            get
            {
                return new Rectangle(sprite.DrawRectangle.X + sprite.DrawRectangle.Width / 4, sprite.DrawRectangle.Y + sprite.DrawRectangle.Height / 4, sprite.Width / 2, sprite.Height / 2);
            }
        }

        /// <summary>
        /// True only when the entrance is uncovered, overlaps the collision box and is open. A
        /// covered or closed door always yields false.
        /// </summary>
        public bool TouchingEntrance
        {
            get
            {
                if (!currentLevel.Entrance.Covered)
                {
                    if (this.Rectangle.Intersects(currentLevel.Entrance.Rectangle))
                    {
                        return currentLevel.Entrance.Open;
                        
                    }
                }
                return false;
            }
        }
        public bool TouchingExit
        {
            get
            {
                if (!currentLevel.Exit.Covered)
                {
                    if (this.Rectangle.Intersects(currentLevel.Exit.Rectangle))
                    {
                        return currentLevel.Exit.Open;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Turns the two fist offsets by the current rotation and adds them to the sprite centre,
        /// truncating each result to a Point. At rotation pi/2, (20,-18) becomes (18,20) and
        /// (20,18) becomes (-18,20), so both fists sit 20 px toward +Y and 18 px to either side.
        /// </summary>
        public Point[] AttackPoints
        {
            get
            {
                Vector2 center = sprite.GetCenter;
                Vector2 r1 = this.rotate(leftFistOffset, sprite.Rotation);
                Vector2 r2 = this.rotate(rightFistOffset, sprite.Rotation);

                Vector2 p1 = new Vector2(center.X + r1.X, center.Y + r1.Y);
                Vector2 p2 = new Vector2(center.X + r2.X, center.Y + r2.Y);

                Point[] points = new Point[2];
                points[0] = new Point((int)p1.X, (int)p1.Y);
                points[1] = new Point((int)p2.X, (int)p2.Y);
                return points;
            }
        }

        /// <summary>
        /// Computed from sprite.Position plus half the sprite size, not from DrawRectangle.
        /// Distances for pickups, lighting and fake blocks are all measured from this point.
        /// </summary>
        public Vector2 Center
        {
            get { return new Vector2(sprite.Position.X + sprite.Width / 2, sprite.Position.Y + sprite.Height / 2); }
        }

        #endregion

        #region Public Methods
        /// <summary>
        /// Loads every texture and font it needs from game.Content. It sets draw layers so the body
        /// (.99) sits above the aura (.98), which sits above the whirlwind backdrop (.97), and
        /// builds the HUD elements. The spawn position is not set here; SetPosition provides it
        /// later.
        /// </summary>
        public Creature(GameManager game, Player player)
        {
            this.game = game;
            this.player = player;

            sprite = new Sprite(game.Content.Load<Texture2D>("Character/RockGuy_Spritesheet"), new Vector2());
            sprite.SetNumberOfHorizontalFrames(16);
            sprite.SetNumberOfVerticalFrames(6);
            sprite.LayerDepth = .99f;

            berserkSprite = new Sprite(game.Content.Load<Texture2D>("Character/Aura_Berserk"), new Vector2());
            berserkSprite.SetNumberOfHorizontalFrames(4);
            berserkSprite.LayerDepth = .98f;

            shockwaveSprite = new Sprite(game.Content.Load<Texture2D>("Character/Aura_Shockwave"), new Vector2());
            shockwaveSprite.SetNumberOfHorizontalFrames(4);
            shockwaveSprite.LayerDepth = .98f;

            whirlwindSprite = new Sprite(game.Content.Load<Texture2D>("Character/Aura_Whirlwind"), new Vector2());
            whirlwindSprite.SetNumberOfHorizontalFrames(4);
            whirlwindSprite.LayerDepth = .98f;

            whirlwindBackground = new Sprite(game.Content.Load<Texture2D>("Character/Whirlwind_Background"), new Vector2());
            whirlwindBackground.LayerDepth = .97f;
            whirlwindBackground.Origin = new Vector2(whirlwindBackground.Width / 2, whirlwindBackground.Height / 2);

            sprite.Origin = new Vector2(sprite.SourceRectangle.Width / 2, sprite.SourceRectangle.Height / 2);


            animator = new Animator(this, sprite);

            // Initial facing. Move sets rotation from Atan2(y, x), so pi/2 matches a direction of
            // (0, 1), which is toward +Y.
            sprite.Rotation = MathHelper.PiOver2;

            pixel = game.Content.Load<Texture2D>("Tiles/transparency");

            font = game.Content.Load<SpriteFont>("scoreFont");
            smallFont = game.Content.Load<SpriteFont>("HighScoreFont");
            // Shared X column for the high score text, the gem icons and the rank check boxes.
            int gemX = 920;
            scoreText = new TextSprite(font, "Score: " + Score, new Vector2(1210, 60));
            timerText = new TextSprite(font, "Time Left: " + Timer, new Vector2(CONSTANTS.SCREEN_WIDTH / 2, 60));
            highScoreText = new TextSprite(smallFont, "High Score: " + Score, new Vector2(gemX, 96));
            gemCount = new TextSprite(smallFont, "", new Vector2(0, 0));

            speed = normalSpeed;

            int gemSpacing = 55;
            int gemY = 430;
            uiSprites = new List<Sprite>{
                new Sprite(game.Content.Load<Texture2D>("Gems/Gem_Sapphire_Blue"), new Vector2(gemX, gemY)),
                new Sprite(game.Content.Load<Texture2D>("Gems/Gem_Amethyst_Purple"), new Vector2(gemX + gemSpacing, gemY)),
                new Sprite(game.Content.Load<Texture2D>("Gems/Gem_Opal_White"), new Vector2(gemX + gemSpacing * 2, gemY)),
                new Sprite(game.Content.Load<Texture2D>("Gems/Gem_Diamond_Clear"), new Vector2(gemX + gemSpacing * 3, gemY))
            };

            // gemY is reused for the check box column. The boxes land at 236, 266, 296, 326 and
            // 356, and the fifth is then nudged one pixel lower to 357.
            gemY = 236;
            int rankSpacing = 30;
            checkBoxRank1 = new Sprite(game.Content.Load<Texture2D>("UI/CheckBox"), new Vector2(gemX, gemY));
            checkBoxRank2 = new Sprite(game.Content.Load<Texture2D>("UI/CheckBox"), new Vector2(gemX, gemY + rankSpacing));
            checkBoxRank3 = new Sprite(game.Content.Load<Texture2D>("UI/CheckBox"), new Vector2(gemX, gemY + rankSpacing * 2));
            checkBoxRank4 = new Sprite(game.Content.Load<Texture2D>("UI/CheckBox"), new Vector2(gemX, gemY + rankSpacing * 3));
            checkBoxRank5 = new Sprite(game.Content.Load<Texture2D>("UI/CheckBox"), new Vector2(gemX, gemY + rankSpacing * 4));

            checkBoxRank1.Visible = false;
            checkBoxRank2.Visible = false;
            checkBoxRank3.Visible = false;
            checkBoxRank4.Visible = false;
            checkBoxRank5.Visible = false;
            checkBoxRank5.Position.Y += 1;


            uiSprites.Add(checkBoxRank1);
            uiSprites.Add(checkBoxRank2);
            uiSprites.Add(checkBoxRank3);
            uiSprites.Add(checkBoxRank4);
            uiSprites.Add(checkBoxRank5);

            levelInfo = new TextSprite(smallFont, "", new Vector2(70, 60));

            // Starts the door cooldown at its full length. It only matters once CanLeave has been
            // set false.
            leaveTimer = leaveTime;

            Floaters = new List<Floater>();
            WhirlwindGems = new List<Gem>();

            shockwaveIcon = new Sprite(game.Content.Load<Texture2D>("UI/PowerUp_Shockwave"), new Vector2(70, 100));
            berserkIcon = new Sprite(game.Content.Load<Texture2D>("UI/PowerUp_Berserk"), new Vector2(70, 100));
            whirlwindIcon = new Sprite(game.Content.Load<Texture2D>("UI/PowerUp_Whirlwind"), new Vector2(70, 100));
            RefreshUI();
        }

        public void SetTimer(int time)
        {
            this.Timer = time;
        }

        public void SetPosition(Vector2 position)
        {
            sprite.Position = position;
        }

        /// <summary>
        /// Runs one frame of the creature. The steps run in this order: timer, door cooldown,
        /// power-up countdown, movement and collision, attacks, doors, pickups, lighting, HUD text,
        /// floaters, pulled gems and fake blocks. Pausing on a disconnected pad does not end this
        /// frame early.
        /// </summary>
        public void Update(GameTime gameTime)
        {
            if (!player.IsGamePadConnected)
            {
                game.PauseGameplay();
            }

            // Follows the game's current level, so every later step in this frame works on the
            // same level after a door change.
            if (currentLevel != game.CurrentLevel)
            {
                currentLevel = game.CurrentLevel;
            }

            #region Timer
            if (this.TimerActive)
            {
                Timer -= (float)gameTime.ElapsedGameTime.TotalSeconds;
                // Requiring Alive means Die is reached only once through the timer, and Die's own
                // animator.Dying guard blocks any repeat calls.
                if (Timer <= 0 && Alive)
                {
                    Timer = 0;
                    this.Die();
                }
                // Low-time warning as a two-state switch. Dropping to 10 s or below plays the cue
                // once and turns the text red. Rising back above 10, for example 8 + 10 = 18 after
                // a light green gem, stops the cue and restores white.
                if (Timer <= 10 && timerWarning == null)
                {
                    timerWarning = game.audioManager.GetCue("Time_Out");
                    timerWarning.Play();
                    timerText.Color = Color.Red;
                }
                if (Timer > 10 && timerWarning != null)
                {
                    if (timerWarning.IsPlaying)
                    {
                        timerWarning.Stop(AudioStopOptions.Immediate);
                    }
                    timerWarning = null;
                    timerText.Color = Color.White;
                }
                if (secretWallMessageTimer > 0) {
                    secretWallMessageTimer -= (float)gameTime.ElapsedGameTime.TotalSeconds;
                }

            }



            #endregion

            #region Leave Level
            if (!CanLeave)
            {
                leaveTimer -= (float)gameTime.ElapsedGameTime.TotalSeconds;
                if (leaveTimer <= 0)
                {
                    CanLeave = true;
                    leaveTimer = 0;

                }
            }
            #endregion

            #region Treasure

            // Because CreatureState holds a single value, at most one End method runs when the
            // time runs out. The shockwave cooldown keeps counting during any of the three
            // power-up states.
            if (this.IsBerserk || this.IsShockwave || this.IsWhirlwind)
            {
                specialTimer -= (float)gameTime.ElapsedGameTime.TotalSeconds;
                if (specialTimer <= 0)
                {
                    if (this.IsBerserk)
                    {
                        EndBerserk();
                    }
                    if (this.IsWhirlwind)
                    {
                        EndWhirlwind();
                    }
                    if (this.IsShockwave)
                    {
                        EndShockwave();
                    }
                }
                shockwaveTimer -= (float)gameTime.ElapsedGameTime.TotalSeconds;
            }

            #endregion
            // Move runs even when the direction is zero, so the animator's velocity is reset to 0
            // and collisions are still resolved.
            if (CanMove)
            {
                Vector2 direction = new Vector2();

                #region Gamepad Input
                direction = player.GetDirection();
                #endregion

                Move(direction);
            }
            #region Attack Block
            // Whirlwind damages on its own timer without any button, and shockwave needs the
            // button plus an expired cooldown. In any other state the button sets the animator
            // attacking. Berserk sets it attacking every frame, whether or not the button is held.
            if (CanAttack)
            {
                if (IsWhirlwind)
                {
                    WhirlwindAttack(gameTime);
                    WhirlwindGemGrab(gameTime);
                }
                else if (IsShockwave)
                {
                    ShockwaveAttack(gameTime);
                }
                else if (player.IsPressingAction1 || IsBerserk)
                {
                    animator.Attacking = true;
                }
            }
            #endregion

            #region Enter/Exit Level
            // Doors are used only when the button is pressed, the door cooldown has finished and
            // the creature can move, so a dying creature cannot leave.
            if (player.IsPressingAction2 && CanLeave && CanMove)
            {
                UseDoor();
            }
            #endregion

            #region chest opening
            // Candidates come from GetPickups near Center. Non-star gems need overlapping draw
            // rectangles, while stars need their centre within starGrabRadius. Both cases also
            // require CanLeave to be true.
            foreach (Gem p in currentLevel.GetPickups(Center, 2))
            {
                if (p.type != Gems.star && CanLeave)
                {
                    Rectangle rect = this.sprite.DrawRectangle;
                    if (rect.Intersects(p.sprite.DrawRectangle))
                    {
                        p.Collect(this);
                    }
                }
                if (p.type == Gems.star && CanLeave && Vector2.Distance(this.Center, p.sprite.GetCenter) <= starGrabRadius) {
                    p.Collect(this);
                }
            }
            #endregion

            #region Whirley Lighting
            if (IsWhirlwind)
            {
                // Spins the whirlwind backdrop by 0.05 radians per frame. This is independent of
                // the body's own spin in Move.
                whirlwindBackground.Rotation += .05f;
            }
            #endregion

            #region Lighting
            if (CanIlluminate)
            {
                // GetTiles gives a coarse neighbourhood, and the distance test trims it to a
                // circle of visibilityRadius pixels.
                foreach (Tile t in currentLevel.GetTiles(sprite.GetCenter, 5))
                {
                    if (Vector2.Distance(this.Center, t.Center) <= visibilityRadius)
                    {
                        t.Uncover();
                    }
                }
            }
            #endregion


            // The high score follows the score live, so the HUD shows the new record as soon as it
            // is passed.
            if (Score > HighScore)
            {
                HighScore = Score;
            }



            animator.Update(gameTime);


            scoreText.Text = "Score: " + Score;
            // Each frame the positions are reset to fixed anchors before justification runs, so
            // justification always starts from the same point.
            scoreText.Position = new Vector2(1210, 60);
            scoreText.RightJustify();
            // The displayed time is truncated toward zero, so 9.7 seconds shows as 9.
            timerText.Text = "Time Left: " + (int)Timer;
            timerText.Position = new Vector2(CONSTANTS.SCREEN_WIDTH / 2, 60);
            timerText.CenterText();
            highScoreText.Text = "High Score: " + HighScore;

            gemCount.Position = new Vector2(1210, 110);
            gemCount.RightJustify();

            if (hoveringGem != null && hoveringGem.StoppedHovering)
            {
                hoveringGem = null;
            }

            // Iterating backwards lets RemoveAt drop an inactive floater without skipping the
            // element that follows it.
            for (int i = Floaters.Count - 1; i >= 0; i--)
            {
                Floaters[i].Update(gameTime);

                if (!Floaters[i].Active)
                {
                    Floaters.RemoveAt(i);
                }
            }

            // Each pulled gem is moved, collected if it now overlaps the sprite, and removed from
            // the list once it is no longer idle. The backward loop keeps the indices valid while
            // removing.
            for (int i = WhirlwindGems.Count - 1; i >= 0; i--)
            {
                PullGems(gameTime, WhirlwindGems[i]);
                if (sprite.DrawRectangle.Intersects(WhirlwindGems[i].sprite.DrawRectangle))
                {
                    WhirlwindGems[i].Collect(this);
                }

                if (!WhirlwindGems[i].IsIdle)
                {
                    WhirlwindGems.RemoveAt(i);
                }
            }

            CheckForFakeBlocks();

            this.LastFramePosition = Center;

        }

        
        /// <summary>
        /// Fills the zone and floor text, showing the floor index plus one, so index 0 of 3 levels
        /// reads "Floor: 1/3". It also fills the idle-versus-total gem count. Either text is
        /// skipped when the game has no current zone or level.
        /// </summary>
        public void RefreshUI()
        {
            if (game.CurrentZone != null)
            {
                levelInfo.Text = "Zone " + game.CurrentZone.LevelNumber + " Floor: " + (game.CurrentZone.CurrentLevel + 1) + "/" + game.CurrentZone.Levels.Count;

                
            }
            if (game.CurrentLevel != null)
            {
                gemCount.Text = "Gems Remaining: " + (game.CurrentLevel.GetIdleGemCount() + " / " +  game.CurrentLevel.TotalGems);
            }
        }
        /// <summary>
        /// Only uncovered gems within gemGrabDistance are pulled, and the star, diamond, blue and
        /// purple gems are never pulled. The Contains check keeps a gem from being added twice
        /// across frames.
        /// </summary>
        private void WhirlwindGemGrab(GameTime gameTime)
        {
            foreach (Gem g in currentLevel.GetPickups(sprite.GetCenter, 3))
            {
                if (!g.Covered)
                {
                    if (g.type != Gems.star && g.type != Gems.diamond && g.type != Gems.blue && g.type != Gems.purple) {
                        if (Vector2.Distance(this.sprite.GetCenter, g.sprite.GetCenter) < gemGrabDistance && !WhirlwindGems.Contains(g))
                        {
                            WhirlwindGems.Add(g);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Moves an idle gem straight toward the sprite centre at gemPullSpeed pixels per second.
        /// At 1/60 s per frame that is about 3.3 px per frame, and non-idle gems are left where
        /// they are.
        /// </summary>
        private void PullGems(GameTime gameTime, Gem g)
        {

            if (g.IsIdle)
            {
                Vector2 direction = this.sprite.GetCenter - g.sprite.GetCenter;
                direction.Normalize();
                Vector2 movement = direction * gemPullSpeed * (float)gameTime.ElapsedGameTime.TotalSeconds;
                g.Move(movement);
            }
        }
        private void ShockwaveAttack(GameTime gameTime)
        {

            if (player.IsPressingAction1 && shockwaveTimer < 0)
            {
                CreateShockwave();
            }

        }

        /// <summary>
        /// Adds one shockwave at each fist point, so two per trigger, to the level's list. It then
        /// restarts the 0.5 s cooldown.
        /// </summary>
        private void CreateShockwave()
        {
            foreach (Point p in AttackPoints)
            {
                game.CurrentLevel.Shockwaves.Add(new Shockwave(game, this, p, shockwaveDamageMultiplier));
            }
            shockwaveTimer = shockwaveTime;

        }

        /// <summary>
        /// A pulse damages every block from GetBlocks whose centre is closer than
        /// whirlwindDamageDistance, for damage times 2 truncated, so 7 becomes 14. The countdown
        /// only decreases on frames with no pulse, so pulses come every 0.3 s plus one frame.
        /// </summary>
        private void WhirlwindAttack(GameTime gameTime)
        {
            if (whirlwindTimer <= 0)
            {
                whirlwindTimer = whirlwindTime;

                foreach (Block b in game.CurrentLevel.GetBlocks(sprite.GetCenter, 3))
                {
                    if (Vector2.Distance(sprite.GetCenter, b.Center) < whirlwindDamageDistance)
                    {
                        b.TakeDamage(game, this, rank, (int)(damage * whirlwindDamageMultiplier));
                    }
                }
            }
            else
            {
                whirlwindTimer -= (float)gameTime.ElapsedGameTime.TotalSeconds;
            }

        }



        /// <summary>
        /// The entrance is checked first and is refused on the zone's first level. The exit is the
        /// fallback. RefreshUI runs whether or not a door was used.
        /// </summary>
        private void UseDoor()
        {
            //Either entering or exiting
            bool success = false;

            if (TouchingEntrance && !game.CurrentZone.FirstLevel)
            {
                
                currentLevel.LeaveLevel(Doors.Entrance);
                leaveTimer = leaveTime;
                success = true;
            }
            else if (TouchingExit)
            {
                currentLevel.LeaveLevel(Doors.Exit);
                leaveTimer = leaveTime;
                success = true;
            }
            // After a successful door use, gems still being pulled are collected and every pickup
            // in the level is finished. Floaters are cleared so that nothing from the old level
            // carries over.
            if (success)
            {
                foreach (Gem g in WhirlwindGems)
                {
                    g.Collect(this);
                }
                foreach(Pickup p in currentLevel.Pickups) {
                    Gem gem = (Gem)p;
                    if (null != gem) {
                        gem.Finish();

                    }
                }
                for (int i = Floaters.Count - 1; i >= 0; i--)
                {
                    
                    Floaters.RemoveAt(i);
                
                }
            }
            RefreshUI();

        }

        /// <summary>
        /// The animator.Dying guard makes this run at most once. It freezes attack, movement and
        /// lighting, silences the low-time cue immediately, lets the whirlwind cue end as authored,
        /// and hands over to game.StartLosing.
        /// </summary>
        public void Die()
        {
            if (!animator.Dying)
            {
                CreatureState = CreatureState.Normal;
                CanAttack = false;
                CanMove = false;
                animator.Dying = true;
                StartDying();
                #region Cancel audio
                if (timerWarning != null && timerWarning.IsPlaying)
                {
                    timerWarning.Stop(AudioStopOptions.Immediate);
                }
                if (whirlwindAudio != null && whirlwindAudio.IsPlaying)
                {
                    whirlwindAudio.Stop(AudioStopOptions.AsAuthored);
                }
                #endregion
                CanIlluminate = false;
                this.game.StartLosing();
            }

        }

        /// <summary>
        /// Picks the drawing path from the current state. Auras are placed at sprite.Position and
        /// drawn after the body.
        /// </summary>
        public void Draw(SpriteBatch spriteBatch)
        {
            if (IsBerserk)
            {
                sprite.Draw(spriteBatch);
                berserkSprite.Position = sprite.Position;
                berserkSprite.Draw(spriteBatch);
            }
            else if (IsWhirlwind)
            {
                // DrawWithoutCentering needs the position shifted by half the sprite size. The
                // next line shifts it back, so sprite.Position is unchanged after drawing; for
                // example, (100,100) with a 64x64 sprite is drawn at (132,132).
                sprite.Position = new Vector2(sprite.Position.X + sprite.Width / 2, sprite.Position.Y + sprite.Height / 2);
                sprite.DrawWithoutCentering(spriteBatch);
                sprite.Position = new Vector2(sprite.Position.X - sprite.Width / 2, sprite.Position.Y - sprite.Height / 2);
                whirlwindSprite.Position = sprite.Position;
                whirlwindSprite.Draw(spriteBatch);
                whirlwindBackground.Position = sprite.Position;
                // The backdrop is placed 75 px up and to the left of the sprite position.
                whirlwindBackground.Position += whirlwindBackgroundOffset;
                whirlwindBackground.Draw(spriteBatch);
                
                
            }
            else if (IsShockwave)
            {
                sprite.Draw(spriteBatch);
                shockwaveSprite.Position = sprite.Position;
                shockwaveSprite.Draw(spriteBatch);
            }
            else
            {
                sprite.Draw(spriteBatch);
            }
        }

        /// <summary>
        /// Draws the HUD text, the icon of whichever power-up is active, the level info and all
        /// floaters. All three icons share the same screen position.
        /// </summary>
        public void DrawUI(SpriteBatch spriteBatch)
        {
            scoreText.Draw(spriteBatch);
            timerText.Draw(spriteBatch);
            gemCount.Draw(spriteBatch);
            if (IsBerserk)
            {
                berserkIcon.Draw(spriteBatch);
            }
            if (IsShockwave)
            {
                shockwaveIcon.Draw(spriteBatch);
            }
            if (IsWhirlwind)
            {
                whirlwindIcon.Draw(spriteBatch);
            }

            levelInfo.Draw(spriteBatch);

            foreach(Floater f in Floaters) {
                    f.Draw(spriteBatch);
            }
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Moves by direction times speed per call, without scaling by elapsed time, so (1,0) moves
        /// 5 px at normal speed and 8 px when berserk. Collisions are resolved before the rotation
        /// changes.
        /// </summary>
        private void Move(Vector2 direction)
        {
            directionThisFrame = direction;
            if (direction.X != 0 || direction.Y != 0)
            {
                animator.Velocity = 1;
            }
            else
            {
                animator.Velocity = 0;
            }

            #region Collision Detection
            sprite.Position.X += direction.X * speed;
            sprite.Position.Y += direction.Y * speed;


            CheckForCollisions();
            #endregion

           
            if (!IsWhirlwind)
            {
                #region Sprite Rotation
                // Facing only changes while there is input, so the creature keeps its last heading
                // when it stops. The aura sprites share the same angle.
                if (direction.Length() > 0)
                {
                    float angle = (float)Math.Atan2(direction.Y, direction.X);
                    sprite.Rotation = angle;
                    berserkSprite.Rotation = angle;
                    shockwaveSprite.Rotation = angle;
                }
                #endregion
            }
            else
            {
                // Spins 0.4 radians per frame and wraps back into [0, 2pi). For example, 6.2 + 0.4
                // = 6.6 becomes about 0.317.
                sprite.Rotation += whirlwindRotationSpeed;
                if (sprite.Rotation >= MathHelper.TwoPi)
                {
                    sprite.Rotation -= MathHelper.TwoPi;
                }
                whirlwindSprite.Rotation = sprite.Rotation;
            }

        }

        /// <summary>
        /// Diagonal movement uses the voting correction in CorrectPosition. Movement along a single
        /// axis, including no movement, uses CollideStupidlyWith on each overlapping rectangle in
        /// turn.
        /// </summary>
        private void CheckForCollisions()
        {
            if (!SingleDirection())
            {
                List<Rectangle> rectangles = currentLevel.GetCollisionRectangles();
                List<CorrectionVector2> corrections = new List<CorrectionVector2>();


                foreach (Rectangle r in rectangles)
                {

                    if (Rectangle.Intersects(r))
                    {
                        corrections.Add(GetCorrectionVector2(r));
                    }
                }


                if (corrections.Count > 0)
                {
                    CorrectPosition(rectangles, corrections);
                }
            }
            else
            {


                List<Rectangle> rectangles = currentLevel.GetCollisionRectangles();
                foreach (Rectangle r in rectangles)
                {
                    if (Rectangle.Intersects(r))
                    {
                        CollideStupidlyWith(r);
                    }
                }
            }
           


        }

        /// <summary>
        /// Pushes the creature back along the axis it was moving on by the overlap depth. Moving
        /// right with the box's Right at 110 and the wall's Left at 100 shifts it 10 px left. X is
        /// tested first, and Y only when there is no X movement.
        /// </summary>
        private void CollideStupidlyWith(Rectangle rectangle)
        {

            if (directionThisFrame.X > 0)
            {
                if (Rectangle.Right > rectangle.Left)
                {
                    sprite.Position.X -= (Rectangle.Right - rectangle.Left);
                    return;
                }
            }
            else if (directionThisFrame.X < 0)
            {
                if (Rectangle.Left < rectangle.Right) {
                    sprite.Position.X += (rectangle.Right - Rectangle.Left);
                    return;
                }
            }
            else if (directionThisFrame.Y > 0)
            {
                if (Rectangle.Bottom > rectangle.Top)
                {
                    sprite.Position.Y -= (Rectangle.Bottom - rectangle.Top);
                    return;
                }
            }
            else if (directionThisFrame.Y < 0)
            {
                if (Rectangle.Top < rectangle.Bottom)
                {
                    sprite.Position.Y += (rectangle.Bottom - Rectangle.Top);
                }
            }
        }

        /// <summary>
        /// True when either component is zero, which includes standing still.
        /// </summary>
        private bool SingleDirection()
        {
            if (directionThisFrame.X == 0 || directionThisFrame.Y == 0) return true;
            else return false;
        }

        /// <summary>
        /// Per-rectangle push-out depth and direction on each axis, as built by
        /// GetCorrectionVector2.
        /// </summary>
        private struct CorrectionVector2
        {
            public DirectionX DirectionX;
            public DirectionY DirectionY;
            public float X;
            public float Y;
        }

        /// <summary>
        /// On each axis it picks the shallower way out. With the box (100,100,32,32) against the
        /// wall (120,90,40,40), right=12 and left=60 give X=12 Left, while top=42 and bottom=30
        /// give Y=30 Down. Equal depths leave that axis at None with a depth of 0.
        /// </summary>
        private CorrectionVector2 GetCorrectionVector2(Rectangle r)
        {
            CorrectionVector2 correction = new CorrectionVector2();

            float right, left, top, bottom;
            right = Math.Abs(Rectangle.Right - r.Left);
            left = Math.Abs(Rectangle.Left - r.Right);
            top = Math.Abs(Rectangle.Bottom - r.Top);
            bottom = Math.Abs(Rectangle.Top - r.Bottom);

            if (right < left)
            {
                correction.X = right;
                correction.DirectionX = DirectionX.Left;
            }
            else if (right > left)
            {
                correction.X = left;
                correction.DirectionX = DirectionX.Right;
            }

            if (top < bottom)
            {
                correction.Y = top;
                correction.DirectionY = DirectionY.Up;
            }
            else if (top > bottom)
            {
                correction.Y = bottom;
                correction.DirectionY = DirectionY.Down;
            }
            return correction;
        }
        /// <summary>
        /// Sums the enum values as votes, applies the more-voted axis first, and applies the other
        /// axis only if an overlap remains. On a tied vote the smaller depth goes first. The local
        /// direction variables are assigned but not read after the votes.
        /// </summary>
        private void CorrectPosition(List<Rectangle> rectangles, List<CorrectionVector2> corrections)
        {
            int directionXValue = 0, directionYValue = 0;
            foreach (CorrectionVector2 c in corrections)
            {
                // A sum of at least -1 means at least one Left or Up entry exists, so the
                // smallest-correction search below always finds a match for a non-None direction.
                directionXValue += (int)c.DirectionX;
                directionYValue += (int)c.DirectionY;
            }

            DirectionX directionX = DirectionX.None;
            DirectionY directionY = DirectionY.None;
            if (directionXValue <= -1)
            {
                directionX = DirectionX.Left;
            }
            else if (directionXValue >= 1)
            {
                directionX = DirectionX.Right;
            }
            else
            {
                directionX = DirectionX.None;
            }

            if (directionYValue <= -1)
            {
                directionY = DirectionY.Up;
            }
            else if (directionYValue >= 1)
            {
                directionY = DirectionY.Down;
            }
            else
            {
                directionY = DirectionY.None;
            }

            CorrectionVector2 correctionY = getSmallestCorrectionY(directionY, corrections);

            CorrectionVector2 correctionX = getSmallestCorrectionX(directionX, corrections);
            if (Math.Abs(directionYValue) > Math.Abs(directionXValue))
            {
                correctCollision(correctionY, false);

                if (IsCollidingWith(rectangles))
                {
                    correctCollision(correctionX, true);
                }
                else
                {
                    directionX = DirectionX.None;
                }
            }

            else if (Math.Abs(directionXValue) > Math.Abs(directionYValue))
            {
                correctCollision(correctionX, true);

                if (IsCollidingWith(rectangles))
                {
                    correctCollision(correctionY, false);
                }
                else
                {
                    directionY = DirectionY.None;
                }
            }


            // With equal votes, the smaller depth is applied first and the other axis only if
            // still colliding.
            else if (correctionX.X <= correctionY.Y)
            {
                correctCollision(correctionX, true);


                if (IsCollidingWith(rectangles))
                {
                    correctCollision(correctionY, false);
                }
                else
                {
                    directionY = DirectionY.None;
                }

            }
            else
            {
                correctCollision(correctionY, false);

                if (IsCollidingWith(rectangles))
                {
                    correctCollision(correctionX, true);
                }
                else
                {
                    directionX = DirectionX.None;
                }
            }

        }

        /// <summary>
        /// The depth is multiplied by the enum value of -1, 0 or 1. A depth of 12 with Left moves X
        /// by -12, and None never moves.
        /// </summary>
        private void correctCollision(CorrectionVector2 correction, bool correctHorizontal)
        {
            if (correctHorizontal)
            {
                sprite.Position.X += correction.X * (int)correction.DirectionX;
            }
            else
            {
                sprite.Position.Y += correction.Y * (int)correction.DirectionY;
            }

        }

        /// <summary>
        /// Starts at int.MaxValue so the first matching entry always wins. If nothing matches, the
        /// default DirectionY of None makes correctCollision do nothing.
        /// </summary>
        private CorrectionVector2 getSmallestCorrectionY(DirectionY directionY, List<CorrectionVector2> corrections)
        {
            CorrectionVector2 correction = new CorrectionVector2();
            correction.Y = int.MaxValue;
            foreach (CorrectionVector2 c in corrections)
            {
                if (c.DirectionY == directionY)
                {
                    if (c.Y < correction.Y)
                    {
                        correction = c;
                    }
                }
            }
            return correction;
        }

        private CorrectionVector2 getSmallestCorrectionX(DirectionX directionX, List<CorrectionVector2> corrections)
        {
            CorrectionVector2 correction = new CorrectionVector2();
            correction.X = int.MaxValue;
            foreach (CorrectionVector2 c in corrections)
            {
                if (c.DirectionX == directionX)
                {
                    if (c.X < correction.X)
                    {
                        correction = c;
                    }
                }
            }
            return correction;
        }

        /// <summary>
        /// Used after the first axis has been corrected, to decide whether the second axis still
        /// needs to be applied.
        /// </summary>
        private bool IsCollidingWith(List<Rectangle> rectangles)
        {
            foreach (Rectangle r in rectangles)
            {
                if (Rectangle.Intersects(r))
                {
                    return true;
                }
            }
            return false;
        }

        private enum Facing
        {
            Down,
            Up,
            Left,
            Right
        }

        private enum Direction
        {
            None,
            Up,
            Down,
            Left,
            Right
        }

        /// <summary>
        /// Up is -1 so the value works both as a vote in CorrectPosition and as a sign for screen
        /// Y, which grows downward.
        /// </summary>
        private enum DirectionY
        {
            Up = -1,
            None = 0,
            Down = 1
        }

        private enum DirectionX
        {
            Left = -1,
            None = 0,
            Right = 1
        }

        /// <summary>
        /// Damage is multiplied by 3 when berserk, so 7 becomes 21. Particles appear only on blocks
        /// that the current rank can break. Each block takes damage at most once even when both
        /// fists are inside it, though TakeDamage is still called on blocks the rank cannot break.
        /// </summary>
        private void AttackBlocks()
        {
            float dmgMultiplier = 1;
            if (this.IsBerserk)
            {
                dmgMultiplier = this.berserkDamageMultiplier;
            }

            List<Block> blocksHit = new List<Block>();
            foreach (Point p in AttackPoints)
            {
                foreach (Block b in currentLevel.GetBlocks(sprite.GetCenter, 2))
                {
                    if (b.Breakable)
                    {
                        if (b.HitRectangle.Contains(p))
                        {
                            if (b.CanBreak(rank))
                            {
                                CreateParticles(p, b.particleSpriteOffset);
                            }
                            if (!blocksHit.Contains(b)) { b.TakeDamage(game, this, rank, (int)(damage * dmgMultiplier)); }
                            blocksHit.Add(b);

                        }
                    }
                }
            }
        }

        /// <summary>
        /// Chooses the hit sound at the start of a swing. Any solid block under a fist counts as a
        /// hit. A breakable block the rank can break becomes the chosen block, and when a second
        /// such block of a different type is found, the first plays its sound right away. An
        /// unbreakable hit plays the fail cue unless berserk, and no hit at all plays Hit_None
        /// unless berserk.
        /// </summary>
        internal void StartAttacking()
        {
            this.CanAttack = false;
            bool didPlaySound = false;

            #region Play status cue
            List<Block> blocks = currentLevel.GetBlocks(sprite.GetCenter, 2);
            Block blockChosen = null;
            foreach (Point p in AttackPoints)
            {
                foreach (Block b in blocks)
                {
                    if (b.Solid)
                    {
                        if (b.HitRectangle.Contains(p))
                        {
                            didPlaySound = true;
                            if (b.Breakable && b.CanBreak(rank))
                            {

                                if (blockChosen == null)
                                {
                                    blockChosen = b;
                                }
                                else if (blockChosen.BlockType != b.BlockType)
                                {
                                    blockChosen.PlayHitSFX(game);
                                    blockChosen = b;

                                }
                            }
                            else if (!this.IsBerserk)
                            {
                                game.PlayCue("Hit_RockFail");
                            }
                        }
                    }
                }
        }
        if (blockChosen != null) {
            blockChosen.PlayHitSFX(game);
        }
            if (!didPlaySound && !IsBerserk)
            {
                game.PlayCue("Hit_None");
            }
            #endregion
        }

        private void CreateParticles(Point point, int particleOffset)
        {
            game.CurrentLevel.AddParticles(point, particleOffset);
        }

        /// <summary>
        /// Damage lands when the swing ends, using AttackPoints at that moment, after movement and
        /// attacking have been re-enabled.
        /// </summary>
        internal void StopAttacking()
        {
            CanMove = true;
            CanAttack = true;
            AttackBlocks();
        }


        /// <summary>
        /// Applies a gem's effect and shows a floater. Rank and damage only ever increase, the
        /// previous hovering gem is released, and the HUD is refreshed. The star ends the game
        /// through PlayerWon. The power-up gems and the star skip the generic pickup cue, since the
        /// power-ups start their own audio.
        /// </summary>
        internal void PickUpGem(Gem gem)
        {
            int newRank = 0;

            int newDamage = 0;
            switch (gem.type)
            {
                case Gems.green:
                    newDamage = 5;
                    newRank = 1;
                    Floaters.Add(new Floater(game, null, new TextSprite(game.Content.Load<SpriteFont>("floatingText"), "Rank up!", this.sprite.GetCenter)));
                    break;
                case Gems.yellow:
                    newDamage = 7;
                    newRank = 2;
                    Floaters.Add(new Floater(game, null, new TextSprite(game.Content.Load<SpriteFont>("floatingText"), "Rank up!", this.sprite.GetCenter)));
                    break;
                case Gems.orange:
                    newDamage = 9;
                    newRank = 3;
                    Floaters.Add(new Floater(game, null, new TextSprite(game.Content.Load<SpriteFont>("floatingText"), "Rank up!", this.sprite.GetCenter)));
                    break;
                case Gems.red:
                    newDamage = 12;
                    newRank = 4;
                    Floaters.Add(new Floater(game, null, new TextSprite(game.Content.Load<SpriteFont>("floatingText"), "Rank up!", this.sprite.GetCenter)));
                    break;
                case Gems.black:
                    newDamage = 15;
                    newRank = 5;
                    Floaters.Add(new Floater(game, null, new TextSprite(game.Content.Load<SpriteFont>("floatingText"), "Rank up!", this.sprite.GetCenter)));
                    break;
                case Gems.blue:
                    StartWhirlwind();
                    Floaters.Add(new Floater(game, null, new TextSprite(game.Content.Load<SpriteFont>("floatingText"), "Whirlwind!", this.sprite.GetCenter)));
                    break;
                case Gems.purple:
                    StartShockwave();
                    Floaters.Add(new Floater(game, null, new TextSprite(game.Content.Load<SpriteFont>("floatingText"), "Shockwave!", this.sprite.GetCenter)));
                    break;
                case Gems.white:
                    Score += 1000;
                    Floaters.Add(new Floater(game, null, new TextSprite(game.Content.Load<SpriteFont>("floatingText"), "+1000 points", this.sprite.GetCenter)));
                    break;
                case Gems.lightGreen:
                    Timer += 10;
                    Floaters.Add(new Floater(game, null, new TextSprite(game.Content.Load<SpriteFont>("floatingText"), "+10 seconds", this.sprite.GetCenter)));
                    break;
                case Gems.diamond:
                    DiamondsCollected++;
                    StartBerserk();
                    Floaters.Add(new Floater(game, null, new TextSprite(game.Content.Load<SpriteFont>("floatingText"), "Berserk!", this.sprite.GetCenter)));
                    break;
                case Gems.star:
                    Floaters.Add(new Floater(game, null, new TextSprite(game.Content.Load<SpriteFont>("floatingText"), "Star collected!", this.sprite.GetCenter)));
                    game.PlayerWon();
                    break;
            }

            // Taking a green gem (rank 1, damage 5) after an orange one (rank 3, damage 9) leaves
            // rank 3 and damage 9.
            if (newRank > rank)
            {
                rank = newRank;
            }

            if (newDamage > damage)
            {
                damage = newDamage;
            }
            if (hoveringGem != null)
            {
                hoveringGem.StopHovering();
            }
            if (gem.type != Gems.star)
            {
                hoveringGem = gem;
            }
            else
            {
                // The collected star's sprite is shifted by half its size and is not kept as
                // hoveringGem.
                gem.sprite.Position.X += gem.sprite.Width / 2;
                gem.sprite.Position.Y += gem.sprite.Height / 2;
            }


            ShowChecks();
            if (gem.type != Gems.diamond && gem.type != Gems.blue && gem.type != Gems.purple && gem.type != Gems.star)
            {
                game.PlayCue("Gem_Pickup");
            }

            RefreshUI();
        }

        /// <summary>
        /// Only ever reveals boxes and never hides them, which matches rank only increasing. Rank
        /// 3, for example, shows the first three boxes.
        /// </summary>
        private void ShowChecks()
        {
            if (rank >= 1)
            {
                checkBoxRank1.Visible = true;
            }
            if (rank >= 2)
            {
                checkBoxRank2.Visible = true;
            }
            if (rank >= 3)
            {
                checkBoxRank3.Visible = true;
            }
            if (rank >= 4)
            {
                checkBoxRank4.Visible = true;
            }
            if (rank >= 5)
            {
                checkBoxRank5.Visible = true;
            }
        }

        internal void StartBerserk()
        {
            // A whirlwind still running is ended first, so its sound does not play on unreferenced.
            if (IsWhirlwind) EndWhirlwind();
            // Sets the state, raises the speed to 8 and restarts the six-second timer. It also
            // re-enables movement, since this can happen in the middle of an attack.
            this.CreatureState = CreatureState.Berserk;
            speed = berserkSpeed;
            specialTimer = specialTime;
            this.CanMove = true;
            game.StartBerserkAudio();




        }

        private void StartShockwave()
        {
            // A whirlwind still running is ended first, so its sound does not play on unreferenced.
            if (IsWhirlwind) EndWhirlwind();

            speed = shockwaveSpeed;
            specialTimer = specialTime;
            this.CreatureState = CreatureState.Shockwave;
            game.StartShockwaveAudio();
        }

        private void StartWhirlwind()
        {
            // A whirlwind still running is ended first, so its sound does not play on unreferenced.
            if (IsWhirlwind) EndWhirlwind();
            speed = whirlwindSpeed;
            specialTimer = specialTime;
            this.CreatureState = CreatureState.Whirlwind;
            game.StartWhirlwindAudio();
            whirlwindAudio = game.audioManager.GetCue("Whirlwind");
            whirlwindAudio.Play();
            // Replaces the centred origin that the constructor set with the fixed point (16, 29)
            // for the spin. The End methods leave it as it is.
            sprite.Origin = new Vector2(16, 29);
        }



        /// <summary>
        /// Returns the creature to the normal state and normal speed and tells the game to stop the
        /// matching audio. EndWhirlwind also stops its own cue.
        /// </summary>
        internal void EndBerserk()
        {
            this.CreatureState = CreatureState.Normal;
            speed = normalSpeed;
            game.StopBerserkAudio();
        }
        internal void EndShockwave()
        {
            this.CreatureState = CreatureState.Normal;
            speed = normalSpeed;
            game.StopShockwaveAudio();
        }
        internal void EndWhirlwind()
        {
            this.CreatureState = CreatureState.Normal;
            speed = normalSpeed;
            if (whirlwindAudio != null && whirlwindAudio.IsPlaying)
            {
                whirlwindAudio.Stop(AudioStopOptions.AsAuthored);
            }
            game.StopWhirlwindAudio();
        }





        /// <summary>
        /// Guarded by Alive so the flags are flipped only once. StopDying has no effect.
        /// </summary>
        internal void StartDying()
        {
            if (Alive)
            {
                CanMove = false;
                CanAttack = false;
                Alive = false;
            }

        }
        internal void StopDying() { }

        /// <summary>
        /// Awards 50 times (Rank + 1), so a rank 0 block is worth 50 and a rank 5 block 300. It
        /// then counts the block in BlocksBroken[Rank].
        /// </summary>
        internal void BrokeBlock(int Rank)
        {
            Score += 50 * (Rank + 1);
            BlocksBroken[Rank]++;
        }

        /// <summary>
        /// Converts the remaining seconds into points via CONSTANTS.TIMER_MULTIPLIER, truncated to
        /// an int. A dead creature gets nothing, and the high score follows the new total.
        /// </summary>
        internal void AddTimerToScore() {
            if (Alive) {
            Score += (int)(CONSTANTS.TIMER_MULTIPLIER * Timer);
            if (HighScore <= Score)
            {
                HighScore = Score;
            }
            }
        }

        /// <summary>
        /// Rotates a vector2 counter clockwise by an angle (in radians)
        /// </summary>
        public Vector2 rotate(Vector2 startingVector2, float radians)
        {

            // This is the standard 2D rotation matrix. With screen Y growing downward, rotating
            // (1,0) by pi/2 gives (0,1), which points toward +Y on screen.
            return new Vector2((float)(startingVector2.X * Math.Cos(radians) - startingVector2.Y * Math.Sin(radians))
                               , (float)(startingVector2.X * Math.Sin(radians) + startingVector2.Y * Math.Cos(radians)));

        }




        /// <summary>
        /// Stops the animator and any berserk audio, stops the whirlwind cue, and forces the normal
        /// state. Shockwave and whirlwind speeds are not reset here.
        /// </summary>
        public void ReturnToNormal()
        {
            animator.Stop();
            if (IsBerserk)
            {
                EndBerserk();
            }
            if (whirlwindAudio != null && whirlwindAudio.IsPlaying)
            {
                whirlwindAudio.Stop(AudioStopOptions.AsAuthored);
            }
            this.CreatureState = CreatureState.Normal;
        }

        /// <summary>
        /// Hides every visible fake blocker within FakeBlockDistance of Center. The floater appears
        /// at most once per secretWallMessageTime seconds, even if several blockers vanish in that
        /// window.
        /// </summary>
        internal void CheckForFakeBlocks()
        {
            foreach (Block b in currentLevel.GetBlocks(Center, 1))
            {
                if (b != null && b.BlockType == BlockTypes.FakeBlocker && Vector2.Distance(b.Center, Center) <= FakeBlockDistance && b.Visible)
                {
                    b.MakeInvisible();
                    if (secretWallMessageTimer <= 0)
                    {
                        secretWallMessageTimer = secretWallMessageTime;
                        this.Floaters.Add(new Floater(game, null, new TextSprite(game.Content.Load<SpriteFont>("floatingText"), "Secret wall", this.sprite.GetCenter)));
                    }
                }
            }
        }

        /// <summary>
        /// Drops references so the objects can be collected. After this call, Update, Draw and
        /// other methods that rely on game, animator or currentLevel cannot run.
        /// </summary>
        internal void Unload()
        {
            game = null;
            hoveringGem = null;
            uiSprites = null;
            animator.Unload();
            animator = null;
            currentLevel = null;
            BlocksBroken = null;
            Floaters = null;
            WhirlwindGems = null;
        }

        #endregion

       

        /// <summary>
        /// Only the whirlwind cue is owned here, so pausing and resuming act only in that state.
        /// The other power-up sounds belong to the game.
        /// </summary>
        internal void PauseSounds()
        {
            if (IsWhirlwind && whirlwindAudio != null)
            {
                whirlwindAudio.Pause();
            }
        }

        internal void ResumeSounds()
        {
            if (IsWhirlwind && whirlwindAudio != null)
            {
                whirlwindAudio.Resume();
            }
        }
        internal float GetHorizontalCenterForUI()
        {
            return -10;
        }
    }
}
