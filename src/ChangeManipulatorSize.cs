using ParticlePlayground;
using UnityEngine;

/// <summary>Changes the manipulator size. So the player could be 
/// easier controlled after he is minimized</summary>
public class ChangeManipulatorSize : ActionBase
{
    #region Fields

    /// <summary>
    /// The playground attached to the GameObject.
    /// </summary>
    public PlaygroundC PlaygroundManager;
    /// <summary>
    /// The playground particles attached to the GameObject. Use only when no playground is attached.
    /// </summary>
    public PlaygroundParticlesC Particles;
    /// <summary>
    /// The manipulator to change the size of
    /// </summary>
    private ManipulatorObjectC firstManipulator;
    /// <summary>
    /// The manipulator index
    /// </summary>
    public int ManipulatorIndex;
    /// <summary>
    /// The new size of the manipulator
    /// </summary>
    public float NewSize;
    /// <summary>
    /// Total time to change the manipulator size
    /// </summary>
    public float TimeInSeconds;
    /// <summary>
    /// Delta time between time changes.
    /// </summary>
    public float DeltaTime;
    /// <summary>
    /// Ratio of change.
    /// </summary>
    public float RatioChange;
    /// <summary>
    /// Starting size of the manipulator
    /// </summary>
    private float startSize;
    /// <summary>
    /// true if the action is executing
    /// </summary>
    private bool isExecuting;
    /// <summary>
    /// The ratio currently at of changing the size.
    /// </summary>
    private float ratio;

    #endregion

    #region Unity Methods

    /// <summary>
    /// The manipulator comes from PlaygroundManager, or from the tagged PlaygroundManager object
    /// when none is assigned. When Particles is also set, it is checked second, so its manipulator
    /// wins.
    /// </summary>
    public void Start()
    {
        if (PlaygroundManager == null)
        {
            // If no object carries the tag, this throws before the null check below is reached.
            PlaygroundManager = GameObject.FindGameObjectWithTag("PlaygroundManager").GetComponent<PlaygroundC>();
        }
        if (PlaygroundManager != null)
        {
            if (PlaygroundManager.manipulators.Count <= ManipulatorIndex)
            {
                Debug.LogError("There is no manipulator at the Index");
                return;
            }
            firstManipulator = PlaygroundManager.manipulators[ManipulatorIndex];
        }
        if (Particles != null)
        {
            if (Particles.manipulators.Count <= ManipulatorIndex)
            {
                Debug.LogError("There is no manipulator at the Index");
                return;
            }
            firstManipulator = Particles.manipulators[ManipulatorIndex];
        }
    }

    #endregion

    #region Action Overrides

  

    /// <summary>
    /// Only one resize runs at a time: a second call during a resize returns false. Start runs
    /// again if it could not resolve the manipulator earlier; without one the call returns false.
    /// </summary>
    protected override bool Execute()
    {
        if (isExecuting)
        {
            return false;
        }
        ratio = 0;
        isExecuting = true;
        if (firstManipulator == null)
        {
            Start();
        }
        if (firstManipulator == null)
        {
            isExecuting = false;
            return false;
        }
        startSize = firstManipulator.size;
        // ChangeSize runs every DeltaTime seconds, starting immediately, until the target size is
        // reached.
        InvokeRepeating("ChangeSize", 0,DeltaTime);
        return true;
    }
    #endregion

    #region Public Methods
    /// <summary>
    /// The ratio grows by RatioChange on each tick. With RatioChange 0.25, the target is reached on
    /// tick 4. Lerp clamps the ratio at 1, so it stops there even when the step does not divide
    /// evenly.
    /// </summary>
    public void ChangeSize()
    {
        ratio += RatioChange;
        firstManipulator.size=Mathf.Lerp(startSize,NewSize,ratio);
        // With RatioChange at zero or below, the size never reaches NewSize and the repeat keeps
        // running.
        if (Mathf.Approximately(firstManipulator.size,NewSize))
        {
            CancelInvoke("ChangeSize");
            isExecuting = false;
        }
    }
    #endregion
}
