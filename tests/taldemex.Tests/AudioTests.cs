/*
 * Checks that every cue named in Cues can be fetched and played from the game's audio manager, and
 * that an unknown name throws. It then plays music and a sound effect together and steps frames in
 * real time, to see that the music loops while the effect ends. The body runs on the game's thread
 * through GameHost.Run.
 */
using System;
using Xunit;
using static taldemex.Tests.GameHost;

namespace taldemex.Tests
{
    public class AudioTests
    {
        /// <summary>
        /// Every cue name the code plays.
        /// </summary>
        static readonly string[] Cues =
        {
            "Main_Title", "BGM_Music", "Victory_Music", "Defeat_Music", "Berserk_Music", "Shockwave_Music",
            "Whirlwind_Music", "CYRIMEX_Splash", "UI_Select", "UI_Choose", "UI_Cancel", "Gem_Pickup", "Sparkles",
            "Rock_Break", "Hit_None", "Hit_RockFail", "Hit_RockGray", "Hit_RockMossy", "Hit_RockDirt",
            "Hit_RockMineral", "Hit_RockLava", "Hit_RockObsidian", "Shockwave", "Whirlwind", "Bomb_Warning",
            "Time_Out", "Explosion"
        };

        [Fact]
        public void EveryCueTheCodeNamesPlaysAndMusicLoopsUntilStopped()
        {
            Run(game =>
            {
                foreach (string name in Cues)
                {
                    var cue = game.audioManager.GetCue(name);
                    cue.Play();
                    Assert.True(cue.IsPlaying, name);
                    // Stopped at once so that no cue is still playing when the next one is
                    // checked.
                    cue.Stop(Microsoft.Xna.Framework.Audio.AudioStopOptions.Immediate);
                }
                Assert.ThrowsAny<Exception>(() => game.audioManager.GetCue("No_Such_Cue"));

                var music = game.audioManager.GetCue("BGM_Music");
                var sfx = game.audioManager.GetCue("UI_Select");
                music.Play();
                sfx.Play();
                // Audio plays in real time: about a second, twice the music wave's length.
                for (int i = 0; i < 60; i++)
                {
                    System.Threading.Thread.Sleep(16);
                    // Sixty sleeps of 16 ms give about 0.96 s, with a stepped frame after each.
                    Step(1);
                }
                // Still playing after longer than its wave means the music looped, while the
                // one-shot effect has ended.
                Assert.True(music.IsPlaying);
                Assert.False(sfx.IsPlaying);
                music.Stop(Microsoft.Xna.Framework.Audio.AudioStopOptions.Immediate);
            });
        }
    }
}
