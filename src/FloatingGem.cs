/*
 * Gives each gem its own random spin and fall rate when it is built. Every UpdateRotation call
 * then turns its sprite by the spin and shifts it by fallSpeed along y, as fixed amounts per call.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;


namespace taldemex
{
    class FloatingGem : Gem
    {

        

        public float rotationSpeed;
        public float fallSpeed;
        public FloatingGem(GameManager game, BlockTypes blockType, Vector2 position) : base(game, blockType, position)
        { 
            // Next(0,11) yields 0 to 10, so after subtracting 5 and scaling by 0.05 the spin runs
            // from -0.25 to 0.25 per call.
            rotationSpeed = game.Random.Next(0,11);
            rotationSpeed -= 5.0f;
            rotationSpeed *= .05f;
            
            // Next(40,100) yields 40 to 99, which scales to 4.0 to 9.9 per call.
            fallSpeed = game.Random.Next(40,100);
            fallSpeed *= .1f;
        
        }

        public void UpdateRotation(GameTime gameTime)
        {
            sprite.Rotation += rotationSpeed;
            Move(new Vector2(0, fallSpeed));
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            base.Draw(spriteBatch); 
        }


        
    }
}
