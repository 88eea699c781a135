/*
 * Central audio layer built on XNA's XACT classes. A lazily created singleton loads one audio
 * engine, sound bank and wave bank, and everything else is static state shared by all callers.
 * Music runs through a single current Cue that stays non-null once loading is done. One-shot
 * effects go into a fixed table of 512 Cue slots, each with a lifetime timer, and long sounds are
 * kept as LoopingCue objects in a list. Update must run every frame to advance the engine, slot
 * timers, time-scaled pitch, ducking and category volumes. GetInstance must be called before any
 * static member that touches the engine or banks.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Audio;
using System.Collections.Generic;

namespace Bleed_II {
    public class MIRIZOAudioEngine {

        // Singleton 패턴. 어느 곳에서나 이 객체에 접근 가능하도록 GetInstance()를 구현합니다.
        private static MIRIZOAudioEngine instance;
        /// <summary>
        /// Creates the instance only on the first call, so the banks are loaded exactly once; later
        /// calls return the cached object and do not reload.
        /// </summary>
        public static MIRIZOAudioEngine GetInstance() {
            if (instance == null) {
                instance = new MIRIZOAudioEngine();
            }
            return instance;
        }

        // 생성자: 여기에서 글로벌 사운드 뱅크/웨이브 뱅크 로드를 수행
        private MIRIZOAudioEngine() {
            loadContent();
        }

        // 게임의 생명주기 (Constructor - LoadContent - Unload) 내내 상주함
        private static AudioEngine engine;
        private static SoundBank soundBank;
        private static WaveBank waveBank;


        // 사운드 뱅크와 웨이브 뱅크의 리소스 반환 함수
        public static SoundBank SoundBank {
            get { return soundBank; }
        }
        public static WaveBank WaveBank {
            get { return waveBank; }
        }


        // 각종 사운드 이펙트를 위한 Cue 영역. 음악/음향효과를 가리지 않고 모든 <cue>를 이곳에 두며, 재생 인터페이스도 함께 둡니다.

        // 곡이 없을 시 사용하기 위한 프로그램용 TRACK CODE
        // SET CUE -------------------------
        public static string NULL_MUSIC_CUE {
            // Music cue used whenever no real track is wanted; PlayMusic substitutes it for null
            // or empty names so currentMusic always has a valid cue.
            get { return "m_silence"; }
        }
        public static string NULL_SFX_CUE {
            // Cue used to fill every empty slot of sfxBank at load time, so the slot loop in
            // PlaySound can read IsPlaying without null checks.
            get { return "_debugSound"; }
        }


        // LoadContent: 뱅크 로드 및 기본 변수 초기화
        //		이 함수는 생성자에서 딱 한 번만 호출됩니다.
        private void loadContent() {

            // Start engine up.
            engine = new AudioEngine("Content\\Audio\\Bleed2.xgs");
            // Load the sound bank and wave bank
            soundBank = new SoundBank(engine, "Content\\Audio\\Sound Bank.xsb");
            waveBank = new WaveBank(engine, "Content\\Audio\\Wave Bank.xwb");

            // Update the audio engine (must be called at least once).
            engine.Update();

            // Initialize the song
            // 항상 곡이 깔려있어야 하므로, 무음 트랙을 골라준다.
            currentMusic = soundBank.GetCue(NULL_MUSIC_CUE);

            // The silence cue is fetched but stopped at once, so IsPlayingMusic starts out false
            // and the first PlayMusic call always starts a cue.
            currentMusic.Stop(AudioStopOptions.Immediate);

            // 테이블 초기화
            for (int i = 0; i < MAX_SIMULTANEOUS_SFX; i++) {
                sfxBank.Add(soundBank.GetCue(NULL_SFX_CUE));
                sfxBank_LifeTimers.Add(-1);
            }

            // 현재 음악 상태 초기화: Music Volume 적용
            Reset();
        }

        /// <summary>
        /// Stops and discards every looping cue, restores full fade and ducking volume, reapplies
        /// the saved volumes to the three categories and replaces the shared 3D listener and
        /// emitter with fresh ones.
        /// </summary>
        public static void Reset() {

            StopLoopingCues();

            MusicFadeVolume = 1f;

            AudioCategory musicCategory = engine.GetCategory("Music");
            musicCategory.SetVolume(musicVolume);

            AudioCategory sfxCategory = engine.GetCategory("Default");
            sfxCategory.SetVolume(soundVolume);

            // Ducking
            AudioCategory duckingCategory = engine.GetCategory("Ducking");
            // The Ducking category follows the SFX volume setting, not the music volume setting.
            duckingCategory.SetVolume(soundVolume);
            duckingTimer = 0;
            DuckingVolume = 1f;

            autoPanHelper = 0;

            soundDistanceHelper = Vector2.Zero;

            cueListener = new AudioListener();
            cueEmitter = new AudioEmitter();
        }

        private static Cue currentMusic;
        /// <summary>
        /// Counts a paused cue as not playing, so PlayMusic will resume it instead of treating it
        /// as already running.
        /// </summary>
        public static bool IsPlayingMusic {
            get {
                if (currentMusic == null) {
                    return false;
                }

                if (currentMusic.IsPaused) {
                    return false;
                }

                return currentMusic.IsPlaying;
            }
        }
        /// <summary>
        /// Does nothing to the cue when the same track is already playing, resumes it if it is the
        /// same track and paused, and otherwise fetches and plays a new cue from the bank. Each
        /// call also restores MusicFadeVolume to 1.
        /// </summary>
        public static void PlayMusic(string trackName) {
            if (trackName == null || trackName == string.Empty ) {
                trackName = NULL_MUSIC_CUE; // 무음 곡 재생 (음악 소멸)
            }

            // Example: a call for the current track while it plays skips this block entirely, so
            // repeated calls each frame do not restart the song.
            if (trackName != currentMusic.Name || IsPlayingMusic == false) {
                if (currentMusic.Name == trackName && currentMusic.IsPaused) {
                    // 다시 틀음다
                    currentMusic.Resume();
                }
                else {
                    currentMusic = soundBank.GetCue(trackName);
                    currentMusic.Play();
                }
            }


            MusicFadeVolume = 1f;
        }
        /// <summary>
        /// Pauses only a cue that is currently playing, so a later PlayMusic with the same name
        /// takes the Resume branch.
        /// </summary>
        public static void PauseMusic() {
            if (currentMusic != null && currentMusic.IsPlaying) {
                currentMusic.Pause();
            }
        }
        public static void StopMusic_FadeOut() {
            // Switching to the silence cue is how music stops. If silence is already current and
            // playing, this changes nothing.
            PlayMusic(null);    // 무음 곡을 틀음으로서 stop 수행
        }


        // 오디오 엔진 업데이트: AudioEngine, 효과음, 덕킹, 루핑 큐의 상태를 갱신함
        //
        public static void Update(GameTime gameTime) {

            // Must run every frame so XACT can process cue state; the slot and ducking logic below
            // reads IsPlaying values that depend on it.
            engine.Update();


            float timeSpeed = MathHelper.Clamp(MIRIZOTimeEngine.TimeSpeed, 0.225f, 2f);
            // Slot lifetimes run on scaled game time. Example: a 16 ms frame at TimeSpeed 0.5
            // subtracts 8 ms, and at TimeSpeed 0.1 the clamp to 0.225 subtracts 3 ms.
            int updateMiliSec = (int)(gameTime.ElapsedGameTime.Milliseconds * timeSpeed);
            for (int i = 0; i < MAX_SIMULTANEOUS_SFX; i++) {
                if (sfxBank_LifeTimers[i] >= 0) {
                    sfxBank_LifeTimers[i] -= updateMiliSec;

                    // Any negative result is pinned to -1, so a slot counts as free in PlaySound
                    // even when its cue still reports that it is playing.
                    if (sfxBank_LifeTimers[i] < 0) {
                        sfxBank_LifeTimers[i] = -1;
                    }
                }
            }


            float sfxPitch = MathHelper.Clamp(MIRIZOTimeEngine.TimeSpeed, 0.225f, 2f);
            foreach (Cue cue in sfxBank) {
                if (cue == null || cue.IsPlaying == false) {
                    continue;
                }


                // Every playing one-shot is re-pitched each frame, so effects that are already
                // sounding follow slow motion and speed-ups.
                cue.SetVariable("Pitch", sfxPitch);
            }

            if (MIRIZOSaveGameEngine.CurrentData.IsLowPassEnabled) {
                // The filter value rises as time slows. Example: TimeSpeed 0.3 gives 0.7, and
                // TimeSpeed 1 or more gives 0.
                float musicLowPassValue = MathHelper.Clamp(1f - MIRIZOTimeEngine.TimeSpeed, 0f, 1f);

                engine.SetGlobalVariable("MuiscLowPassFilter", musicLowPassValue);
            }


            // Ducking Process
            if (duckingTimer != 0f) {
                if (duckingTimer < 0f) {
                    // Ducking uses raw elapsed time, not time scaled by TimeSpeed. Once the hold
                    // runs out, the timer flips to the positive release length.
                    duckingTimer += gameTime.ElapsedGameTime.Milliseconds;
                    if (duckingTimer >= 0f) {
                        duckingTimer = DUCKING_RELEASE_TIME_MILSEC;
                    }

                    DuckingVolume = DUCKING_MIN_VOLUME;
                }
                else {
                    duckingTimer = MathHelper.Clamp(duckingTimer - gameTime.ElapsedGameTime.Milliseconds, 0f, DUCKING_RELEASE_TIME_MILSEC);
                    // Release example: a timer of 8 gives 0.8, 4 gives 0.9 and 0 gives 1. With 16
                    // ms frames, a duck holds for one frame and releases on the next.
                    DuckingVolume = MathHelper.Lerp(1f, DUCKING_MIN_VOLUME, duckingTimer / DUCKING_RELEASE_TIME_MILSEC);
                }

                AudioCategory musicCategory = engine.GetCategory("Music");
                // Music volume is the product of the saved setting, the fade and the duck.
                // Example: 0.7 × 1 × 0.8 gives 0.56.
                musicCategory.SetVolume(DuckingVolume * musicVolume * MusicFadeVolume);

                AudioCategory duckingCategory = engine.GetCategory("Ducking");
                duckingCategory.SetVolume(DuckingVolume * soundVolume);
            }
            else {
                AudioCategory musicCategory = engine.GetCategory("Music");
                // With no ducking active, only the Music category is refreshed. The Ducking
                // category keeps the full SFX volume written on the last release frame.
                musicCategory.SetVolume(musicVolume * MusicFadeVolume);
            }



            // Looping Cue List에 있는 모든 곡들의 환경 적용
            foreach (LoopingCue loopingCue in loopingCueBank) {
                // Runs the parameterless LoopingCue.Update on every entry; callers that drive a
                // cue by position call the other overload themselves.
                loopingCue.Update();
            }
        }


        // 게임 엔진이 언로드 되기 직전, cue들을 정리
        public static void Unload() {
            // Stops music, playing one-shots and all looping cues immediately; the engine and
            // banks stay loaded.
            if (currentMusic != null && currentMusic.IsPlaying) {
                currentMusic.Stop(AudioStopOptions.Immediate);
            }

            foreach (Cue cue in sfxBank) {
                if (cue == null || cue.IsPlaying == false) {
                    continue;
                }

                cue.Stop(AudioStopOptions.Immediate);
            }

            StopLoopingCues();
        }








        // 전 음악관련 옵션. Get->Complement Change Set->Modulate 만 해주면 볼륨 조절 끝남
        //		다른 Music Category 관련 규격을 바로 중앙집중적으로 적용 가능

        // Music Fader
        private static float musicFadeVolume = 1f;
        /// <summary>
        /// Clamped to 0–1 and multiplied into the Music category volume by Update each frame;
        /// PlayMusic and Reset put it back to 1.
        /// </summary>
        public static float MusicFadeVolume {
            get {
                return musicFadeVolume;
            }
            set {
                musicFadeVolume = MathHelper.Clamp(value, 0f, 1f);
            }
        }

        private static float musicVolume {
            get {
                // The saved setting is scaled by 0.1. Example: 7 becomes 0.7 and 12 clamps to 1.
                return MathHelper.Clamp(MIRIZOSaveGameEngine.CurrentData.MusicVolume * 0.1f, 0f, 1f);
            }
        }

        private static float soundVolume {
            get {
                return MathHelper.Clamp(MIRIZOSaveGameEngine.CurrentData.SFXVolume * 0.1f, 0f, 1f);
            }
        }

        // UI에서 음량을 조절했다는 통보를 받음 (IJCUIEngine)
        //		Tells me to change music volume category
        public static void Alert_VolumeChanged() {
            AudioCategory musicCategory = engine.GetCategory("Music");
            musicCategory.SetVolume(musicVolume);

            AudioCategory sfxCategory = engine.GetCategory("Default");
            sfxCategory.SetVolume(soundVolume);

            AudioCategory duckingCategory = engine.GetCategory("Ducking");
            duckingCategory.SetVolume(soundVolume);
        }








        // Common SFXs
        public static void PlaySoundWithoutEffects(string soundName) {
            Cue actualCue = soundBank.GetCue(soundName);
            actualCue.Play();
        }

        private static Vector3 SURROUND_SOUND_LISTENER_POSITION {
            get { return Vector3.Zero; }
        }
        private static float AUTO_PAN_MAX_DISTANCE {
            // Half the camera's view width, but never below 128. Example: a 1280-wide view gives
            // 640, so a sound 320 units right of center pans to 0.5.
            get { return MathHelper.Clamp(Game1.Camera.ViewArea.Width * 0.5f, 128f, 100000000f); }
        }
        private static float SOUND_PAN_CONE_HALFSIZE_RADIANS {
            // Largest pan angle: full left or right turns the emitter 24 degrees away from
            // straight ahead.
            get { return MathHelper.ToRadians(24f); }
        }
        private static int SOUND_FADE_BUFFER {
            // The view rectangle is grown by this much on each side before edge distances are
            // measured, so sounds just off screen still play at full volume.
            get { return 256; }
        }

        private static int SOUND_FADE_MAX_DISTANCE {
            // Distance past the grown view edge at which a sound reaches zero volume; PlaySound
            // drops sounds beyond it.
            get { return 640; }
        }

        private const int MAX_SIMULTANEOUS_SFX = 512;
        /// <summary>
        /// Lifetime given to each slot when it plays; after 7250 scaled milliseconds the slot can
        /// be reused even if the cue is still sounding.
        /// </summary>
        private const int MAX_SFX_DURATION_MILSEC = 7250;

        private static List<Cue> sfxBank = new List<Cue>();
        private static List<int> sfxBank_LifeTimers = new List<int>();

        /// <summary>
        /// Scratch vector shared by PlaySound and LoopingCue.Update; it is overwritten on each use
        /// and holds nothing between calls.
        /// </summary>
        private static Vector2 soundDistanceHelper = Vector2.Zero;
        private static AudioListener cueListener = new AudioListener();
        private static AudioEmitter cueEmitter = new AudioEmitter();

        private static float autoPanHelper = 0f;

        /// <summary>
        /// Computes a distance volume and a pan from the sound's offset to the camera, may trigger
        /// ducking, then puts a new cue in the first free slot. If all 512 slots are busy, or the
        /// sound is too far away, nothing plays.
        /// </summary>
        public static void PlaySound(string soundName, Vector2? soundPosition = null, float volumeModifier = 1f, float panningOverride = -99f, bool duckSound = false, bool onlyOneInstanceAllowed = false) {
            volumeModifier = MathHelper.Clamp(volumeModifier, 0f, 1f);
            autoPanHelper = 0f;


            // Listener 갱신
            cueListener.Position = SURROUND_SOUND_LISTENER_POSITION;


            float distantVolume = 1f;


            if (soundPosition != null) {


                // Offset from the camera center. A zero offset skips the attenuation below and
                // keeps full volume.
                soundDistanceHelper = soundPosition.Value - Game1.Camera.Center;

                if (soundDistanceHelper != Vector2.Zero) {
                    Rectangle viewArea = Game1.Camera.ViewArea;
                    viewArea.Inflate(SOUND_FADE_BUFFER, SOUND_FADE_BUFFER);

                    float screenHalfWidth = viewArea.Width / 2;
                    float screenHalfHeight = viewArea.Height / 2;


                    // Divides by the larger absolute component, so the direction's largest axis
                    // becomes exactly 1. Example: an offset of (1200, 300) becomes (1, 0.25).
                    if (Math.Abs(soundDistanceHelper.X) > Math.Abs(soundDistanceHelper.Y)) {
                        soundDistanceHelper /= Math.Abs(soundDistanceHelper.X);
                    }
                    else {
                        soundDistanceHelper /= Math.Abs(soundDistanceHelper.Y);
                    }


                    Vector2 distanceFromWidthEdge = Vector2.Zero;

                    if (soundDistanceHelper.X != 0) {
                        // Scales the direction until it reaches the grown rectangle's side edge.
                        // With a 1280×720 view grown to 1792×1232, (1, 0.25) becomes (896, 224).
                        distanceFromWidthEdge = Math.Abs(screenHalfWidth / soundDistanceHelper.X) * soundDistanceHelper;
                    }


                    Vector2 distanceFromHeightEdge = Vector2.Zero;

                    if (soundDistanceHelper.Y != 0) {
                        // Same for the top or bottom edge: 616 / 0.25 gives a scale of 2464, so
                        // the point is (2464, 616).
                        distanceFromHeightEdge = Math.Abs(screenHalfHeight / soundDistanceHelper.Y) * soundDistanceHelper;
                    }


                    Vector2 s = distanceFromWidthEdge;
                    // Keeps whichever edge point is nearer, which is where the ray from the center
                    // leaves the rectangle. In the example the side point wins, about 923.6 away.
                    if ((distanceFromHeightEdge != Vector2.Zero && distanceFromHeightEdge.Length() < distanceFromWidthEdge.Length())
                        || s == Vector2.Zero) {
                        s = distanceFromHeightEdge;
                    }


                    s += Game1.Camera.Center;


                    float soundDistance = (soundPosition.Value - Game1.Camera.Center).Length();
                    float edgeDistance = (s - Game1.Camera.Center).Length();

                    // Inside the grown rectangle a sound plays at full volume. Ducking is only
                    // requested when the sound is within 90% of the way to the edge.
                    if (soundDistance < edgeDistance) {
                        distantVolume = 1f;

                        if (duckSound && edgeDistance != 0 && soundDistance / edgeDistance < 0.9f) {
                            Duck();
                        }
                    }
                    else {
                        float distantDistance = soundDistance - edgeDistance;

                        if (distantDistance > SOUND_FADE_MAX_DISTANCE) {
                            return;
                        }

                        // Beyond the edge, volume falls off linearly. Example: an offset of (1200,
                        // 300) is about 1236.9 away, 313.3 past the 923.6 edge, so the volume is
                        // about 0.51.
                        distantVolume = MathHelper.Clamp(1f - (distantDistance / SOUND_FADE_MAX_DISTANCE), 0f, 1f);
                    }
                }










                // A panningOverride outside -1..1, such as the default -99, selects automatic
                // panning from horizontal offset; values inside that range are applied later in
                // the slot loop.
                if (Math.Abs(panningOverride) > 1f) {
                    autoPanHelper = (soundPosition.Value - Game1.Camera.Center).X;
                    autoPanHelper = MathHelper.Clamp(autoPanHelper, -AUTO_PAN_MAX_DISTANCE, AUTO_PAN_MAX_DISTANCE);
                    autoPanHelper /= AUTO_PAN_MAX_DISTANCE; // -1 <= y <= 1
                }
            }
            else {
                // A sound with no position always asks to duck, with no distance test.
                if (duckSound) {
                    Duck();
                }
            }



            // With onlyOneInstanceAllowed, the sound is dropped while a cue of the same name still plays.
            if (onlyOneInstanceAllowed && sfxBank.Exists(c => c.Name == soundName && c.IsPlaying)) {
                return;
            }

            for (int i = 0; i < MAX_SIMULTANEOUS_SFX; i++) {
                // Takes the first slot that is idle or whose lifetime has run out; the previous
                // cue in that slot is replaced in the list.
                if (sfxBank[i].IsPlaying == false || sfxBank_LifeTimers[i] < 0) {
                    sfxBank[i] = soundBank.GetCue(soundName);
                    sfxBank[i].SetVariable("Volume", volumeModifier * distantVolume);

                    if (Math.Abs(panningOverride) <= 1f) {
                        autoPanHelper = MathHelper.Clamp(panningOverride, -1, 1);
                    }

                    // 3D placement is applied only for positioned sounds, so without a position
                    // panningOverride has no effect.
                    if (soundPosition != null) {
                        // Places the emitter 32 units from the origin listener, turned about Y by
                        // -pan × 24 degrees. Example: pan 1 gives -24 degrees, which moves the
                        // emitter toward positive X.
                        Vector3 emitterPosition = Vector3.Transform(Vector3.Forward * 32f, Matrix.CreateRotationY(MathHelper.Lerp(0f, SOUND_PAN_CONE_HALFSIZE_RADIANS, -autoPanHelper)));
                        cueEmitter.Position = emitterPosition;
                        sfxBank[i].Apply3D(cueListener, cueEmitter);
                    }

                    sfxBank[i].Play();
                    sfxBank_LifeTimers[i] = MAX_SFX_DURATION_MILSEC;

                    // Stops after one slot, so each call plays at most one cue.
                    break;
                }
            }
        }








        // 사운드 덕킹
        private static float DUCKING_MIN_VOLUME {
            // Lowest duck level; the DuckingVolume setter clamps to this, so ducking never takes
            // more than 20% off.
            get { return 0.8f; }
        }

        private static float DUCKING_DUCKED_TIME_MILSEC {
            get { return 8f; }
        }
        private static float DUCKING_RELEASE_TIME_MILSEC {
            get { return 8f; }
        }

        private static float duckingVolume = 1f;
        private static float DuckingVolume {
            get {
                return duckingVolume;
            }
            set {
                // The clamp keeps every value written by Update within 0.8–1.
                duckingVolume = MathHelper.Clamp(value, DUCKING_MIN_VOLUME, 1f);
            }
        }

        private static float duckingTimer = 0f;  // [+] -> Releasing    [-] -> Duck[ing]

        /// <summary>
        /// Does nothing when the save data has ducking turned off. Otherwise it restarts the hold
        /// at -8 ms, even during a release.
        /// </summary>
        public static void Duck() {
            if (MIRIZOSaveGameEngine.CurrentData.IsDuckingEnabled == false) {
                return;
            }

            duckingTimer = -DUCKING_DUCKED_TIME_MILSEC;
        }   









        private static List< LoopingCue > loopingCueBank = new List< LoopingCue >();

        /// <summary>
        /// An existing entry with the same name is reused while it plays, with its volume and pan
        /// reset. If that entry has stopped, the method returns null and creates nothing, so
        /// callers must handle null until StopLoopingCues clears the list.
        /// </summary>
        public static LoopingCue CreateLoopingCue(string cueName, float startingVolume = 0, float startingPan = 0) {
            foreach (LoopingCue loopingCue in loopingCueBank) {
                if (loopingCue.Name == cueName) {
                    if (loopingCue.IsPlaying) {
                        loopingCue.Volume = startingVolume;
                        loopingCue.LeftToRightPan = startingPan;

                        return loopingCue;
                    }
                    else {
                        return null;
                    }
                }
            }

            LoopingCue cue = new LoopingCue(cueName, startingVolume, startingPan);
            loopingCueBank.Add(cue);

            return cue;
        }

        /// <summary>
        /// Stops every entry and empties the list, so references callers still hold point to
        /// stopped cues that will not be updated again.
        /// </summary>
        public static void StopLoopingCues() {
            foreach (LoopingCue loopingCue in loopingCueBank) {
                loopingCue.Stop();
            }

            loopingCueBank.Clear();
        }



        /// <summary>
        /// Wraps one bank cue that starts playing as soon as it is built. Volume is stored in the
        /// cue's Volume variable, and pan is applied through its own listener and emitter.
        /// </summary>
        public class LoopingCue {




            private Cue actualCue;
            public LoopingCue(string cueName, float startingVolume, float startingPan) {
                actualCue = soundBank.GetCue(cueName);

                // Volume and pan are set before Play so the cue starts at the requested level and
                // side. The listener and emitter fields are built by their initializers, which run
                // before this body.
                Volume = startingVolume;
                LeftToRightPan = startingPan;
                loopingCueListener.Position = SURROUND_SOUND_LISTENER_POSITION;
                actualCue.Play();
            }

            public string Name {
                get { return actualCue.Name; }
            }

            public float Volume {
                get {
                    // Reads the value back from the cue, so it reflects the clamped value last
                    // written.
                    return actualCue.GetVariable("Volume");
                }
                set {
                    actualCue.SetVariable("Volume", MathHelper.Clamp(value, 0f, 1f));
                }
            }

            private float leftToRightPan;
            public float LeftToRightPan {
                get {
                    return leftToRightPan;
                }
                set {
                    // Clamps to -1..1 and re-applies 3D placement right away, using the same
                    // 32-unit, 24-degree geometry as PlaySound.
                    leftToRightPan = MathHelper.Clamp(value, -1, 1);

                    Vector3 emitterPosition = Vector3.Transform(Vector3.Forward * 32f, Matrix.CreateRotationY(MathHelper.Lerp(0f, SOUND_PAN_CONE_HALFSIZE_RADIANS, -leftToRightPan)));
                    loopingCueEmitter.Position = emitterPosition;
                    actualCue.Apply3D(loopingCueListener, loopingCueEmitter);
                }
            }

            public bool IsPlaying {
                get { return actualCue.IsPlaying; }
            }

            private AudioEmitter loopingCueEmitter = new AudioEmitter();
            private AudioListener loopingCueListener = new AudioListener();
            private Vector2 volumeHelper = Vector2.Zero;
            public void Stop() {
                if (IsPlaying) {
                    actualCue.Stop(AudioStopOptions.Immediate);
                }
            }

            /// <summary>
            /// Called each frame by the engine's Update. It mutes the cue while the playing state
            /// has a mini state and pitches it by TimeSpeed in the range 0.2–2.
            /// </summary>
            public void Update() {
                if (IsPlaying == false) {
                    return;
                }

                if ((MIRIZOGameStateEngine.CurrentState is GameState_Playing) &&
                    (MIRIZOGameStateEngine.CurrentState as GameState_Playing).CurrentMiniState != null) {
                    // Volume is only ever forced to 0 here; something has to raise it again, such
                    // as the positional Update overload.
                    Volume = 0;
                }

                actualCue.SetVariable("Pitch", MathHelper.Clamp(MIRIZOTimeEngine.TimeSpeed, 0.2f, 2f));
            }
            /// <summary>
            /// Positional overload: sets volume by distance, pan by horizontal offset and pitch by
            /// speed. Whichever Update runs last in a frame decides Pitch.
            /// </summary>
            public void Update(Vector2 center, float speed, float volumeModifier = 1f, float maxSpeed = 15f) {

                if (IsPlaying == false) {
                    return;
                }








                float distantVolume = 1f;

                soundDistanceHelper = center - Game1.Camera.Center;

                // Same edge-distance method as PlaySound, except a cue too far away is set to
                // volume 0 and kept playing instead of being dropped.
                if (soundDistanceHelper != Vector2.Zero) {
                    Rectangle viewArea = Game1.Camera.ViewArea;
                    viewArea.Inflate(SOUND_FADE_BUFFER, SOUND_FADE_BUFFER);

                    float screenHalfWidth = viewArea.Width / 2;
                    float screenHalfHeight = viewArea.Height / 2;

                    if (Math.Abs(soundDistanceHelper.X) > Math.Abs(soundDistanceHelper.Y)) {
                        soundDistanceHelper /= Math.Abs(soundDistanceHelper.X);
                    }
                    else {
                        soundDistanceHelper /= Math.Abs(soundDistanceHelper.Y);
                    }




                    Vector2 distanceFromWidthEdge = Vector2.Zero;
                    if (soundDistanceHelper.X != 0) {
                        distanceFromWidthEdge = Math.Abs(screenHalfWidth / soundDistanceHelper.X) * soundDistanceHelper;
                    }


                    Vector2 distanceFromHeightEdge = Vector2.Zero;
                    if (soundDistanceHelper.Y != 0) {
                        distanceFromHeightEdge = Math.Abs(screenHalfHeight / soundDistanceHelper.Y) * soundDistanceHelper;
                    }



                    Vector2 s = distanceFromWidthEdge;
                    if (distanceFromHeightEdge != Vector2.Zero && distanceFromHeightEdge.Length() < distanceFromWidthEdge.Length()
                        || s == Vector2.Zero) {
                        s = distanceFromHeightEdge;
                    }


                    s += Game1.Camera.Center;

                    float soundDistance = (center - Game1.Camera.Center).Length();
                    float edgeDistance = (s - Game1.Camera.Center).Length();

                    if (soundDistance < edgeDistance) {
                        distantVolume = 1f;
                    }
                    else {
                        float distantDistance = soundDistance - edgeDistance;

                        if (distantDistance > SOUND_FADE_MAX_DISTANCE) {
                            distantVolume = 0f;
                        }
                        else {
                            distantVolume = MathHelper.Clamp(1f - (distantDistance / SOUND_FADE_MAX_DISTANCE), 0f, 1f);
                        }
                    }
                }







                // Volume ends up as volumeModifier × distantVolume and is clamped to 0–1 by the
                // Volume setter.
                Volume = volumeModifier * distantVolume;


                // Pan uses the shared autoPanHelper scratch value and the same half-view-width
                // scaling as PlaySound.
                autoPanHelper = (center - Game1.Camera.Center).X;
                autoPanHelper = MathHelper.Clamp(autoPanHelper, -AUTO_PAN_MAX_DISTANCE, AUTO_PAN_MAX_DISTANCE);
                autoPanHelper /= AUTO_PAN_MAX_DISTANCE; // -1 <= y <= 1


                LeftToRightPan = autoPanHelper;




                // Speed raises pitch by up to 25%. Example: speed 18 with maxSpeed 15 gives 1.2,
                // while speed 5 gives 0.33 and clamps up to 1. maxSpeed is kept at least 1 to
                // avoid dividing by zero.
                float sfxPitch = MathHelper.Clamp(Math.Abs(speed) / Math.Max(maxSpeed, 1f), 1f, 1.25f);
                actualCue.SetVariable("Pitch", MathHelper.Clamp(MIRIZOTimeEngine.TimeSpeed * sfxPitch, 0.2f, 2f));
            }
        }















        // 자주 사용하는 CUE들은 이곳에 정의해둠
        // Explosion


        public static void PlayCommonSound_ExplosionSmall(Vector2 center) {
            // Each explosion helper auto-pans, plays at full volume and asks for ducking; they
            // differ only in cue name.
            MIRIZOAudioEngine.PlaySound("Explosion Small", center, 1f, -99f, true);
        }
        public static void PlayCommonSound_ExplosionMedium(Vector2 center) {
            MIRIZOAudioEngine.PlaySound("Explosion Medium", center, 1f, -99f, true);
        }
        public static void PlayCommonSound_ExplosionLarge(Vector2 center) {
            MIRIZOAudioEngine.PlaySound("Explosion Large", center, 1f, -99f, true);
        }


    }


}
