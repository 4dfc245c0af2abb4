/*
 * Registers an SMPAudioAdapter as the IAudio service in G.Services when the module initializes.
 */
using UnityEngine;

using Pi;

[IndexService(typeof(IAudio), "Audio", "SMPBridge")]
public class SMPModule : PiModule
{
    public override void Initialize()
    {
        IAudio element = new SMPAudioAdapter();

        G.Services.AddService(typeof(IAudio), element);
    }
}
