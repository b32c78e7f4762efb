/*
 * Empty MonoBehaviour with no members, so attaching it adds no behaviour.
 */
using UnityEngine;

namespace Assets.Code.Advanced
{
    public class AchievementStar : MonoBehaviour
    {

    }
}
