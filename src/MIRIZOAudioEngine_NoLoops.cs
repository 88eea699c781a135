/*
 * Wraps XACT playback behind one set of static members: music on a single current cue, one-shot
 * effects in a fixed pool of cues, and looping cues kept in a list. The private constructor
 * reached through GetInstance loads the engine and banks, so GetInstance has to run before any
 * other static member is used. PlaySound, LoopingCue.Update and Update share the camera-based
 * distance fade and left/right pan fields. Update must be called every frame: it advances the XACT
 * engine, keeps effect pitch in step with game time speed, and runs a short ducking timer that
 * lowers the Music and Ducking categories after loud sounds.
 */
using System;
using System.Collections.Generic;
using System.IO.Compression;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;

namespace Bleed_II
{
    public class MIRIZOAudioEngine_NoLoops
    {
        //the thing that makes this class a singleton
        private static MIRIZOAudioEngine_NoLoops instance;
        /// <summary>
        /// Private, so the only way to build the engine is GetInstance, which does it once.
        /// </summary>
        private MIRIZOAudioEngine_NoLoops()
        {
            loadContent();
        }
        /// <summary>
        /// The first call constructs the single instance and loads all audio content. Later calls
        /// return the same object without reloading.
        /// </summary>
        public static MIRIZOAudioEngine_NoLoops GetInstance()
        {
            if (instance == null)
            {
                instance = new MIRIZOAudioEngine_NoLoops();
            }
            return instance;
        }

        /// <summary>
        /// Both bank properties return null until GetInstance has run loadContent.
        /// </summary>
        public static SoundBank SoundBank
        {
            get { return soundBank; }
        }

        public static WaveBank WaveBank
        {
            get { return waveBank; }
        }

        /// <summary>
        /// Size of the one-shot effect pool. When all 32 cues are playing, PlaySound drops the new
        /// sound.
        /// </summary>
        private const int MAX_SIMULTANEOUS_SFX = 32;

        /// <summary>
        /// PlayMusic falls back to this cue when given a null or empty name.
        /// </summary>
        public static string NULL_MUSIC_CUE
        {
            get { return "m_silence"; }
        }
        public static string NULL_SFX_CUE
        {
            get { return "_debugSound"; }
        }

        private static AudioEngine engine;
        private static SoundBank soundBank;
        private static WaveBank waveBank;

        /// <summary>
        /// Holds exactly MAX_SIMULTANEOUS_SFX cues once loadContent has filled it, so indices 0 to
        /// 31 are always valid in PlaySound.
        /// </summary>
        private static List<Cue> sfxBank = new List<Cue>(); //keeps track of all our SFX

        #region initialization
        /* LOAD CONTENT
         * This method is called within the constructor.
         * It loads all the content need for the audio engine right as the game is loaded.
         */
        private void loadContent()
        {
            //load the audio engine
            engine = new AudioEngine("Content\\Audio\\Bleed2.xgs");

            //load the soundbanks
            soundBank = new SoundBank(engine, "Content\\Audio\\Sound Bank.xsb");
            waveBank = new WaveBank(engine, "Content\\Audio\\Wave Bank.xwb");
            engine.Update();

            //stop the current music because it is automatically started when the sound bank is made
            currentMusic = soundBank.GetCue(NULL_MUSIC_CUE);
            // Stopping this cue leaves currentMusic non-null, which PlayMusic needs because it
            // reads currentMusic.Name with no null check. The loop below fills every pool slot
            // with an unplayed debug cue, so each slot reports not playing and counts as free.
            currentMusic.Stop(AudioStopOptions.Immediate);

            //fill up the sfx bank with defaults
            for (int i = 0; i < MAX_SIMULTANEOUS_SFX; i++)
                sfxBank.Add(soundBank.GetCue(NULL_SFX_CUE));

            //reset the audio engine
            Reset();
        }

        //used to reset the audio engine back to its starting state (when you are done playing the game, etc.)
        public static void Reset()
        {
            // Also empties the looping cue list, not just stops it. Reset needs engine to be
            // loaded, so it can only run after GetInstance.
            StopLoopingCues();

            //reset the music
            MusicFadeVolume = 1;

            // These category volumes leave out ducking and music fade. The next Update call
            // overwrites the Music category with the combined value.
            AudioCategory musicCategory = engine.GetCategory("Music");
            musicCategory.SetVolume(musicVolume);

            AudioCategory soundCategory = engine.GetCategory("Default");
            soundCategory.SetVolume(soundVolume);

            AudioCategory duckingCategory = engine.GetCategory("Ducking");
            duckingCategory.SetVolume(soundVolume);

            //reset the ducking
            duckingTimer = 0;
            DuckingVolume = 1;

            //clear out other variables
            autoPanHelper = 0;
            soundDistanceHelper = Vector2.Zero;
            // A fresh listener and emitter sit at the origin, the same listener position PlaySound
            // uses.
            cueListener = new AudioListener();
            cueEmitter = new AudioEmitter();
        }
        #endregion

        #region music handling
        /// <summary>
        /// A paused cue counts as not playing, which lets PlayMusic resume it.
        /// </summary>
        public static bool IsPlayingMusic
        {
            get
            {
                if (currentMusic == null)
                    return false;
                if (currentMusic.IsPaused)
                    return false;
                return currentMusic.IsPlaying;
            }
        }
        public static void PlayMusic(string trackName)
        {
            if (trackName == null || trackName == string.Empty)
                trackName = NULL_MUSIC_CUE;

            // If the same track is already playing, this does nothing except reset the fade. If
            // the same track is paused, it resumes. In every other case, including the same name
            // but stopped, it fetches a new cue.
            if (trackName != currentMusic.Name || !IsPlayingMusic)
            {
                if (currentMusic.Name == trackName && currentMusic.IsPaused)
                    currentMusic.Resume();
                else
                {
                    // trackName has to exist in the sound bank, since GetCue looks it up there.
                    currentMusic = soundBank.GetCue(trackName); //start the new music
                    currentMusic.Play();
                }
            }

            //reset the fade
            MusicFadeVolume = 1;
        }
        private static Cue currentMusic;
        public static void PauseMusic()
        {
            if (currentMusic != null && currentMusic.IsPlaying)
                currentMusic.Pause();
        }
        /// <summary>
        /// Stops the music by switching to the silence cue, which also resets MusicFadeVolume to 1.
        /// </summary>
        public static void StopMusic_FadeOut()
        {
            PlayMusic(null); //goodbye
        }
        #endregion

        //alerts when the user changes the engine options and applies those changes
        public static void Alert_VolumeChanged()
        {
            // Same category setup as Reset. Ducking and fade are applied again on the next Update.
            AudioCategory musicCategory = engine.GetCategory("Music");
            musicCategory.SetVolume(musicVolume);

            AudioCategory soundCategory = engine.GetCategory("Default");
            soundCategory.SetVolume(soundVolume);

            AudioCategory duckingCategory = engine.GetCategory("Ducking");
            duckingCategory.SetVolume(soundVolume);
        }

        #region sound handling
        //plays a sound without any effects
        public static void PlaySoundWithoutEffects(string soundName)
        {
            // This cue is not stored in sfxBank, so Update's pitch matching and Unload never touch
            // it.
            Cue testCue = soundBank.GetCue(soundName);
            testCue.Play();
        }

        #region PlaySound variables
        private static Vector3 SURROUND_SOUND_LISTENER_POSITION
        {
            get { return Vector3.Zero; }
        }

        private static float AUTO_PAN_MAX_DISTANCE
        {
            // Half the camera view width, never below 128. A 320-wide view gives 160, so a sound
            // 160 or more to either side pans fully.
            get { return MathHelper.Clamp(Game1.Camera.ViewArea.Width * 0.5f, 128, 100000000); } //128 is width of the screen
        }
        private static float SOUND_PAN_CONE_HALFSIZE_RADIANS
        {
            // The emitter swings at most 24 degrees either side of straight ahead.
            get { return MathHelper.ToRadians(24); }
        }

        /// <summary>
        /// Rectangle.Inflate adds this to each side, so a 320 by 180 view grows to 832 by 692 for
        /// fade purposes.
        /// </summary>
        private static int SOUND_FADE_BUFFER
        {
            get { return 256; }
        }
        /// <summary>
        /// Past the inflated edge, volume falls linearly to zero over 640 units.
        /// </summary>
        private static int SOUND_FADE_MAX_DISTANCE
        {
            get { return 160 * 4; }//160 = spawn area size
        }
        //variables
        private static Vector2 soundDistanceHelper = Vector2.Zero;

        private static AudioListener cueListener = new AudioListener();
        private static AudioEmitter cueEmitter = new AudioEmitter();

        /// <summary>
        /// Shared with LoopingCue.Update; each caller overwrites it before use.
        /// </summary>
        private static float autoPanHelper = 0;
        #endregion
        /// <summary>
        /// Applies the shared distance fade, optional ducking and panning, then plays the sound in
        /// the first free pool slot. volumeModifier is clamped to 0..1, and a panningOverride
        /// outside -1..1, such as the default -99, means pan automatically from the sound's
        /// position.
        /// </summary>
        public static void PlaySound(string soundName, Vector2? soundPosition, float volumeModifier = 1, float panningOverride = -99, bool duckSound = false)
        {
            //clamp the modifier between 0 and 1
            volumeModifier = MathHelper.Clamp(volumeModifier, 0, 1);

            autoPanHelper = 0;
            cueListener.Position = SURROUND_SOUND_LISTENER_POSITION;

            float volumeMod = 1;
            if (soundPosition != null) //if we are making a sound that does not have a set position, don't worry about doing these calculations
            {
                // A sound exactly at the camera center skips the fade and keeps full volume.
                soundDistanceHelper = soundPosition.Value - Game1.Camera.Center;
                if (soundDistanceHelper != Vector2.Zero)
                {
                    Rectangle viewArea = Game1.Camera.ViewArea;
                    // halfWidth and halfHeight come from integer division before the float
                    // conversion.
                    viewArea.Inflate(SOUND_FADE_BUFFER, SOUND_FADE_BUFFER);

                    float halfWidth = viewArea.Width / 2;
                    float halfHeight = viewArea.Height / 2;

                    //normalize
                    if (Math.Abs(soundDistanceHelper.X) > Math.Abs(soundDistanceHelper.Y))
                        soundDistanceHelper /= Math.Abs(soundDistanceHelper.X);
                    else
                        soundDistanceHelper /= Math.Abs(soundDistanceHelper.Y);

                    //possibility #1
                    Vector2 possibH = Vector2.Zero;
                    // After normalizing, the larger component has magnitude 1. possibH scales the
                    // direction until it reaches a vertical edge of the inflated view, and possibV
                    // until it reaches a horizontal edge. Example with an 832 by 692 area and an
                    // offset of (1000, 200): the direction is (1, 0.2), possibH is (416, 83.2) and
                    // possibV is (1730, 346).
                    if (soundDistanceHelper.X != 0)
                        possibH = Math.Abs(halfWidth / soundDistanceHelper.X) * soundDistanceHelper;

                    //possibility # 2
                    Vector2 possibV = Vector2.Zero;
                    if (soundDistanceHelper.Y != 0)
                        possibV = Math.Abs(halfHeight / soundDistanceHelper.Y) * soundDistanceHelper;

                    // The shorter non-zero candidate is where the ray leaves the rectangle. A zero
                    // candidate means the direction is parallel to that edge pair, so the other
                    // one is used.
                    Vector2 closest = possibH;
                    if (((possibV != Vector2.Zero) && (possibV.Length() < possibH.Length())) || (closest == Vector2.Zero))
                        closest = possibV;

                    closest += Game1.Camera.Center;

                    //is viewspot closer or sound closer
                    float viewToCam = (soundPosition.Value - Game1.Camera.Center).Length();
                    // viewToCam is the sound's distance from the camera and soundToCam is the
                    // distance to the rectangle edge along that ray. In the example above they are
                    // about 1019.8 and 424.2.
                    float soundToCam = (closest - Game1.Camera.Center).Length();
                    // Sounds inside the inflated view play at full volume.
                    if (viewToCam < soundToCam)
                    {
                        volumeMod = 1;
                        // Ducks only when the sound is well inside the edge. At half the edge
                        // distance the ratio is 0.5, which ducks; at 0.95 it does not.
                        if (duckSound) if (soundToCam != 0 && viewToCam / soundToCam < 0.9f) Duck();
                    }
                    else
                    {
                        // In the example the distance is about 595.6, which is within 640, so
                        // volumeMod is about 0.069. Beyond 640 the method returns without playing.
                        float distance = viewToCam - soundToCam;
                        if (distance > SOUND_FADE_MAX_DISTANCE)
                            return;
                        volumeMod = MathHelper.Clamp(1 - distance / SOUND_FADE_MAX_DISTANCE, 0, 1);
                    }
                }

                // Automatic pan: the horizontal offset is clamped to plus or minus
                // AUTO_PAN_MAX_DISTANCE and divided by it, giving -1 to 1. With a limit of 160, an
                // offset of 80 gives 0.5.
                if (Math.Abs(panningOverride) > 1)
                {
                    autoPanHelper = (soundPosition.Value - Game1.Camera.Center).X;
                    autoPanHelper = MathHelper.Clamp(autoPanHelper, -AUTO_PAN_MAX_DISTANCE, AUTO_PAN_MAX_DISTANCE);
                    autoPanHelper /= AUTO_PAN_MAX_DISTANCE;
                }
            }
            else
                if (duckSound) Duck();
            //loop through the sfx bank and find one that is available
            for (int i = 0; i < MAX_SIMULTANEOUS_SFX; i++)
            {
                // Takes the first slot that is not playing and returns right after starting it. If
                // every slot is busy, the sound is silently dropped.
                if (!sfxBank[i].IsPlaying)
                {
                    //create a new sfx and put it in the storage array
                    sfxBank[i] = soundBank.GetCue(soundName);

                    //set the volume modifier
                    sfxBank[i].SetVariable("Volume", volumeModifier * volumeMod);

                    // An in-range override replaces the automatic pan. The pan is only applied to
                    // the cue when a position was given.
                    if (Math.Abs(panningOverride) <= 1)
                        autoPanHelper = MathHelper.Clamp(panningOverride, -1, 1);
                    //set up the pan
                    if (soundPosition != null)
                    {
                        // Rotates a point 32 units ahead about the Y axis by -pan times 24
                        // degrees. A pan of 1 turns it toward +X, a pan of 0 leaves it straight
                        // ahead.
                        cueEmitter.Position = Vector3.Transform(Vector3.Forward * 32,
                            Matrix.CreateRotationY(MathHelper.Lerp(0, SOUND_PAN_CONE_HALFSIZE_RADIANS, -autoPanHelper)));
                        sfxBank[i].Apply3D(cueListener, cueEmitter);
                    }

                    //start it up
                    sfxBank[i].Play();

                    //end the method
                    return;
                }
            }
        }
        #endregion

        #region volume handling
        private static float musicFadeVolume = 1;
        public static float MusicFadeVolume
        {
            get { return musicFadeVolume; }
            set
            {
                // Clamping keeps the fade a multiplier between silence and full volume.
                musicFadeVolume = MathHelper.Clamp(value, 0, 1);
            }
        }
        private static float musicVolume
        {
            // Saved settings are scaled by a tenth: a setting of 7 gives 0.7, and 12 clamps to 1.
            get { return MathHelper.Clamp(MIRIZOSaveGameEngine.CurrentData.MusicVolume * 0.1f, 0, 1); }
        }
        private static float soundVolume
        {
            get { return MathHelper.Clamp(MIRIZOSaveGameEngine.CurrentData.SFXVolume * 0.1f, 0, 1); }
        }
        #endregion

        #region volume ducking handling
        private static float DUCKING_MIN_VOLUME
        {
            get { return .8f; }
        }
        private static float DUCKING_DUCKED_TIME_MILSEC
        {
            get
            {
                return 8;
            }
        }
        private static float DUCKING_RELEASE_TIME_MILSEC
        {
            get { return 8; }
        }
        private static float duckingVolume = 1;
        private static float duckingTimer = 0;
        private static float DuckingVolume
        {
            get { return duckingVolume; }
            set
            {
                // Ducking never lowers volume below 80 percent.
                duckingVolume = MathHelper.Clamp(value, DUCKING_MIN_VOLUME, 1);
            }
        }
        public static void Duck()
        {
            if (!MIRIZOSaveGameEngine.CurrentData.IsDuckingEnabled) return;
            
            // A negative timer starts the hold phase, which Update counts up through. Calling Duck
            // again restarts it. When ducking is disabled in the save data, the call has no
            // effect.
            duckingTimer = -DUCKING_DUCKED_TIME_MILSEC;
        }
        #endregion

        // This region is for handling in-game looping "cues" which are really only used for the "foley" effets
        #region looping cue handling
        private static List<LoopingCue> loopingCueBank = new List<LoopingCue>();
        /// <summary>
        /// Returns the list entry whose Name matches instead of adding a second cue with that name.
        /// New cues are kept so that Update and StopLoopingCues reach them.
        /// </summary>
        public static LoopingCue CreateLoopingCue(string cueName, float startingVolume = 0, float startingPan = 0)
        {
            cueName = NULL_SFX_CUE;

            //if this cue already exists, just give them that one
            foreach (LoopingCue existingCue in loopingCueBank)
                if (existingCue.Name == cueName)
                    return existingCue;

            //otherwise make a new cue
            LoopingCue newLoopingCue = new LoopingCue(cueName, startingVolume, startingPan);

            //add it to the cue bank
            loopingCueBank.Add(newLoopingCue);

            //return the cue
            return newLoopingCue;
        }
        public static void StopLoopingCues()
        {
            foreach (LoopingCue loopingCue in loopingCueBank)
                loopingCue.Stop();

            // Clearing the list drops the references, so later CreateLoopingCue calls build new
            // cues.
            loopingCueBank.Clear();
        }

        /// <summary>
        /// Wraps one cue with its own emitter and listener, so its pan persists without disturbing
        /// the shared PlaySound emitter.
        /// </summary>
        public class LoopingCue
        {
            private Cue actualCue;

            private AudioEmitter loopingCueEmitter = new AudioEmitter();
            private AudioListener loopingCueListener = new AudioListener();

            private float leftToRightPan;
            private Vector2 volumeHelper = Vector2.Zero;

            /// <summary>
            /// The volume is set before the pan because the LeftToRightPan setter applies the 3D
            /// position to the cue at once.
            /// </summary>
            public LoopingCue(string cueName, float startingVolume, float startingPan)
            {
                actualCue = soundBank.GetCue(cueName);

                Volume = startingVolume;
                LeftToRightPan = startingPan;

                loopingCueListener.Position = SURROUND_SOUND_LISTENER_POSITION;
            }

            public string Name
            {
                get { return actualCue.Name; }
            }

            public float Volume
            {
                // Reads the value back from the cue's Volume variable, so it reflects the last
                // clamped value that was set.
                get { return actualCue.GetVariable("Volume"); }
                set
                {
                    actualCue.SetVariable("Volume", MathHelper.Clamp(value, 0, 1));
                }
            }
            public float LeftToRightPan
            {
                get { return leftToRightPan; }
                set
                {
                    leftToRightPan = MathHelper.Clamp(value, -1, 1);

                    // Uses the same 24-degree rotation mapping as PlaySound, applied to this cue's
                    // own emitter.
                    loopingCueEmitter.Position = Vector3.Transform(Vector3.Forward * 32,
                        Matrix.CreateRotationY(MathHelper.Lerp(0, SOUND_PAN_CONE_HALFSIZE_RADIANS, -leftToRightPan)));
                    actualCue.Apply3D(loopingCueListener, loopingCueEmitter);
                }
            }

            public bool IsPlaying
            {
                get { return actualCue.IsPlaying; }
            }
            public void Stop()
            {
                if (IsPlaying)
                    actualCue.Stop(AudioStopOptions.Immediate);
            }

            public void Update()
            {
                //if the cue is playing, update it.
                if (!IsPlaying)
                    return;

                // Mutes the cue while the playing state has an active mini state.
                if ((MIRIZOGameStateEngine.CurrentState is GameState_Playing) &&
                    (MIRIZOGameStateEngine.CurrentState.CurrentMiniState != null))
                {
                    Volume = 0;
                }

                // Follows game time speed, limited to 0.2 to 2.
                actualCue.SetVariable("Pitch", MathHelper.Clamp(MIRIZOTimeEngine.TimeSpeed, 0.2f, 2.0f));
            }
            /// <summary>
            /// Uses the same fade geometry as PlaySound, but a sound beyond the fade range is set
            /// to volume 0 instead of being skipped, because the cue keeps looping. It also writes
            /// the outer class's shared helper fields.
            /// </summary>
            public void Update(Vector2 center, float speed, float volumeModifier = 1, float maxSpeed = 15)
            {
                //if the cue is playing, update it.
                if (!IsPlaying)
                    return;

                // sound fading
                float volumeMod = 1;
                soundDistanceHelper = center - Game1.Camera.Center;
                if (soundDistanceHelper != Vector2.Zero)
                {
                    Rectangle viewArea = Game1.Camera.ViewArea;
                    viewArea.Inflate(SOUND_FADE_BUFFER, SOUND_FADE_BUFFER);

                    float halfWidth = viewArea.Width / 2;
                    float halfHeight = viewArea.Height / 2;

                    //normalize
                    if (Math.Abs(soundDistanceHelper.X) > Math.Abs(soundDistanceHelper.Y))
                        soundDistanceHelper /= Math.Abs(soundDistanceHelper.X);
                    else
                        soundDistanceHelper /= Math.Abs(soundDistanceHelper.Y);

                    //possibility #1
                    Vector2 possibH = Vector2.Zero;
                    if (soundDistanceHelper.X != 0)
                        possibH = Math.Abs(halfWidth / soundDistanceHelper.X) * soundDistanceHelper;

                    //possibility # 2
                    Vector2 possibV = Vector2.Zero;
                    if (soundDistanceHelper.Y != 0)
                        possibV = Math.Abs(halfHeight / soundDistanceHelper.Y) * soundDistanceHelper;

                    Vector2 closest = possibH;
                    if (((possibV != Vector2.Zero) && (possibV.Length() < possibH.Length())) || (closest == Vector2.Zero))
                        closest = possibV;

                    closest += Game1.Camera.Center;

                    //is viewspot closer or sound closer
                    float viewToCam = (center - Game1.Camera.Center).Length();
                    float soundToCam = (closest - Game1.Camera.Center).Length();
                    if (viewToCam < soundToCam)
                    {
                        volumeMod = 1;
                    }
                    else
                    {
                        float distance = viewToCam - soundToCam;
                        if (distance > SOUND_FADE_MAX_DISTANCE)
                            volumeMod = 0;
                        else
                            volumeMod = MathHelper.Clamp(1 - distance / SOUND_FADE_MAX_DISTANCE, 0, 1);
                    }
                }

                Volume = volumeModifier * volumeMod;

                // The pan always comes from position here; there is no override.
                autoPanHelper = (center - Game1.Camera.Center).X;
                autoPanHelper = MathHelper.Clamp(autoPanHelper, -AUTO_PAN_MAX_DISTANCE, AUTO_PAN_MAX_DISTANCE);
                autoPanHelper /= AUTO_PAN_MAX_DISTANCE;
                LeftToRightPan = autoPanHelper;

                // Speed raises pitch by at most 25 percent. With a speed of 18 and a maxSpeed of
                // 15 the ratio is 1.2, and speeds at or below maxSpeed stay at 1. Math.Max keeps
                // the divisor at least 1.
                float pitch = MathHelper.Clamp(Math.Abs(speed) / Math.Max(maxSpeed, 1), 1f, 1.25f);
                actualCue.SetVariable("Pitch", MathHelper.Clamp(MIRIZOTimeEngine.TimeSpeed * pitch, 0.2f, 2.0f));
            }
        }
        #endregion
        
        #region static sound calling
        public static void PlayCommonSound_ExplosionSmall(Vector2 center)
        {
            MIRIZOAudioEngine.PlaySound("Explosion Small", center, 1, -99, true);
        }
        public static void PlayCommonSound_ExplosionMedium(Vector2 center)
        {
            MIRIZOAudioEngine.PlaySound("Explosion Medium", center, 1, -99, true);
        }
        public static void PlayCommonSound_ExplosionLarge(Vector2 center)
        {
            MIRIZOAudioEngine.PlaySound("Explosion Large", center, 1, -99, true);
        }
        #endregion


        /// <summary>
        /// Advances XACT first, then applies the pitch, low-pass, ducking and category volumes for
        /// this frame.
        /// </summary>
        public static void Update(GameTime gameTime)
        {
            //update the audio engine
            engine.Update();

            #region adjusting the pitch of existing sounds to match the time speed (from slow down, etc.)
            // Only playing pool cues are retuned, and only to values between 0.225 and 2.
            float pitch = MathHelper.Clamp(MIRIZOTimeEngine.TimeSpeed, 0.225f, 2f);
            foreach (Cue sfxCue in sfxBank)
            {
                if (sfxCue != null && sfxCue.IsPlaying)
                {
                    sfxCue.SetVariable("Pitch", pitch);
                }
            }

            if (MIRIZOSaveGameEngine.CurrentData.IsLowPassEnabled)
            {
                // The low-pass grows as time slows: a TimeSpeed of 0.4 gives 0.6, and 1 or more
                // gives 0.
                float lowPass = MathHelper.Clamp(1f - MIRIZOTimeEngine.TimeSpeed, 0, 1f);
                engine.SetGlobalVariable("MuiscLowPassFilter", lowPass);
            }
            #endregion

            #region volume ducking handling
            // Ducking is a two-phase timer: it holds at minimum volume while the timer is
            // negative, then releases over DUCKING_RELEASE_TIME_MILSEC back to full.
            if (duckingTimer != 0)
            {
                if (duckingTimer < 0)
                {
                    // Milliseconds is the millisecond part of the frame's TimeSpan. On a 16 ms
                    // frame, -8 becomes 8, which enters the release phase in that same frame.
                    duckingTimer += gameTime.ElapsedGameTime.Milliseconds;
                    if (duckingTimer >= 0)
                        duckingTimer = DUCKING_RELEASE_TIME_MILSEC;

                    DuckingVolume = DUCKING_MIN_VOLUME;
                }
                else
                {
                    duckingTimer = MathHelper.Clamp(duckingTimer - gameTime.ElapsedGameTime.Milliseconds, 0, DUCKING_RELEASE_TIME_MILSEC);
                    // Volume is interpolated from the remaining time: a timer of 8 gives 0.8, 4
                    // gives 0.9, and 0 gives 1. The next 16 ms frame clamps 8 to 0, ending
                    // ducking.
                    DuckingVolume = MathHelper.Lerp(1, DUCKING_MIN_VOLUME, duckingTimer / DUCKING_RELEASE_TIME_MILSEC);
                }

                //set the music volume here so it updates immediately
                AudioCategory musicCategory = engine.GetCategory("Music");
                // Music combines ducking, the user setting and the fade. The Ducking category gets
                // the same dip applied to the effects volume.
                musicCategory.SetVolume(DuckingVolume * musicVolume * MusicFadeVolume);

                AudioCategory duckingCategory = engine.GetCategory("Ducking");
                duckingCategory.SetVolume(DuckingVolume * soundVolume);
            }
            else
            {
                // Once ducking ends, only Music is rewritten each frame. The Ducking category
                // keeps the full value from the last release step.
                AudioCategory musicCategory = engine.GetCategory("Music");
                musicCategory.SetVolume(musicVolume * MusicFadeVolume);
            }
            #endregion

            #region loop cues
            // Calls the argument-free Update on each looping cue, which mutes it during mini
            // states and matches its pitch to time speed.
            foreach (LoopingCue loopingCue in loopingCueBank)
            {
                loopingCue.Update();
            }
            #endregion
        }
        /// <summary>
        /// Stops the current music, every playing pool cue and every looping cue immediately, and
        /// empties the looping list. The banks and engine stay loaded.
        /// </summary>
        public static void Unload()
        {
            #region music handling
            if (currentMusic != null && currentMusic.IsPlaying)
            {
                currentMusic.Stop(AudioStopOptions.Immediate);
            }
            #endregion

            #region sound handling
            foreach (Cue sfxCue in sfxBank)
            {
                //stop existing sfx if allowed
                if (sfxCue != null && sfxCue.IsPlaying)
                {
                    sfxCue.Stop(AudioStopOptions.Immediate);
                }
            }
            #endregion

            #region loop cues
            StopLoopingCues();
            #endregion
        }

    }
}
