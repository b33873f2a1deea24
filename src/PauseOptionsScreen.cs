/*
 * Runs the pause menu's audio options. It has three buttons, Music, SFX and Back. Up and down move
 * the highlight, clamped at both ends. Left and right change the selected volume in steps of 10.
 * Enter rebuilds the buttons and the arrow sprites each time the screen is shown. RefreshUI
 * rewrites the labels from the game volumes and hides an arrow when its volume sits at 0 or 100.
 * B, or A on Back, returns to the pause screen, and Leave saves the game.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace taldemex
{
  class PauseOptionsScreen : Screen
  {
    Sprite background;
    Sprite foreground;

    Sprite sfxMinus;
    Sprite sfxPlus;
    Sprite musicMinus;
    Sprite musicPlus;

    /// <summary>
    /// Order matters: index 0 is Music, index 1 is SFX and index 2 is Back, and the code refers to
    /// them by index.
    /// </summary>
    List<Button> buttons;
    int currentButtonNumber;

    Button currentButton
    {
      get { return buttons[currentButtonNumber]; }
    }
    public PauseOptionsScreen( GameManager game ):base(game)
    {
      background = new Sprite( game.Content.Load<Texture2D>( "UI/Options_Back" ), new Vector2( 0, 0 ) );
      foreground = new Sprite( game.Content.Load<Texture2D>( "UI/Options_Front" ), new Vector2( 0, 0 ) );
    }

    public override void Enter()
    {
      player = game.player;
      buttons = new List<Button>();
      buttons.Add( new Button( game, new Vector2( 520, 275 ), "Music" ) );
      buttons.Add( new Button( game, new Vector2( 520, 363 ), "SFX" ) );
      buttons.Add(new Button(game, new Vector2(520, 485), "Back"));

      sfxMinus = new Sprite(game.Content.Load<Texture2D>("UI/Button_Audio"), new Vector2(445, 363));
      sfxPlus = new Sprite(game.Content.Load<Texture2D>("UI/Button_Audio"), new Vector2(775, 363));
      musicMinus = new Sprite(game.Content.Load<Texture2D>("UI/Button_Audio"), new Vector2(445, 275));
      musicPlus = new Sprite(game.Content.Load<Texture2D>("UI/Button_Audio"), new Vector2(775, 275));

      // Frames 1 and 3 are the resting minus and plus images, and frames 2 and 4 are set while a
      // volume changes.
      sfxMinus.SetNumberOfHorizontalFrames(4);
      sfxPlus.SetNumberOfHorizontalFrames(4);
      musicMinus.SetNumberOfHorizontalFrames(4);
      musicPlus.SetNumberOfHorizontalFrames(4);

      sfxMinus.SetFrame(1);
      sfxPlus.SetFrame(3);
      musicMinus.SetFrame(1);
      musicPlus.SetFrame(3);

      sfxMinus.Position.Y += 10;
      sfxPlus.Position.Y += 10;
      musicMinus.Position.Y += 10;
      musicPlus.Position.Y += 10;


      // The highlight always starts on Music, and RefreshUI runs before the labels are shifted so
      // they already show the volumes.
      currentButtonNumber = 0;
      currentButton.Highlight();
      RefreshUI();
      buttons[0].textPosition.X -= 30;
      buttons[1].textPosition.X -= 30;
    }

    public override void Update(GameTime gameTime)
    {
      base.Update(gameTime);
      // Every Update resets the arrows to their resting frames, so a pressed frame set in
      // ChangeButton lasts only until the next Update.
      musicPlus.SetFrame(3);
      sfxPlus.SetFrame(3);
      musicMinus.SetFrame(1);
      sfxMinus.SetFrame(1);

      if (player.PressedAction2)
      {
        game.ChangeScreen(Screens.Pause);
        game.PlayCue("UI_Cancel");
      }
      if (player.PressedAction1)
      {
        // The return skips SetVolumes when A is pressed on Back.
        if (currentButton == buttons[2])
        {
          game.ChangeScreen(Screens.Pause);
          game.PlayCue("UI_Cancel");
          return;
        }

        game.SetVolumes();
      }
    }

    public override void Leave()
    {
      base.Leave();
      // The game is saved on every leave, so volume changes persist.
      game.SaveGame();
    }

    public override void ChangeButton( int xDirection, int yDirection )
    {
      Button former = currentButton;
      bool soundSetting = false;
      // Captured before any change, so pressing right on SFX that is already at 100 plays no
      // sound.
      bool previouslyMax = game.SFXVolume == 100;
      currentButton.UnHighlight();

      if (xDirection < 0)
      {
        // Comparing by text works because the Music and SFX labels always begin with different
        // words.
        if( currentButton.text == buttons[0].text)// music
        {
          musicMinus.SetFrame(2);
          game.MusicVolume -= 10;
        }
        else if (currentButton.text == buttons[1].text)// sfx
        {
          sfxMinus.SetFrame(2);
          game.SFXVolume -= 10;
          soundSetting = true;
        }

        // SetVolumes runs before the sample cue, so the cue plays at the new SFX volume.
        game.SetVolumes();
        if (soundSetting)
        {
          game.PlayCue("Gem_Pickup");
        }
      }
      if (xDirection > 0)
      {
        if (currentButton.text == buttons[0].text)// music
        {
          musicPlus.SetFrame(4);
          game.MusicVolume += 10;
        }
        else if (currentButton.text == buttons[1].text)// sfx
        {
          sfxPlus.SetFrame(4);
          game.SFXVolume += 10;
          soundSetting = true;
        }

        game.SetVolumes();

        if (soundSetting && !previouslyMax)
        {
          game.PlayCue("Gem_Pickup");
        }
      }

      // Moving up or down is clamped and never wraps: pressing down on Back stays on Back.
      if (yDirection < 0)
      {
        currentButtonNumber--;
        if (currentButtonNumber < 0)
        {
          currentButtonNumber = 0;
        }
      }
      if (yDirection > 0)
      {
        currentButtonNumber++;
        if (currentButtonNumber > buttons.Count - 1)
        {
          currentButtonNumber = buttons.Count - 1;
        }
      }

      currentButton.Highlight();
      // UI_Select plays only when the selection has actually moved.
      if (former != currentButton)
      {
        game.PlayCue("UI_Select");
      }

      RefreshUI();
    }

    public void RefreshUI()
    {
      // Labels read, for example, "Music: 70%".
      buttons[0].text = "Music: " + game.MusicVolume + "%";
      buttons[1].text = "SFX: " + game.SFXVolume + "%";

      // The checks test exact equality, so an arrow hides only at exactly 0 or 100.
      if (game.MusicVolume == 0)
      {
        musicMinus.Visible = false;
      }
      else
      {
        musicMinus.Visible = true;
      }

      if (game.SFXVolume == 0)
      {
        sfxMinus.Visible = false;
      }
      else
      {
        sfxMinus.Visible = true;
      }

      if (game.MusicVolume == 100)
      {
        musicPlus.Visible = false;
      }
      else
      {
        musicPlus.Visible = true;
      }

      if (game.SFXVolume == 100)
      {
        sfxPlus.Visible = false;
      }
      else
      {
        sfxPlus.Visible = true;
      }
    }

    public override void Draw(SpriteBatch spriteBatch)
    {
      spriteBatch.Begin();
      base.Draw(spriteBatch);
      // SpriteBatch queues sprites until End in its default mode, so this Clear still happens
      // before anything queued is drawn.
      game.GraphicsDevice.Clear(Color.ForestGreen);
      background.Draw(spriteBatch);
      foreach (Button button in buttons)
      {
        button.Draw(spriteBatch);
      }
      // The foreground covers the buttons, and the arrows are queued last so they appear on top.
      foreground.Draw(spriteBatch);
      sfxPlus.Draw(spriteBatch);
      sfxMinus.Draw(spriteBatch);
      musicPlus.Draw(spriteBatch);
      musicMinus.Draw(spriteBatch);
      spriteBatch.End();
    }
  }
}
