/*
 * Checks that settings reach the save file and are read back, and how the game reacts when its
 * storage folder disappears. Both tests start from the main menu with saving on; the first reads
 * the file under SaveFolder directly through SaveFile.
 */
using System.IO;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Xunit;
using static taldemex.Tests.GameHost;

namespace taldemex.Tests
{
    public class SaveTests
    {
        static string SaveFile { get { return Path.Combine(SaveFolder, "Dozer's Gem Jam", "save.dat"); } }

        [Fact]
        public void OptionsVolumeIsWrittenToTheChosenFolderAndReadBack()
        {
            Run(game =>
            {
                ToMainMenu(true);
                game.MusicVolume = 70;
                game.ChangeScreen(Screens.Options);
                // One Left press lowers the volume by 10, from 70 to 60.
                Tap(Keys.Left);
                Assert.Equal(60, game.MusicVolume);
                // Backing out of options with Shift returns to the main menu and writes the volume
                // to the file as an XML element.
                Tap(Keys.LeftShift);
                Assert.True(IsOn(Screens.Main));
                Assert.Contains("<musicVolume>60</musicVolume>", File.ReadAllText(SaveFile));

                // Zeroing and applying the volume first means the 60 can only come from the file.
                game.MusicVolume = 0;
                game.SetVolumes();
                game.LoadSave();
                Assert.Equal(60, game.MusicVolume);
                // The loaded volume reaches the music at once.
                AudioCategory music = Field<AudioCategory>(game.audioManager, "musicCategory");
                // The game's 60 becomes .6 in the music category, compared to three decimal
                // places.
                Assert.Equal(.6f, Field<float[]>(music, "_volume")[0], 3);
                Assert.Equal(15, game.player.Stars.Length);
            });
        }

        [Fact]
        public void PullingTheDeviceShowsTheRemovedBoxThenTheTitleWithSavingOff()
        {
            Run(game =>
            {
                ToMainMenu(true);
                Directory.Delete(SaveFolder, true);
                // With the folder gone, one update is enough to reach DevicePull and turn saving
                // off.
                Step(1);
                Assert.True(IsOn(Screens.DevicePull));
                Assert.False(game.SavingEnabled);
                Step(1);
                Assert.True(Guide.IsVisible);
                // Answering the removed box returns to the title with saving still off, and the
                // title must still be showing five updates later.
                Guide.Answer(0);
                Step(1);
                Assert.True(IsOn(Screens.Title));
                Assert.False(game.SavingEnabled);
                Step(5);
                Assert.True(IsOn(Screens.Title));
            });
        }
    }
}
