/*
 * Replaces a UI Text's content with the configured string.
 */
using UnityEngine.UI;

public class SetText : ActionBase
{
    public Text Text;
    public string TextToSet;

    protected override bool Execute()
    {
        this.Text.text = this.TextToSet;
        return true;
    }
}
