/*
 * Tests an input field's text against a regular expression and runs the Error or Success trigger
 * accordingly. It can optionally require the first match to cover the whole text.
 */
using System;
using System.Text.RegularExpressions;
using Assets.Trigger;
using UnityEngine;
using UnityEngine.UI;

public class RegexInputValidator : ActionBase
{
    public InputField InputField;
    public string RegexExpression;
    public bool MatchesCompletly;
    public InvokeTrigger Success;
    public InvokeTrigger Error;
    
    protected override bool Execute()
    {
        Regex regex = new Regex(RegexExpression);
        var value = regex.Match(InputField.text).Value;

        // An empty first match also counts as failure. A pattern that can match zero characters,
        // such as a*, fails on text that does not start with a match.
        if(string.IsNullOrEmpty(value))
        {
            if (Error != null)
            {
                Error.ExecuteActions();
            }
            return true;
        }

        // Compares the first match with the whole text, ordinally. For example, pattern \d+ on
        // "12ab" matches "12", which differs from the text, so Error runs.
        if(MatchesCompletly && !string.Equals(value, InputField.text, System.StringComparison.Ordinal))
        {
            if (Error != null)
            {
                Error.ExecuteActions();
            }

            return true;
        }

        if (Success != null)
        {
            Success.ExecuteActions();
        }

        return true;
    }
}
