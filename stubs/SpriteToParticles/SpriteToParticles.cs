// Stand-in for SpriteToParticlesAsset.SpriteToParticles (Sprite To Particles): emits particles from a
// sprite's pixels at EmissionRate per second while playing. Particles are not rebuilt; it holds its state.
using UnityEngine;

namespace SpriteToParticlesAsset
{
    public class SpriteToParticles : MonoBehaviour
    {
        public float EmissionRate;

        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }
}
