/*
 * Plays the game's music and sound effects in response to published metagame events, using volumes
 * from GameState. Background music crossfades between two AudioSources: CurrentAudioSource is the
 * audible one and NextAudioSource is always the other. Awake subscribes to the events and picks
 * the first music source, which Start then needs to apply the volume settings.
 */
using Assets.Scripts.Utils.GameEvents;
using Assets.Scripts.Views;
using DG.Tweening;
using UnityEngine;

namespace Assets.Scripts {
    public class AudioManager : CommandMonoBehaviour {
        public GameState GameState;
        public AudioSource MusicAudioSource1;
        public AudioSource MusicAudioSource2;
        public AudioSource SoundsAudioSource;
        public AudioSource TenseAudioSource;
        public float FadeDuration;
        public AudioClip CorrectAnswerClip;
        public AudioClip WrongAnswerClip;
        public AudioClip TimeUpClip;
        public AudioClip KQUpClip;
        public AudioClip KQUnchangedClip;
        public AudioClip ButtonClickClip;

        private AudioSource CurrentAudioSource { get; set; }
        /// <summary>
        /// Derived from the current source: when CurrentAudioSource is MusicAudioSource1 this is
        /// MusicAudioSource2, otherwise MusicAudioSource1.
        /// </summary>
        private AudioSource NextAudioSource { get { return CurrentAudioSource == MusicAudioSource1 ? MusicAudioSource2 : MusicAudioSource1; } }

        public void Awake() {
            Subscribe<GameEventArgs<ViewBase>>(MetagameEvents.ViewTransitionStarted, a => OnViewTransitionStarted(a.Value));
            Subscribe<GameEventArgs>(MetagameEvents.TenseModeStarted, _ => TenseAudioSource.gameObject.SetActive(true));
            Subscribe<GameEventArgs>(MetagameEvents.AnswerSelected, _ => FadeOutTenseAudioSource());
            Subscribe<GameEventArgs>(MetagameEvents.CorrectAnswerSelected, _ => PlaySound(CorrectAnswerClip));
            Subscribe<GameEventArgs>(MetagameEvents.WrongAnswerSelected, _ => PlaySound(WrongAnswerClip));
            Subscribe<GameEventArgs>(MetagameEvents.KQUp, _ => PlaySound(KQUpClip));
            Subscribe<GameEventArgs>(MetagameEvents.KQUnchanged, _ => PlaySound(KQUnchangedClip));
            Subscribe<GameEventArgs>(MetagameEvents.TimeUp, _ => {
                FadeOutTenseAudioSource();
                PlaySound(TimeUpClip);
            });
            Subscribe<GameEventArgs<AppearSFX>>(MetagameEvents.OnAppearSFX, a => PlaySound(a.Value.AudioClip));
            // Must be set here, before Start, because UpdateVolumeSettings and NextAudioSource
            // both read it.
            CurrentAudioSource = MusicAudioSource1;
        }

        public void Start() {
            UpdateVolumeSettings();
        }

        private void OnViewTransitionStarted(ViewBase viewBase) {
            // Equal clips skip the crossfade, so music shared by consecutive views keeps playing
            // without restarting.
            if (CurrentAudioSource.clip != viewBase.BackgroundMusic) FadeToNewBackgroundMusic(viewBase.BackgroundMusic);
        }

        private void FadeToNewBackgroundMusic(AudioClip newMusic) {
            // Killing the tweens on both sources first keeps a crossfade still running from an
            // earlier switch from fighting the new fades.
            DOTween.Kill(CurrentAudioSource);
            DOTween.Kill(NextAudioSource);
            CurrentAudioSource.DOFade(0, FadeDuration);
            NextAudioSource.clip = newMusic;
            NextAudioSource.volume = 0;
            NextAudioSource.Play();
            NextAudioSource.DOFade(GameState.MusicVolume, FadeDuration);
            // After the swap the faded-in source is current; for example, moving from source 1 to
            // source 2 makes source 1 the next target.
            CurrentAudioSource = NextAudioSource;
        }

        private void PlaySound(AudioClip audioClip) {
            SoundsAudioSource.PlayOneShot(audioClip);
        }

        private void FadeOutTenseAudioSource() {
            TenseAudioSource.DOFade(0, 1).OnComplete(() => {
                TenseAudioSource.gameObject.SetActive(false);
                // Volume is restored after deactivation so the next TenseModeStarted activation
                // plays at the sounds volume rather than at zero.
                TenseAudioSource.volume = GameState.SoundsVolume;
            });
        }

        /// <summary>
        /// Only the current music source gets the music volume; the other was set to zero and is
        /// faded up when next used.
        /// </summary>
        public void UpdateVolumeSettings() {
            CurrentAudioSource.volume = GameState.MusicVolume;
            SoundsAudioSource.volume = GameState.SoundsVolume;
            TenseAudioSource.volume = GameState.SoundsVolume;
        }

        public void PlayButtonClick() {
            SoundsAudioSource.PlayOneShot(ButtonClickClip);
        }
    }
}
