/*
 * A trigger with no behaviour of its own, so its actions run only when other code calls its public
 * execute methods.
 */
using Localization;

namespace Assets.Trigger {
    public class InvokeTrigger : TriggerBase {
        
    }
}
