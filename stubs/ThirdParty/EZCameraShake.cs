// Stand-in for the EZ Camera Shake asset: shakes the transform it sits on (the camera).
using UnityEngine;

namespace EZCameraShake
{
    public class CameraShaker : MonoBehaviour
    {
        /// <summary>The last CameraShaker to wake.</summary>
        public static CameraShaker Instance;

        float magnitude, fadeIn, fadeOut, elapsed;
        bool shaking;
        Vector3 restPosition;

        void Awake() { Instance = this; }

        /// <summary>
        /// Shakes for fadeInTime + fadeOutTime seconds: the offset ramps up to magnitude over
        /// fadeInTime and back down over fadeOutTime. Roughness is not modelled. A new shake
        /// replaces a running one (keeping the original rest position).
        /// </summary>
        public void ShakeOnce(float magnitude, float roughness, float fadeInTime, float fadeOutTime)
        {
            if (!shaking) restPosition = transform.localPosition;
            this.magnitude = magnitude;
            fadeIn = Mathf.Max(0f, fadeInTime);
            fadeOut = Mathf.Max(0f, fadeOutTime);
            elapsed = 0f;
            shaking = true;
        }

        void Update()
        {
            if (!shaking) return;
            elapsed += Time.deltaTime;
            if (elapsed >= fadeIn + fadeOut)
            {
                shaking = false;
                transform.localPosition = restPosition;
                return;
            }
            float envelope = elapsed < fadeIn ? elapsed / fadeIn
                : fadeOut > 0f ? 1f - (elapsed - fadeIn) / fadeOut : 0f;
            Vector3 offset = new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), Random.Range(-1f, 1f));
            transform.localPosition = restPosition + offset * (magnitude * envelope);
        }
    }
}
