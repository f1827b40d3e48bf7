/*
 * Enables or disables a named camera filter through the CameraFilterPackManager singleton. Execute
 * applies EnableValue and Stop applies its inverse, so the two calls form a toggle pair.
 */
using Assets;

public class SetEnabledCameraFilter : ActionBase
{
    public string FilterName;
    public bool EnableValue;
    protected override bool Execute()
    {
        CameraFilterPackManager.Instance.SetEnabledFilter(this.FilterName, this.EnableValue);
        return true;
    }

    protected override bool Stop()
    {
        CameraFilterPackManager.Instance.SetEnabledFilter(this.FilterName, !this.EnableValue);
        return true;
    }
}
