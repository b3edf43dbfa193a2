using UnityEngine;

/// <summary>
/// Encapsulates transition effect used when changing scene.
/// </summary>
public abstract class SceneTransition : MonoBehaviour
{
    /// <summary>
    /// Occurs after transition enter is completed.
    /// </summary>
    public event TransitionHandler onEnterFinished;
    /// <summary>
    /// This event is raised before onEnterFinished every time enter finishes.
    /// </summary>
    public event TransitionHandler onPreEnterFinished;

    /// <summary>
    /// Occurs when transition exit is completed.
    /// </summary>
    public event TransitionHandler onExitFinished;

    /// <summary>
    /// Perform transition enter.
    /// </summary>
    public void Enter()
    {
		// Input goes off as the enter starts and comes back only in OnExitFinished, so it stays
		// off for the whole transition.
		InputHandler.Instance.Enable = false;
        OnEnter();
    }

    /// <summary>
    /// Perform transition exit.
    /// </summary>
    public abstract void Exit();

    /// <summary>
    /// Notifies enter finished.
    /// </summary>
    protected void OnEnterFinished()
    {
        // Pre-enter listeners always run before the enter listeners.
        if (onPreEnterFinished != null)
            onPreEnterFinished();

        if (onEnterFinished != null)
            onEnterFinished();
    }

    /// <summary>
    /// Notifies exit finished.
    /// </summary>
    protected void OnExitFinished()
    {
		// Input is re-enabled before the exit listeners run.
		InputHandler.Instance.Enable = true;

        if (onExitFinished != null)
            onExitFinished();
    }

    /// <summary>
    /// Perform transition enter.
    /// </summary>
    protected abstract void OnEnter();

    public delegate void TransitionHandler();
}
