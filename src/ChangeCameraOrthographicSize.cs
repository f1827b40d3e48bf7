/*
 * Animates the main camera's orthographic size between its Awake value and LerpToSize. Execute
 * repeats IncreaseSize and Stop repeats DecreaseSize every CameraLerpDeltaTime seconds, each
 * stepping a shared lerp value by DeltaLerp.
 */
using GameLibrary;
using GameLibrary.WillGlowTheWisp;
using UnityEngine;

public class ChangeCameraOrthographicSize : ActionBase
{
    public float LerpToSize;
    public float DeltaLerp;
    public float CameraLerpDeltaTime;

    private float currentLerp;
    private float startingSize;
    private bool increaseSize;

    public void Awake()
    {
        startingSize = Camera.main.orthographicSize;
        currentLerp = 0;
    }

    protected override bool Execute()
    {
        increaseSize = true;
        InvokeRepeating("IncreaseSize", 0, CameraLerpDeltaTime);
        return true;
    }

    public void IncreaseSize()
    {
        // The flag turns a pending tick of the other direction into a no-op, and each tick also
        // cancels the opposite repeat.
        if (increaseSize)
        {
            CancelInvoke("DecreaseSize");
            if (currentLerp < 1)
            {
                // For example, DeltaLerp 0.25 reaches 1 after four ticks and the fifth tick
                // cancels the repeat; a step past 1 still gives LerpToSize, because Mathf.Lerp
                // clamps its factor.
                currentLerp += DeltaLerp;
                ChangeSize();
            }
            else
            {
                CancelInvoke("IncreaseSize");
            }
        }
    }

    public void DecreaseSize()
    {
        if (!increaseSize)
        {
            CancelInvoke("IncreaseSize");
            if (currentLerp > 0)
            {
                currentLerp -= DeltaLerp;
                ChangeSize();
            }
            else
            {
                CancelInvoke("DecreaseSize");
            }
        }
    }

    private void ChangeSize()
    {
        Camera.main.orthographicSize = Mathf.Lerp(startingSize, LerpToSize, currentLerp);
    }

    protected override bool Stop()
    {
        increaseSize = false;
        InvokeRepeating("DecreaseSize", 0, CameraLerpDeltaTime);
        return true;
    }
}
