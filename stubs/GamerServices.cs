// Stand-in for XNA's Gamer Services (the Xbox Guide), which MonoGame does not have. It is not a
// rebuild of the Guide: a message box is printed to the console, with its buttons numbered from 1,
// and the player answers it in the game window with a digit key (button n - 1) or Escape (no
// button). Nothing answers a box by itself.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Xna.Framework.Input;

namespace Microsoft.Xna.Framework.GamerServices
{
    public enum MessageBoxIcon
    {
        None,
        Error,
        Warning,
        Alert
    }

    public static class Guide
    {
        static TaskCompletionSource<int?> box;
        static int buttonCount;
        static AsyncCallback boxCallback;

        /// <summary>
        /// True from the start of a message box until it is answered.
        /// </summary>
        public static bool IsVisible { get { return box != null; } }

        public static IAsyncResult BeginShowMessageBox(PlayerIndex player, string title, string text, IEnumerable<string> buttons, int focusButton, MessageBoxIcon icon, AsyncCallback callback, object state)
        {
            return BeginShowMessageBox(title, text, buttons, focusButton, icon, callback, state);
        }

        public static IAsyncResult BeginShowMessageBox(string title, string text, IEnumerable<string> buttons, int focusButton, MessageBoxIcon icon, AsyncCallback callback, object state)
        {
            if (IsVisible)
                throw new InvalidOperationException("The Guide is already visible.");

            List<string> labels = buttons.ToList();
            Console.WriteLine("[Guide] " + icon + ": " + title);
            Console.WriteLine("[Guide] " + text);
            for (int i = 0; i < labels.Count; i++)
                Console.WriteLine("[Guide]   " + (i + 1) + ") " + labels[i] + (i == focusButton ? "  (focus)" : ""));
            Console.WriteLine("[Guide] Press a number key to choose, Escape to dismiss.");

            box = new TaskCompletionSource<int?>(state);
            buttonCount = labels.Count;
            boxCallback = callback;
            return box.Task;
        }

        /// <summary>
        /// The chosen button's index, or null when the box was dismissed.
        /// </summary>
        public static int? EndShowMessageBox(IAsyncResult result)
        {
            return ((Task<int?>)result).Result;
        }

        /// <summary>
        /// Answers the open box with a button index, or null to dismiss it, and hides the Guide.
        /// GamerServicesComponent calls this on a key press; tests may call it the same way.
        /// </summary>
        internal static void Answer(int? button)
        {
            if (!IsVisible || button >= buttonCount)
                return;
            Console.WriteLine("[Guide] Answered: " + (button.HasValue ? (button + 1).ToString() : "dismissed"));
            TaskCompletionSource<int?> answered = box;
            AsyncCallback callback = boxCallback;
            box = null;
            boxCallback = null;
            answered.SetResult(button);
            if (callback != null)
                callback(answered.Task);
        }
    }

    /// <summary>
    /// Reads the keyboard while a message box is up: digit n answers with button n - 1, Escape
    /// dismisses the box.
    /// </summary>
    public class GamerServicesComponent : GameComponent
    {
        KeyboardState lastState;

        public GamerServicesComponent(Game game)
            : base(game)
        {
        }

        public override void Update(GameTime gameTime)
        {
            KeyboardState state = Keyboard.GetState();
            if (Guide.IsVisible)
            {
                for (int n = 1; n <= 9; n++)
                {
                    Keys key = Keys.D0 + n;
                    if (state.IsKeyDown(key) && lastState.IsKeyUp(key))
                        Guide.Answer(n - 1);
                }
                if (state.IsKeyDown(Keys.Escape) && lastState.IsKeyUp(Keys.Escape))
                    Guide.Answer(null);
            }
            lastState = state;
            base.Update(gameTime);
        }
    }
}
