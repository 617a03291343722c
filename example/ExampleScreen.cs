/*
 * Builds the example's only screen: Init makes one layout and fills it with a static sprite, a
 * text, the hero animation and a particle emitter. It then starts a tween on the hero and a
 * repeating scheduled callback. Both the touch handler and the scheduler callback are closures
 * over the text object and the ticks field.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input.Touch;
using SolnoRio.Common;
using SolnoRio.Core;
using SolnoRio.Sprite;
using SolnoRio.Stage;

namespace SolnoRio.Example
{
    /// <summary>
    /// One layout with a sprite that plays a sound when touched, a text, the hero animation, a
    /// particle emitter, a tween and a scheduler.
    /// </summary>
    public class ExampleScreen : Screen
    {
        /// <summary>
        /// Counts the scheduler callbacks; the text shows the count with an " s" suffix.
        /// </summary>
        int ticks;

        public override void Init()
        {
            Layout layout = new Layout(this);
            AddLayout(layout);

            SpStatic sprite = new SpStatic(layout, "sprite");
            sprite.Position = new Vector2(100, 100);
            sprite.Color = Color.Orange;
            // Plays the click only in the Pressed state, so a touch that moves or is released
            // stays silent, but every state of the touch is marked handled.
            sprite.OnAfterObjectHandleTouchedEvent += delegate(SpObject sender, InputData input)
            {
                if (input.Location.State == TouchLocationState.Pressed)
                    SoundPlayer.Play("click", false);
                input.Handled = true;
            };
            layout.AddObject(sprite);

            SpText text = new SpText(layout, "font");
            text.Text = "Touch the square";
            text.Position = new Vector2(100, 40);
            layout.AddObject(text);

            SpAnimation hero = new SpAnimation(layout, "hero");
            hero.Position = new Vector2(300, 100);
            hero.Color = Color.LightGreen;
            layout.AddObject(hero);
            // The hero tweens from x 300 to 600 over 2 seconds under the Reverse rule.
            Acter.MoveTo(hero, 2f, new Vector2(600, 100), Acter.ActerRepeatType.Reverse);

            ParticleManager particles = new ParticleManager(layout, "particle");
            particles.Position = new Vector2(400, 320);
            particles.PartileColor.Add(Color.Yellow);
            layout.AddObject(particles);

            Scheduler.Do(delegate(Scheduler sender, object param)
            {
                text.Text = "Touch the square (" + ++ticks + " s)";
            }, null, 1f, true);
        }
    }
}
