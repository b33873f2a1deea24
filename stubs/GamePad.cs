// Stand-in for the controller: these machines have none, and the game pauses play whenever the
// player's controller is not connected. It takes the place of MonoGame's GamePad: a real
// controller's state is passed on when one is connected at that index, otherwise it reports a
// connected controller with nothing pressed, so that the keyboard plays.
extern alias MonoGameFramework;

namespace Microsoft.Xna.Framework.Input
{
    public static class GamePad
    {
        /// <summary>
        /// Set only by tests, to see the game react to a pulled controller.
        /// </summary>
        internal static bool Disconnected;

        public static GamePadState GetState(PlayerIndex playerIndex)
        {
            if (Disconnected)
                return GamePadState.Default;
            GamePadState state = MonoGameFramework::Microsoft.Xna.Framework.Input.GamePad.GetState(playerIndex);
            if (state.IsConnected)
                return state;
            return new GamePadState(new GamePadThumbSticks(), new GamePadTriggers(), new GamePadButtons(), new GamePadDPad());
        }
    }
}
