/*
 * Drives a creature's body sprite through standing, walking, punching and dying frame sequences,
 * and advances one overlay sequence for whichever berserk, shockwave or whirlwind state is active.
 * Outside code sets the public Velocity, Attacking and Dying flags. Animator.Update reads those
 * flags, tells the creature when a punch or death has played out, picks the next sequence and
 * pushes its frame into the sprites. Animation is the timer behind every sequence: a frame list,
 * seconds per frame, and a loop flag that decides whether it wraps or stops on its last frame.
 */
using Microsoft.Xna.Framework;

namespace taldemex
{
    class Animator
    {
        Sprite sprite;
        Creature creature;

        public float Velocity;

        public bool Attacking;

        public bool Dying;

        Animation currentAnimation;

        Animation standingAnimation;
        Animation walkingAnimation;
        Animation punchingAnimation;
        Animation dyingAnimation;

        Animation berserkAnimation;
        Animation whirlwindAnimation;
        Animation shockwaveAnimation;

        public Animator(Creature creature, Sprite sprite)
        {
            this.creature = creature;
            this.sprite = sprite;

            // Each list holds frame numbers passed to Sprite.SetFrame, then seconds per frame.
            // Punching at .01 s moves on at nearly every update, so its eight frames need at least
            // eight updates.
            standingAnimation = new Animation(new int[] { 1 }, 1, true);
            walkingAnimation = new Animation(new int[] { 2, 3, 4, 5 }, .1f, true);
            punchingAnimation = new Animation(new int[] { 6, 7, 8, 9, 10, 11, 12, 13 }, .01f, false);
            dyingAnimation = new Animation(new int[] { 14, 15, 16 }, .5f, false);

            berserkAnimation = new Animation(new int[] { 1, 2, 3, 4 }, .25f, true);
            whirlwindAnimation = new Animation(new int[] { 1, 2, 3, 4 }, .25f, true);
            shockwaveAnimation = new Animation(new int[] { 1, 2, 3, 4 }, .25f, true);

            currentAnimation = standingAnimation;
        }

        public void Update(GameTime gameTime)
        {
            // Dying is consumed here, so the death sequence is entered once per request, even in
            // the middle of a punch.
            if (Dying)
            {
                Dying = false;
                currentAnimation = dyingAnimation;
            }

            if (currentAnimation == punchingAnimation)
            {
                if (currentAnimation.Finished)
                {
                    creature.StopAttacking();
                }
            }

            // While the finished death sequence stays current, StopDying is called on every Update
            // until Stop switches back to standing.
            if (currentAnimation == dyingAnimation)
            {
                if (currentAnimation.Finished)
                {
                    creature.StopDying();
                }
            }

            // The finish checks above run first, so StopAttacking fires for the old punch before
            // StartAttacking can begin a new one in the same update. Looping sequences keep
            // Finished true, so standing or walking can be left at once, while a punch must play
            // out first.
            if (currentAnimation.Finished && currentAnimation != dyingAnimation)
            {
                if (Attacking)
                {
                    Attacking = false;
                    // Both are reset because a non-looping sequence otherwise stays parked on its
                    // last frame with Finished set.
                    punchingAnimation.Finished = false;
                    creature.StartAttacking();
                    currentAnimation = punchingAnimation;
                    punchingAnimation.CurrentFrame = 0;
                }
                else if (Velocity > 0)
                {
                    currentAnimation = walkingAnimation;
                }
                else
                {
                    currentAnimation = standingAnimation;
                }
            }

            currentAnimation.Update(gameTime);

            if (creature.IsBerserk)
            {
                berserkAnimation.Update(gameTime);
                creature.berserkSprite.SetFrame(berserkAnimation.frames[berserkAnimation.CurrentFrame]);
            }
            else if (creature.IsShockwave)
            {
                shockwaveAnimation.Update(gameTime);
                creature.shockwaveSprite.SetFrame(shockwaveAnimation.frames[shockwaveAnimation.CurrentFrame]);
            }
            else if (creature.IsWhirlwind)
            {
                whirlwindAnimation.Update(gameTime);
                creature.whirlwindSprite.SetFrame(whirlwindAnimation.frames[whirlwindAnimation.CurrentFrame]);
            }

            sprite.SetFrame(currentAnimation.frames[currentAnimation.CurrentFrame]);

            // Each rank moves the source rectangle down by 60 pixels: rank 2 sets Y to 120.
            sprite.SourceRectangle.Y = creature.rank * 60;
        }

        internal void Stop()
        {
            Velocity = 0;
            Attacking = false;
            currentAnimation = standingAnimation;
        }

        internal void Unload()
        {
            creature = null;
        }
    }


    class Animation
    {
        public int CurrentFrame;
        public int[] frames;

        public bool Finished = true;

        float frameRate;
        float timer;

        bool loop;

        public Animation(int[] frames, float frameRate, bool loop)
        {
            this.loop = loop;
            if (!loop)
                Finished = false;
            this.frames = frames;
            this.frameRate = frameRate;
            CurrentFrame = 0;
        }

        public void Update(GameTime gameTime)
        {
            timer += (float)gameTime.ElapsedGameTime.TotalSeconds;

            // At most one frame advances per call, and the timer drops to zero rather than keeping
            // the overshoot. With walking's .1 s and 1/60 s updates, that is a step about every
            // six or seven updates.
            if (timer >= frameRate)
            {
                timer = 0;
                CurrentFrame++;

                // A non-looping sequence clamps to its last frame and raises Finished; a looping
                // one wraps to 0.
                if (CurrentFrame > frames.Length - 1)
                {
                    if (loop)
                        CurrentFrame = 0;
                    else
                    {
                        CurrentFrame = frames.Length - 1;
                        Finished = true;
                    }
                }
            }
        }
    }
}
