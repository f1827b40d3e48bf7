/*
 * Opens the store page in the Steam overlay when Steam is running and initialized. Otherwise it
 * opens the page through a shell-executed process, which uses the system's default handler.
 */
using Steamworks;

public class OpenSteamStore : ActionBase
{
    protected override bool Execute()
    {
        if (SteamAPI.IsSteamRunning() && SteamManager.Initialized)
        {
            SteamFriends.ActivateGameOverlayToWebPage("http://store.steampowered.com/app/640890/Will_Glow_the_Wisp/");
        } else
        {
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("http://store.steampowered.com/app/640890/Will_Glow_the_Wisp/") { UseShellExecute = true });
        }
        return true;
    }
}
