/*
 * Walks through the front-end screens: the intro's wait and clip, the title's storage prompt, the
 * main menu's buttons and the quit box. Each message box is shown by Guide a few updates after its
 * screen opens and is answered through Guide.Answer. In these tests, index 0 always confirms, 1
 * declines, and a null answer acts like declining. The intro tests put a new IntroScreen into
 * ScreenDict before entering it.
 */
using System.Diagnostics;
using System.Threading;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Xunit;
using static taldemex.Tests.GameHost;

namespace taldemex.Tests
{
    public class ScreenTests
    {
        [Fact]
        public void IntroWaitsThreeSecondsPlaysTheClipAndThenShowsTheTitle()
        {
            Run(game =>
            {
                game.ScreenDict[Screens.Intro] = new IntroScreen(game);
                game.ChangeScreen(Screens.Intro);
                // At 60 updates a second, 170 updates fall short of the three-second wait, so the
                // intro is still showing.
                Step(170);
                Assert.True(IsOn(Screens.Intro));

                // Fifteen more updates, 185 in all, pass the three seconds; the clip then plays on
                // the wall clock, so the loop sleeps 15 ms between updates for up to 10 s.
                Step(15);
                var clip = Stopwatch.StartNew();
                while (IsOn(Screens.Intro) && clip.Elapsed.TotalSeconds < 10)
                {
                    Thread.Sleep(15);
                    Step(1);
                }
                Assert.True(IsOn(Screens.Title));
                // The clip is four seconds long and plays in real time.
                Assert.InRange(clip.Elapsed.TotalSeconds, 3, 8);
            });
        }

        [Fact]
        public void EnterDuringTheClipGoesToTheTitleAtOnce()
        {
            Run(game =>
            {
                game.ScreenDict[Screens.Intro] = new IntroScreen(game);
                game.ChangeScreen(Screens.Intro);
                // After 185 updates the intro is past its wait and into the clip when Enter is
                // pressed.
                Step(185);
                Tap(Keys.Enter);
                Assert.True(IsOn(Screens.Title));
            });
        }

        [Fact]
        public void TitleAsksForStorageAndChoosingTheFolderEnablesSaving()
        {
            Run(game =>
            {
                game.ChangeScreen(Screens.Title);
                // Enter on the title starts the storage request, and the box is visible within two
                // updates.
                Tap(Keys.Enter);
                Step(2);
                Assert.True(Guide.IsVisible);
                // Answer 0 chooses the folder, which must then exist under SaveFolder.
                Guide.Answer(0);
                Step(4);
                Assert.True(IsOn(Screens.Main));
                Assert.True(game.SavingEnabled);
                Assert.True(System.IO.Directory.Exists(SaveFolder));
            });
        }

        [Fact]
        public void CancellingStorageAsksBeforeGoingOnWithoutSaving()
        {
            Run(game =>
            {
                game.ChangeScreen(Screens.Title);
                Tap(Keys.Enter);
                Step(2);
                // Answer 1 cancels the chooser, and that brings up the no-storage box.
                Guide.Answer(1);
                Step(4);
                // "No storage device selected.": No returns to the title's start.
                Assert.True(Guide.IsVisible);
                Guide.Answer(1);
                Step(4);
                Assert.True(IsOn(Screens.Title));
                Assert.False(Guide.IsVisible);

                // ToMainMenu(false) then reaches the menu with saving still off.
                ToMainMenu(false);
                Assert.True(IsOn(Screens.Main));
                Assert.False(game.SavingEnabled);
            });
        }

        [Fact]
        public void MainMenuButtonsOpenTheirScreensAndBackReturnsToTheTitle()
        {
            Run(game =>
            {
                ToMainMenu(true);
                // The four buttons are listed in order; button i is reached by Up, which pins the
                // selection to the top, then i Downs.
                var expected = new[] { Screens.ZoneSelect, Screens.Options, Screens.Credits, Screens.QuitConfirmation };
                for (int i = 0; i < expected.Length; i++)
                {
                    game.ChangeScreen(Screens.Main);
                    // Up at the top stays on the first button; Down past the end stays on the last.
                    Tap(Keys.Up);
                    for (int down = 0; down < i; down++)
                        Tap(Keys.Down);
                    Tap(Keys.Enter);
                    Assert.True(IsOn(expected[i]));
                }
                game.ChangeScreen(Screens.Main);
                // Six Downs on four buttons stop on the last one, which opens the quit
                // confirmation.
                for (int down = 0; down < 6; down++)
                    Tap(Keys.Down);
                Tap(Keys.Enter);
                Assert.True(IsOn(Screens.QuitConfirmation));

                game.ChangeScreen(Screens.Main);
                // Shift backs out of the menu to the title.
                Tap(Keys.LeftShift);
                // The title asks for storage again, and leads back to the menu.
                Step(5);
                Assert.True(IsOn(Screens.Title));
                ToMainMenu(true);
                Assert.True(IsOn(Screens.Main));
            });
        }

        [Fact]
        public void QuitConfirmationCancelReturnsToTheMenuAndQuitAsksTheGameToEnd()
        {
            Run(game =>
            {
                ToMainMenu(false);
                game.ChangeScreen(Screens.QuitConfirmation);
                Step(1);
                Assert.True(Guide.IsVisible);
                // Both Answer 1 and a null answer return to the menu without asking to quit.
                Guide.Answer(1);
                Step(1);
                Assert.True(IsOn(Screens.Main));
                Assert.False(game.WantsToQuit);

                game.ChangeScreen(Screens.QuitConfirmation);
                Step(1);
                Guide.Answer(null);
                Step(1);
                Assert.True(IsOn(Screens.Main));

                game.ChangeScreen(Screens.QuitConfirmation);
                Step(1);
                // Answer 0 sets WantsToQuit, which the test clears again afterwards.
                Guide.Answer(0);
                Step(1);
                Assert.True(game.WantsToQuit);
                game.WantsToQuit = false;
            });
        }
    }
}
