/*
 * Asset holding three arrays of unsigned experience values. The getters unwrap them as NonEmpty
 * without a check, so they rely on the asset's arrays being filled in.
 */
using com.beltelor.TLPLib.Collection;
using com.beltelor.TLPLib.validations;
using UnityEngine;

namespace Assets.Code.Experience
{
    public class ExperienceModule : ScriptableObject
    {
        [SerializeField, NonEmpty] uint[] _playerLevelExp;
        [SerializeField, NonEmpty] uint[] _levelExpGain;
        [SerializeField, NonEmpty] uint[] _extraLevelExpGain;

        public NonEmpty<uint[]> playerLevelExp => _playerLevelExp.toNonEmpty().__unsafeGetValue;
        public NonEmpty<uint[]> levelExpGain => _levelExpGain.toNonEmpty().__unsafeGetValue;
        public NonEmpty<uint[]> extraLevelExpGain => _extraLevelExpGain.toNonEmpty().__unsafeGetValue;
    }
}
