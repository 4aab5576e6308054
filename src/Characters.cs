/*
 * Defines a base figure that holds a texture, position, velocity, pivot point, rotation and two
 * integer counters, plus subclasses that differ only in the starting velocity their constructors
 * set. Each subclass constructor passes its texture to the base constructor, which derives the
 * center from the texture's size. The three laser types set no velocity, so theirs stays at the
 * zero vector.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Cyberbots2349
{
    /// <summary>
    /// A figure on the field: the alien, a robot, a human or a laser.
    /// </summary>
    class Characters
    {
        public Texture2D sprite;
        public Vector2 position;
        public Vector2 velocity;
        public Vector2 center;
        public float rotation;
        public int life;
        public int timer;
        public bool faction;

        /// <summary>
        /// The texture must be non-null, because the constructor reads its width and height
        /// straight away.
        /// </summary>
        public Characters(Texture2D loadedTexture)
        {
            sprite = loadedTexture;

            // Integer division rounds odd sizes down, so a 33x20 texture gives a center of (16,
            // 10).
            center = new Vector2(sprite.Width / 2, sprite.Height / 2);
        }
    }

    class Alien : Characters
    {
        public Alien(Texture2D loadedTexture) : base(loadedTexture)
        {
            velocity = new Vector2(10f, 10f);
        }
    }

    class Chaser : Characters
    {
        public Chaser(Texture2D loadedTexture) : base(loadedTexture)
        {
            velocity = new Vector2(10f, 10f);
        }
    }

    class StrongChaser : Characters
    {
        public StrongChaser(Texture2D loadedTexture) : base(loadedTexture)
        {
            velocity = new Vector2(10f, 10f);
        }
    }

    class FastChaser : Characters
    {
        public FastChaser(Texture2D loadedTexture) : base(loadedTexture)
        {
            // Starts at 15 units per axis, where the other moving figures start at 10.
            velocity = new Vector2(15f, 15f);
        }
    }

    class Titan : Characters
    {
        public Titan(Texture2D loadedTexture) : base(loadedTexture)
        {
            velocity = new Vector2(10f, 10f);
        }
    }

    class Zapper : Characters
    {
        public Zapper(Texture2D loadedTexture) : base(loadedTexture)
        {
            velocity = new Vector2(10f, 10f);
        }
    }

    class Human : Characters
    {
        public Human(Texture2D loadedTexture) : base(loadedTexture)
        {
            velocity = new Vector2(10f, 10f);
        }
    }

    class Laser : Characters
    {
        /// <summary>
        /// Velocity keeps its default of (0, 0) until code elsewhere assigns it.
        /// </summary>
        public Laser(Texture2D loadedTexture) : base(loadedTexture)
        {
        }
    }

    class Laser1 : Characters
    {
        public Laser1(Texture2D loadedTexture) : base(loadedTexture)
        {
        }
    }

    class Laser2 : Characters
    {
        public Laser2(Texture2D loadedTexture) : base(loadedTexture)
        {
        }
    }
}
