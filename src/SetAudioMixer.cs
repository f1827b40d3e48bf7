/*
 * Sets a named audio mixer parameter to a configured value and remembers the parameter's value
 * from Awake, so Stop can restore it. In alternating mode, successive executions toggle between
 * the two values.
 */
using Assets.Scripts;
using UnityEngine;
using UnityEngine.Audio;

public class SetAudioMixer : ActionBase
{

    public AudioMixer AudioMixer;

    public string ParameterName;

    public float Value;

    public bool AlternateValues;

    private float startingValue;
    private bool executeNormal;

    public void Awake()
    {
        executeNormal = true;
        // The value is captured once here. Changes made elsewhere later are not what Stop
        // restores.
        AudioMixer.GetFloat(ParameterName, out startingValue);
    }

    public void SetStartingValue()
    {
        AudioMixer.SetFloat(ParameterName, startingValue);
    }

	protected override bool Execute()
	{
        if(AlternateValues)
        {
            if(executeNormal)
            {
                SetValue();
            }
            else
            {
                Stop();
            }

            // The flag toggles after acting. The first execution sets Value, the second restores
            // the start value, the third sets Value again.
            executeNormal = !executeNormal;
        }
        else
        {
            SetValue();
        }
       
        return true;
    }

    private void SetValue()
    {
        AudioMixer.SetFloat(ParameterName, Value);
    }

    protected override bool Stop()
    {
        AudioMixer.SetFloat(ParameterName, startingValue);

        return true;
    }
}
