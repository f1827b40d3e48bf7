/*
 * Writes the current player's best time into a UI Text as seconds, using the localized
 * "EndLevel.Sec" template.
 */
using System;
using System.Globalization;
using Localization;
using UnityEngine.UI;

public class SetLevelTimes : ActionBase
{
    public Text CurrentTime;
    protected override bool Execute()
    {

        // Divided by 1000 and rounded to three decimals, so 65432 becomes 65.432, formatted with
        // the current culture's decimal separator.
        this.CurrentTime.text = Localizer.Instance.GetTranslation(
            "EndLevel.Sec",
            Math.Round((decimal)Player.CurrentPlayer.CurrentBestTime / 1000, 3)
                .ToString(CultureInfo.CurrentCulture));
        return true;
    }
}
