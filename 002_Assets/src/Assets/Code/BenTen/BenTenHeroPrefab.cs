/*
 * Closes the generic TagPrefab over BenTenHero as a concrete serializable type.
 */
using com.beltelor.TLPLib.Data;
using System;

namespace Assets.Code.BenTen
{
    [Serializable]
    public class BenTenHeroPrefab : TagPrefab<BenTenHero>
    {

    }
}
