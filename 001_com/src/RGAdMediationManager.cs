/*
 * Registers an RGAdMediationManager with the base ad mediation layer. When that layer asks for SDK
 * setup, it starts the IronSource, Pokkt and Zapr wrappers that are enabled.
 */
using UnityEngine;
using ZalreLia.AdMediation;


public class RGAdMediationManager : AdMediationManager
{
    public new static void Initialize()
    {
        AdMediationManager.InitializeAdMediation(new RGAdMediationManager());
    }
    /// <summary>
    /// Each check is separate, so a disabled SDK does not stop the ones after it from starting.
    /// </summary>
    protected override void InitializeAdSdks()
    { 
       

        if (IsSDkEnabled(AdSdk.IronSource))
        {
            RGIronSourceManager.Initialize();
        }
        if (IsSDkEnabled(AdSdk.Pokkat))
        {        
            RGPokktManager.Initialize();
        }
        if (IsSDkEnabled(AdSdk.Zapr))
        {
            RGZaprManager.Initialize();
        }
    }
}
