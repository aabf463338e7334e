// Stand-in for UnityEngine.ParticleSystem (Unity engine): no particles are simulated; the system keeps whether it
// plays and its module settings. As in Unity, a module is a view: setting a member on it changes the system.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        [SerializeField] Vector3 m_ShapePosition;
        [SerializeField] Vector3 m_ShapeScale = Vector3.one;
        [SerializeField] MinMaxCurve m_VelocityX;
        [SerializeField] MinMaxCurve m_VelocityY;
        [SerializeField] MinMaxCurve m_VelocitySpeedModifier = 1f;
        [SerializeField] MinMaxCurve m_ForceX;
        [SerializeField] MinMaxCurve m_ForceY;
        [SerializeField] List<Sprite> m_Sprites = new List<Sprite>();

        bool m_playing;

        public bool isPlaying
        {
            get { return m_playing; }
        }

        /// <summary>Plays this system and the systems under it.</summary>
        public void Play()
        {
            foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>(true)) ps.m_playing = true;
        }

        /// <summary>Stops this system and the systems under it.</summary>
        public void Stop()
        {
            foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>(true)) ps.m_playing = false;
        }

        public ShapeModule shape
        {
            get { return new ShapeModule(this); }
        }

        public VelocityOverLifetimeModule velocityOverLifetime
        {
            get { return new VelocityOverLifetimeModule(this); }
        }

        public ForceOverLifetimeModule forceOverLifetime
        {
            get { return new ForceOverLifetimeModule(this); }
        }

        public TextureSheetAnimationModule textureSheetAnimation
        {
            get { return new TextureSheetAnimationModule(this); }
        }

        /// <summary>A value of a module; only constants are used.</summary>
        public struct MinMaxCurve
        {
            /// <summary>
            /// Only a constant is kept. Unity's MinMaxCurve also has a mode, constantMin,
            /// constantMax and curves, none of which exist here.
            /// </summary>
            [SerializeField] float m_Constant;

            public MinMaxCurve(float constant)
            {
                m_Constant = constant;
            }

            public float constant
            {
                get { return m_Constant; }
                set { m_Constant = value; }
            }

            public static implicit operator MinMaxCurve(float constant)
            {
                return new MinMaxCurve(constant);
            }
        }

        public struct ShapeModule
        {
            readonly ParticleSystem m_System;

            internal ShapeModule(ParticleSystem system)
            {
                m_System = system;
            }

            public Vector3 position
            {
                get { return m_System.m_ShapePosition; }
                set { m_System.m_ShapePosition = value; }
            }

            public Vector3 scale
            {
                get { return m_System.m_ShapeScale; }
                set { m_System.m_ShapeScale = value; }
            }
        }

        public struct VelocityOverLifetimeModule
        {
            readonly ParticleSystem m_System;

            internal VelocityOverLifetimeModule(ParticleSystem system)
            {
                m_System = system;
            }

            public MinMaxCurve x
            {
                get { return m_System.m_VelocityX; }
                set { m_System.m_VelocityX = value; }
            }

            public MinMaxCurve y
            {
                get { return m_System.m_VelocityY; }
                set { m_System.m_VelocityY = value; }
            }

            public MinMaxCurve speedModifier
            {
                get { return m_System.m_VelocitySpeedModifier; }
                set { m_System.m_VelocitySpeedModifier = value; }
            }
        }

        public struct ForceOverLifetimeModule
        {
            readonly ParticleSystem m_System;

            internal ForceOverLifetimeModule(ParticleSystem system)
            {
                m_System = system;
            }

            public MinMaxCurve x
            {
                get { return m_System.m_ForceX; }
                set { m_System.m_ForceX = value; }
            }

            public MinMaxCurve y
            {
                get { return m_System.m_ForceY; }
                set { m_System.m_ForceY = value; }
            }
        }

        /// <summary>The sprites the particles are drawn with, in order.</summary>
        public struct TextureSheetAnimationModule
        {
            readonly ParticleSystem m_System;

            internal TextureSheetAnimationModule(ParticleSystem system)
            {
                m_System = system;
            }

            public int spriteCount
            {
                get { return m_System.m_Sprites.Count; }
            }

            public void AddSprite(Sprite sprite)
            {
                m_System.m_Sprites.Add(sprite);
            }

            public Sprite GetSprite(int index)
            {
                return m_System.m_Sprites[index];
            }

            public void RemoveSprite(int index)
            {
                m_System.m_Sprites.RemoveAt(index);
            }
        }
    }
}
