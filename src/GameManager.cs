/*
 * Coordinates the game by owning each screen in ScreenDict and routing every frame to whichever
 * one is current. ChangeScreen calls Leave on the old screen and Enter on the new one, while
 * PauseGameplay and ResumeGameplay swap between gameplay and pause without that pair, so the
 * gameplay screen keeps its state. It also loads a zone's levels into CurrentZone and scrolls the
 * current level so the creature stays inside a fixed rectangle. It forwards audio requests to the
 * AudioManager and copies scores, stars and volumes between the player and the save manager.
 * Update sends the game to the device-pulled screen when saving is enabled and the storage device
 * disconnects.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Storage;

namespace taldemex {
    internal class GameManager {

        /// <summary>
        /// Compares references, so this is true only while the single Pause instance in ScreenDict
        /// is current.
        /// </summary>
        public bool IsPaused
        {
            get
            {
                return CurrentScreen == ScreenDict[Screens.Pause];
            }
        }

        // Members
        public GraphicsDevice GraphicsDevice;
        public ContentManager Content;
        public AudioManager audioManager;
        LevelLoader levelLoader;
        public Player player;
        public Creature creature;


        /// <summary>
        /// Null while no zone is loaded, for example after ClearGameplayData; otherwise it is the
        /// zone's level at its CurrentLevel index.
        /// </summary>
        public Level CurrentLevel {
            get {
                if (CurrentZone != null) {
                    return CurrentZone.Levels[CurrentZone.CurrentLevel];
                }
                else {
                    return null;
                }
            }
        }
        Rectangle gameplayArea;
        public Rectangle ScreenArea;
        /// <summary>
        /// Seed is built with a fixed seed and gives the same sequence on every run, while Random
        /// uses a time-based seed.
        /// </summary>
        public Random Seed, Random;

        public Zone CurrentZone;
        
        // Overall game logic
        public bool WindowIsActive = true;
        Screen CurrentScreen;
        SaveManager saveManager;
        public FloatingGemManager GemManager;

        public bool SavingEnabled;
        public bool WantsToQuit;

        public Dictionary<Screens, Screen> ScreenDict;

        // Settings
        public float MusicVolume = 70F;
        public float SFXVolume = 80F;

        public bool IsActive = true;

        /// <summary>
        /// Order matters here. The player is created before the screens because the Screen
        /// constructor reads game.player. ChangeScreen(Screens.Intro) runs before saveManager and
        /// GemManager are assigned, so the intro screen's Enter sees both as null.
        /// </summary>
        public GameManager(GraphicsDevice graphics, ContentManager content) {
            Random = new Random();
            Seed = new Random(101010);
            player = new Player(this);
            GraphicsDevice = graphics;
            Content = content;
            audioManager = new AudioManager(this);

            levelLoader = new LevelLoader(this, content);

            // Add all game screens
            ScreenDict = new Dictionary<Screens,Screen>() {
                { Screens.Intro, new IntroScreen(this) }, 
                { Screens.Title, new TitleScreen(this) }, 
                { Screens.Main, new MainMenuScreen(this) }, 
                { Screens.Options, new OptionsScreen(this) }, 
                { Screens.Credits, new CreditsScreen(this)}, 
                { Screens.Pause, new PauseScreen(this) },
                { Screens.PauseOptions, new PauseOptionsScreen(this)},
                { Screens.Gameplay, new Gameplay(this)}, 
                { Screens.ZoneSelect, new ZoneSelect(this)},
                { Screens.Results, new ResultsScreen(this)},
                { Screens.DevicePull, new DevicePull(this)},
                { Screens.LeaveConfirmation, new LeaveConfirmation(this)},
                { Screens.QuitConfirmation, new QuitConfirmation(this)},
                { Screens.Loading, new LoadingScreen(this)}
            };

            ChangeScreen(Screens.Intro);
            // Spans X 400 to 700 and Y 300 to 500; CheckBorders keeps the creature inside it.
            gameplayArea = new Rectangle(400, 300, 300, 200);
            ScreenArea = new Rectangle(0, 0, CONSTANTS.SCREEN_WIDTH, CONSTANTS.SCREEN_HEIGHT);
            
            saveManager = new SaveManager(this);

            // FloatingGem manager
            GemManager = new FloatingGemManager(this);

            // audioManager already exists at this point, so the default volumes of 70 and 80 are
            // clamped and applied at startup.
            SetVolumes();
        }

        /// <summary>
        /// Gets (if it exists) an existing save file associated with the DeviceIndex.
        /// If it does not exist, a new one is created with default settings.
        /// </summary>
        public void LoadSave()
        {
            // The loaded values replace the player's scores and stars and both volumes; SetVolumes
            // then clamps any volume from the file that falls outside 0 to 100.
            SaveData data = saveManager.CreateOrLoadSave();

            player.Scores = data.scores;
            player.Stars = data.stars;

            MusicVolume = data.musicVolume;
            SFXVolume = data.sfxVolume;
            SetVolumes();
        }

        /// <summary>
        /// Saves all relevant information to a save file for the DeviceIndex.
        /// </summary>
        public void SaveGame()
        {
            SaveData data = new SaveData();

            // Any exception from the write is caught and dropped, so SaveGame never throws to its
            // caller.
            try
            {
                saveManager.SaveData(data);
            }
            catch
            {
                // No cable
            }
        }

        public void EnterGameplay(string zoneName, Zones zone, int numberOfLevels, int score) {
            // Load all levels, add zone to game
            LoadingScreen loading = (LoadingScreen)ScreenDict[Screens.Loading];
            // The loading screen receives the zone parameters before it becomes current, so they
            // are already set when its Enter runs.
            loading.LoadLevel(zoneName, zone, numberOfLevels, score);
            ChangeScreen(Screens.Loading);
        }

        /// <summary>
        /// Needs numberOfLevels of at least 1 and a non-null creature. Textures are named Levels/
        /// plus fileHeader plus a 1-based index, so the header Cave with 3 levels loads Cave1,
        /// Cave2 and Cave3. The first level loses its entrance and the last level's exit becomes a
        /// star; with a single level, both changes apply to that one level.
        /// </summary>
        public void LoadZone(string fileHeader, Zones zone, ZoneInfo info, int numberOfLevels, int HighScore) {
            CurrentZone = new Zone(this, zone, info);
            CurrentZone.HighScore = HighScore;

            for (int i = 1; i <= numberOfLevels; i++) {
                levelLoader.LoadLevel(CurrentZone, Content.Load<Texture2D>("Levels/" + fileHeader + i.ToString()));
            }

            CurrentZone.Levels[0].DisableEntrance();
            CurrentZone.Levels[CurrentZone.Levels.Count-1].ChangeExitToStar();

            CurrentZone.FinalizeLevels();

            creature.RefreshUI();
        }

        /// <summary>
        /// Scrolls the world. When the visible creature's rectangle reaches past gameplayArea, the
        /// level moves the opposite way by the overshoot and the creature moves back by the same
        /// amount, so the two keep their relative positions. Example: a right edge at 720 gives a
        /// move of 20, so the level shifts by -20 in X and the creature's X drops by 20.
        /// </summary>
        public void CheckBorders() {
            if (creature.sprite.Visible) {
                if (creature.sprite.DrawRectangle.Right > gameplayArea.Right) {
                    float move = creature.sprite.DrawRectangle.Right - gameplayArea.Right;
                    CurrentLevel.Move(new Vector2(-move, 0));
                    creature.sprite.Position.X -= move;
                }
                if (creature.sprite.DrawRectangle.Left < gameplayArea.Left) {
                    float move = gameplayArea.Left - creature.sprite.DrawRectangle.Left;
                    CurrentLevel.Move(new Vector2(move, 0));
                    creature.sprite.Position.X += move;
                }
                if (creature.sprite.DrawRectangle.Top < gameplayArea.Top) {
                    float move = gameplayArea.Top - creature.sprite.DrawRectangle.Top;
                    CurrentLevel.Move(new Vector2(0, move));
                    creature.sprite.Position.Y += move;
                }
                if (creature.sprite.DrawRectangle.Bottom > gameplayArea.Bottom) {
                    float move = creature.sprite.DrawRectangle.Bottom - gameplayArea.Bottom;
                    CurrentLevel.Move(new Vector2(0, -move));
                    creature.sprite.Position.Y -= move;
                }
            }
        }


        /// <summary>
        /// Checks for a storage device.
        /// </summary>
        /// <returns>True if the StorageDevice is present.</returns>
        public bool HasStorageDevice() {
            return saveManager.FinishedLoading;
        }

        public void UpdateStorageDevice()
        {
            saveManager.Update();
        }


        /// <summary>
        /// CurrentScreen is null only on the first call, from the constructor, which therefore
        /// skips Leave; a key missing from ScreenDict makes the lookup throw KeyNotFoundException.
        /// </summary>
        public void ChangeScreen(Screens screen) {
            if (CurrentScreen != null) {
                CurrentScreen.Leave();
            }
            CurrentScreen = ScreenDict[screen];
            CurrentScreen.Enter();
        }

        /// <summary>
        /// Moves the creature through a door. An Exit takes it up one level and onto the new
        /// level's entrance; any other door takes it down one level and onto that level's exit.
        /// Level sounds, shockwaves and explosions are cleared, and CanLeave is reset, before the
        /// move.
        /// </summary>
        internal void Leave(Doors door)
        {
            // Stop explosion sounds
            CurrentLevel.StopSFX(true);
            CurrentLevel.ClearShockwaves();
            CurrentLevel.ResetExplosions();
            creature.CanLeave = false;
            
            // Move level
            if(door == Doors.Exit){
                CurrentZone.GoUpOneLevel();
                // Centering runs before the creature is placed, so the door position read on the
                // next line is the position after centering.
                LevelLoader.CenterLevel(CurrentLevel, Doors.Entrance);
                creature.sprite.Position = CurrentLevel.Entrance.sprite.Position;
                creature.sprite.Visible = true;
                
            }
            else {
                CurrentZone.GoDownOneLevel();
                LevelLoader.CenterLevel(CurrentLevel, Doors.Exit);
                creature.sprite.Position = CurrentLevel.Exit.sprite.Position;
                creature.sprite.Visible = true;
            }
        }

        public void PlayerWon()
        {
            CurrentLevel.StopSFX(false);
            StopBGM();
            // No screen change happens here; Win and Lose both switch to the Results screen.
            ScreenDict[Screens.Gameplay].SendMessage("Win");
            creature.ReturnToNormal();
            creature.CanMove = false;
            creature.CanAttack = false;
            creature.TimerActive = false;
        }

        internal void PlayCue(string name) {
            audioManager.PlayCue(name);
        }

        internal void Draw(SpriteBatch spriteBatch) {
            CurrentScreen.Draw(spriteBatch);
        }

        public void Win() {
            ChangeScreen(Screens.Results);  
        }

        public void Lose() {
            ChangeScreen(Screens.Results);
        }

        

        public bool NotInGameplay {
            get {
                return CurrentScreen != ScreenDict[Screens.Gameplay];
            }
        }

        /// <summary>
        /// Saving is turned off when four things hold: saving is enabled, the device is gone,
        /// neither DevicePull nor Title is current, and the system guide is hidden. The game then
        /// switches to DevicePull, and turning saving off stops this branch from repeating. In that
        /// frame neither the player nor the screen is updated.
        /// </summary>
        internal void Update(GameTime gameTime) {
            
            audioManager.Update(gameTime);

            if (SavingEnabled && !saveManager.DeviceIsConnected && CurrentScreen != ScreenDict[Screens.DevicePull] && CurrentScreen != ScreenDict[Screens.Title]
            && !Microsoft.Xna.Framework.GamerServices.Guide.IsVisible) {
                // No device, go back, no saving
                ChangeScreen(Screens.DevicePull);
                SavingEnabled = false;
            }
            else {
                player.Update(gameTime);
                CurrentScreen.Update(gameTime);
            }

            // Floating gems animate on every screen except gameplay, including the frame that has
            // just switched to DevicePull.
            if (CurrentScreen != ScreenDict[Screens.Gameplay])
            {
                GemManager.Update(gameTime);
            }
        }

        internal void PlayBGM(string name)
        {
            StopBGM();
            audioManager.PlayBGM(name);
        }

        internal void StopBGM()
        {
           audioManager.StopBGM();
        }

        internal void StartLosing()
        {
            CurrentLevel.StopSFX(false);
            ScreenDict[Screens.Gameplay].SendMessage("Lose");
            PlayBGM("Defeat_Music");
            creature.TimerActive = false;
            
        }

        internal void StartWinning()
        {
            audioManager.PauseOrStopBGM();
            PlayBGM("Victory_Music");
        }

        /// <summary>
        /// A score equal to the stored high score is also written. Example: with HighScore 500, a
        /// newScore of 500 is stored in player.Scores at the zone's SaveSlot, while 499 leaves it
        /// unchanged; CurrentZone.HighScore itself is not changed here.
        /// </summary>
        internal void SubmitHighScore(int newScore)
        {
            int previousBestScore = CurrentZone.HighScore;

            int saveSlot = CurrentZone.SaveSlot;

            if (newScore >= previousBestScore)
                player.Scores[saveSlot] = newScore;

        }

        internal void SaveStars(Stars stars)
        {
            player.AddStars(CurrentZone.SaveSlot, stars);

        }

        internal void HandleInactivity()
        {
           
        }

        internal void DrawGems(SpriteBatch spriteBatch)
        {
            
            GemManager.Draw(spriteBatch);
        }

        /// <summary>
        /// Clamps both volumes to 0 to 100, keeps the clamped values and passes them to the audio
        /// manager as fractions; for example, MusicVolume 150 is stored as 100 and applied as 1.0,
        /// and SFXVolume 80 is applied as 0.8.
        /// </summary>
        public void SetVolumes() {
            // Check for out-of-bounds volumes
            if (MusicVolume < 0) MusicVolume = 0;
            if (SFXVolume < 0) SFXVolume = 0;
            if (MusicVolume > 100) MusicVolume = 100;
            if (SFXVolume > 100) SFXVolume = 100;
            

            audioManager.SetVolumes(MusicVolume / 100, SFXVolume / 100);
        }

        internal void SetIndex(PlayerIndex i)
        {
            saveManager.PlayerIndex = i;
        }

        #region Audio API
        public void StartShockwaveAudio()
        {
            audioManager.StartShockwave();
        }

        public void StopShockwaveAudio()
        {
            audioManager.StopShockwave();

        }

        public void StartWhirlwindAudio()
        {
            audioManager.StartWhirlwind();
        }

        public void StopWhirlwindAudio()
        {
            audioManager.StopWhirlwind();
        }
        public void StartBerserkAudio()
        {
            audioManager.StartBerserk();
        }
        public void StopBerserkAudio()
        {
            audioManager.StopBerserk();
        }
        #endregion


        /// <summary>
        /// Assumes gameplay is current, with a loaded level and a creature. It pauses level sounds,
        /// creature sounds and the BGM, then makes Pause current and enters it without calling
        /// Leave on gameplay, so that screen keeps its state for ResumeGameplay.
        /// </summary>
        internal void PauseGameplay()
        {
            CurrentLevel.PauseExplosionSounds();
            creature.PauseSounds();
            CurrentScreen.Pause();
            CurrentScreen = ScreenDict[Screens.Pause];
            CurrentScreen.Enter();
        }

        /// <summary>
        /// Undoes PauseGameplay: Leave runs on the pause screen, the sounds resume, and gameplay
        /// becomes current through Resume, so its Enter is not called again.
        /// </summary>
        internal void ResumeGameplay()
        {
            CurrentScreen.Leave();
            CurrentLevel.ResumeExplosionSounds();
            creature.ResumeSounds();
            CurrentScreen = ScreenDict[Screens.Gameplay];
            CurrentScreen.Resume();
        }

        internal void ClearSaveSettings()
        {
            saveManager.ClearSaveSettings();
        }

        internal void PressButton(Direction currentDirection)
        {
            CurrentScreen.MoveUI(currentDirection);
        }

        internal void RefreshZoneSelect()
        {
            // Replaces the stored instance with a newly built one; if ZoneSelect is current,
            // CurrentScreen keeps the old instance until the next ChangeScreen.
            ScreenDict[Screens.ZoneSelect] = new ZoneSelect(this);
        }

        /// <summary>
        /// Afterwards CurrentLevel returns null and creature is null, so border, door and pause
        /// calls that use them must wait until a new zone and creature are set. System.GC.Collect
        /// then forces a collection.
        /// </summary>
        internal void ClearGameplayData()
        {
            creature.Unload();
            creature = null;
            CurrentZone.Unload();
            CurrentZone = null;
            System.GC.Collect();
        }

        public void PauseUIBGM()
        {
            audioManager.PauseUIBGM();
        }

        public void ResumeUIBGM()
        {
            audioManager.ResumeUIBGM();
        }

        /// <summary>
        /// Losing focus during gameplay switches to the pause screen; BecomeActive only resumes the
        /// UI music and leaves the pause screen current.
        /// </summary>
        internal void BecomeInactive()
        {
            IsActive = false;
            PauseUIBGM();
            if (CurrentScreen == ScreenDict[Screens.Gameplay])
            {
                PauseGameplay();
            }
        }

        internal void BecomeActive()
        {
            IsActive = true;
            ResumeUIBGM();
        }

        public bool GameEnding
        { get {
            return ((Gameplay)ScreenDict[Screens.Gameplay]).GameEnding;
        } }

        internal void GuideSafetyWait(int maxDuration)
        {
            // Always waits 3000 regardless of maxDuration.
            SaveManager.GuideSafetyWait(3000);
        }
    }
}
