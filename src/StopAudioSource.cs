/*
 * Either stops an AudioSource at once or, when ChangePitch is set, glides its pitch from the
 * current value to EndPitch over InSeconds. Update times the glide in Environment.TickCount
 * milliseconds.
 */
using UnityEngine;
using GameLibrary;

public class StopAudioSource : ActionBase
{
    public AudioSource AudioSource;
    public bool ChangePitch;
    public float EndPitch;
    public float InSeconds;

    private int startTicks;
    private bool doUpdate = false;
    private float startPitch;

    protected override bool Execute()
    {
        if (!ChangePitch)
        {
            AudioSource.Stop();
        }
        // The start tick and start pitch are stored even when the source was just stopped, but
        // Update only uses them when ChangePitch is set.
        startTicks = System.Environment.TickCount;
        startPitch = AudioSource.pitch;
        doUpdate = true;

        return true;

    }

    public void Update()
    {
        if (ChangePitch && doUpdate)
        {

            // Elapsed milliseconds are compared with the duration in milliseconds.
            var ratio = (float)MathLibrary.GetRatio(System.Environment.TickCount - startTicks, (InSeconds * 1000f), 1f);
            AudioSource.pitch = Mathf.Lerp(startPitch, EndPitch, ratio);
            // Stops updating the pitch once the ratio reaches 1.
            if (Mathf.Approximately(ratio, 1f))
            {
                doUpdate = false;
            }
        }
    }
}
