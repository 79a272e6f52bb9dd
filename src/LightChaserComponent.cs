/*
 * Replays its particle system at most once every RepeatTime seconds of real time, while active and
 * while no popup or navigator modal overlay is showing.
 */
using UnityEngine;

public class LightChaserComponent : MonoBehaviour
{
    public int RepeatTime;

    ParticleSystem particles;
    float repeatTimer;

    public bool IsActive { get; set; }

    public float StartDelay
    {
        get
        {
            if (particles == null)
            {
                particles = GetComponent<ParticleSystem>();
            }
            return particles.startDelay;
        }
        set
        {
            if (particles == null)
            {
                particles = GetComponent<ParticleSystem>();
            }
            particles.startDelay = value;
            // Setting the delay also restarts the repeat clock, so the first play comes only after
            // RepeatTime more seconds.
            repeatTimer = Time.realtimeSinceStartup;
        }
    }

    void Update()
    {
        // realtimeSinceStartup ignores Time.timeScale, so pausing the game does not stop the
        // clock.
        if (Time.realtimeSinceStartup - repeatTimer < RepeatTime)
        {
            return;
        }

        if (!IsActive)
        {
            return;
        }

        // The timer is not reset here, so a play that was held back happens on the first frame
        // after the overlay closes.
        if (PopupManager.Instance.ModalOverlay.gameObject.activeInHierarchy ||
            Navigator.Instance.ModalOverlay.gameObject.activeInHierarchy)
        {
            return;
        }


        repeatTimer = Time.realtimeSinceStartup;

        if (particles == null)
        {
            particles = GetComponent<ParticleSystem>();
        }

        particles.Play();

    }
}
