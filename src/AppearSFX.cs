/*
 * Publishes itself each time it is enabled, so AudioManager plays its AudioClip as an appearance
 * sound.
 */
using Assets.Scripts.Utils.GameEvents;
using UnityEngine;

namespace Assets.Scripts {
    public class AppearSFX : MonoBehaviour {
        public AudioClip AudioClip;

        public void OnEnable() {
            MetagameEvents.OnAppearSFX.Publish(new GameEventArgs<AppearSFX>(this));
        }
    }
}
