/*
 * Maps a fixed list of sound-effect names to slots in an array of Sound entries, and forwards
 * loading and playback requests to the entry at the requested slot. Callers cast an SFX value to
 * int, load an effect with Add, then trigger it with Play or PlayLooped, which return whatever
 * SoundEffectInstance that entry gives back.
 */
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework;

namespace AppNamespace
{
    public class SoundManager
    {
        public enum SFX
        {
            MenuUpSound,
            MenuDownSound,
            MenuSelectSound,
            MenuBackSound,
            MapMoveSound,
            MapUnlockSound,
            BulletSound,
            Ting1Sound,
            Ting2Sound,
            GroundExplodeSound,
            ExplodeSound,
            DiveSound,
            PickupPointsSound,
            Clang1Sound,
            Clang2Sound,
            HammerEndSound,
            HammerPickupSound,		
            MedalSound,
            EngineSound,
            HeliSound,
            HeliExitSound,
            MissileLaunchSound,
            MudBombSound,
            TankSound,
            KiTingSound,
            SpeechSound,
            SpeechEndSound,
            LaserSound,
            IceCreamSound,	
            MissileSound,	
            PickupBombSound,		
            GroundHitSound,
            MagnetClangSound,
            MagnetSound,
            DiggerSound,
            MudSound,
            LargeExplosionSound,
            Bat1Sound,
            Bat2Sound,
            PinballBellSound1,
            PinballBellSound2,
            PinballOnSound1,
            PinballOnSound2,
            PinballEdgeSound,
            PinballEndSound,
            PinballReadySound,		
            JeepSound,		
            FlybySound,
            BeamSound,
            PlayerDiveSound,
            EngineStartSound,
	
            /// <summary>
            /// Not a sound: its value equals the count of names above it, so the constructor sizes
            /// the table from it, and new sounds must go before it.
            /// </summary>
            END
        };



        public Sound[] m_Sound;

        public SoundManager()
        {
            m_Sound = new Sound[ (int)SFX.END ];
            for (int i=0; i< (int)SFX.END;++i)
            {
                // Each slot gets room for five SoundEffectInstance references.
                m_Sound[i].m_Instance = new SoundEffectInstance[5];

            }
        }


        /// <summary>
        /// An id outside 0 to END minus one throws IndexOutOfRangeException.
        /// </summary>
        public SoundEffectInstance Play( int id )
        {
            return m_Sound[id].Play();
        }

        public SoundEffectInstance PlayLooped( int id )
        {
            return m_Sound[id].PlayLooped();
        }

        public void Add( int id, SoundEffect s )
        {

            m_Sound[id].Add( s );
        }


    }
}
