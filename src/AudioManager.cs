/*
 * Plays the game's music and sound effects through an XACT audio engine whose settings, wave bank
 * and sound bank are loaded once in the constructor. It tracks one main background cue alongside
 * three ability cues: Berserk, Whirlwind and Shockwave. Starting an ability pauses the main cue
 * and stops any other ability cue, and stopping that ability resumes the main cue from where it
 * paused. Pause and resume helpers decide which cues to touch from the creature's state, from
 * whether the game is outside gameplay, or from window focus. Update must run every frame so the
 * engine keeps processing cues.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace taldemex
{
    class AudioManager
    {
        // engine
        AudioEngine audioEngine;
        WaveBank waveBank;
        SoundBank soundBank;

        // categories
        AudioCategory musicCategory;
        AudioCategory sfxCategory;

        // bgm
        Cue bgm;
        /// <summary>
        /// Ability tracks stay null until their Start method runs, and each call replaces the field
        /// with a fresh cue.
        /// </summary>
        Cue berserkBGM;
        Cue whirlwindBGM;
        Cue shockwaveBGM;
        // Set when BecomeInactive pauses the main track, so BecomeActive resumes only that.
        bool bgmPausedWhileInactive;

        GameManager game;

        public AudioManager(GameManager game)
        {
            this.game = game;            
            LoadAudioContent();
        }


        public void LoadAudioContent()
        {

            // The wave bank and sound bank are built on this engine, so it has to exist first. The
            // category lookups below depend on names defined in its settings file.
            audioEngine = new AudioEngine(@"Content/LD29audio.xgs");
            waveBank = new WaveBank(audioEngine, @"Content/Wave Bank.xwb");
            soundBank = new SoundBank(audioEngine, @"Content/Sound Bank.xsb");

            musicCategory = audioEngine.GetCategory("Music");
            sfxCategory = audioEngine.GetCategory("Sfx");
        }

        public void Update(GameTime gameTime)
        {
            // XACT only advances cue playback and applies volume changes when the engine is
            // updated, so this must be called every frame.
            audioEngine.Update();
        }


        #region Cues

        internal void PlayCue(string name)
        {
            // GetCue returns a new cue instance on each call. This one is not stored, so a sound
            // played here cannot be stopped or paused later.
            Cue cue = soundBank.GetCue(name);

            cue.Play();
        }

        public void PlayBGM(string name)
        {
            // StopBGM runs only while the current main cue is playing, and it also ends any
            // playing ability cue before the field is pointed at the new cue.
            if (bgm != null && bgm.IsPlaying)
            {
                StopBGM(); 
            }
            bgm = soundBank.GetCue(name);
            bgm.Play();
        }
        
        public void StopBGM()
        {
            if (bgm != null)
            {
                bgm.Stop(AudioStopOptions.Immediate);
            }

            if (berserkBGM != null && berserkBGM.IsPlaying)
            {
                berserkBGM.Stop(AudioStopOptions.Immediate);
            }
            if (whirlwindBGM != null && whirlwindBGM.IsPlaying)
            {
                whirlwindBGM.Stop(AudioStopOptions.Immediate);
            }
            if (shockwaveBGM != null && shockwaveBGM.IsPlaying)
            {
                shockwaveBGM.Stop(AudioStopOptions.Immediate);
            }


        }


        /// <summary>
        /// The main cue is paused rather than stopped so the Stop methods can resume it at the same
        /// point. Any playing ability cue is ended at once, so only one ability track sounds.
        /// </summary>
        internal void PauseOrStopBGM()
        {
            if (bgm != null)
            {
                bgm.Pause();
            }

            if (berserkBGM != null && berserkBGM.IsPlaying)
            {
                berserkBGM.Stop(AudioStopOptions.Immediate);
            }
            if (whirlwindBGM != null && whirlwindBGM.IsPlaying)
            {
                whirlwindBGM.Stop(AudioStopOptions.Immediate);
            }
            if (shockwaveBGM != null && shockwaveBGM.IsPlaying)
            {
                shockwaveBGM.Stop(AudioStopOptions.Immediate);
            }


        }

        public void StartBerserk()
        {
            PauseOrStopBGM();
            berserkBGM = soundBank.GetCue("Berserk_Music");
            berserkBGM.Play();
        }

        public Cue GetCue(string name)
        {
            return soundBank.GetCue(name);
        }

        /// <summary>
        /// Expects PlayBGM and StartBerserk to have run already, so that both the main cue and the
        /// Berserk cue exist.
        /// </summary>
        public void StopBerserk()
        {
            bgm.Resume();
            berserkBGM.Stop(AudioStopOptions.Immediate);
        }

        /// <summary>
        /// Called on loss of focus; only the main and Berserk cues are handled here. The flag
        /// records that the main cue was actually playing, so a main cue already paused by an
        /// ability stays paused on return.
        /// </summary>
        public void BecomeInactive()
        {
            if (bgm != null && bgm.IsPlaying)
            {
                bgm.Pause();
                bgmPausedWhileInactive = true;
            }
            if (berserkBGM != null && berserkBGM.IsPlaying)
            {
                berserkBGM.Pause();
            }
        }

        public void BecomeActive()
        {
            if (berserkBGM != null && berserkBGM.IsPaused)
            {
                berserkBGM.Resume();
            }
            if (bgmPausedWhileInactive)
            {
                bgm.Resume();
                bgmPausedWhileInactive = false;
            }
        }

        public void SetVolumes(float musicVolume, float sfxVolume)
        {
            musicCategory.SetVolume(musicVolume);
            sfxCategory.SetVolume(sfxVolume);
            
        }

        public void StartShockwave()
        {
            PauseOrStopBGM();
            shockwaveBGM = soundBank.GetCue("Shockwave_Music");
            shockwaveBGM.Play();
        }
        public void StartWhirlwind()
        {
            PauseOrStopBGM();
            whirlwindBGM = soundBank.GetCue("Whirlwind_Music");
            whirlwindBGM.Play();
        }

        internal void StopShockwave()
        {
            bgm.Resume();
            shockwaveBGM.Stop(AudioStopOptions.Immediate);
        }

        internal void StopWhirlwind()
        {
            bgm.Resume();
            whirlwindBGM.Stop(AudioStopOptions.Immediate);
        }


        /// <summary>
        /// Chooses by creature state what sounds during a pause. Dead pauses the main cue and
        /// Normal leaves it alone. In an ability state the ability cue is paused and the main cue
        /// resumed, so pausing during Whirlwind switches to the main track. Each branch needs
        /// game.creature and the matching cue to be non-null.
        /// </summary>
        internal void PauseBGM()
        {
            switch(game.creature.CreatureState)
            {
                case CreatureState.Dead:
                    bgm.Pause();
                    break;
                case CreatureState.Normal:
                    break;
                case CreatureState.Berserk:
                    berserkBGM.Pause();
                    bgm.Resume();
                    break;
                case CreatureState.Shockwave:
                    shockwaveBGM.Pause(); 
                    bgm.Resume();
                    break;
                case CreatureState.Whirlwind:
                    whirlwindBGM.Pause(); 
                    bgm.Resume();
                    break;
            }
        }

        /// <summary>
        /// Mirror of PauseBGM: in an ability state the main cue is paused again and the ability cue
        /// resumed, restoring the mix from before the pause.
        /// </summary>
        internal void ResumeBGM()
        {
            switch (game.creature.CreatureState)
            {
                case CreatureState.Dead:
                    bgm.Resume();
                    break;
                case CreatureState.Normal:
                    break;
                case CreatureState.Berserk:
                    bgm.Pause();
                    berserkBGM.Resume();
                    break;
                case CreatureState.Shockwave:
                    bgm.Pause();
                    shockwaveBGM.Resume();
                    break;
                case CreatureState.Whirlwind:
                    bgm.Pause();
                    whirlwindBGM.Resume();
                    break;
            }
        }

        /// <summary>
        /// Only acts outside gameplay, leaving in-game music to PauseBGM and ResumeBGM.
        /// </summary>
        internal void PauseUIBGM()
        {
            if (game.NotInGameplay)
            {
                if (bgm != null)
                {
                    bgm.Pause();
                }
            }
        }

        internal void ResumeUIBGM()
        {
            if (game.NotInGameplay)
            {
                if (bgm != null)
                {
                    bgm.Resume();
                }
            }
        }

        #endregion
    }
}
